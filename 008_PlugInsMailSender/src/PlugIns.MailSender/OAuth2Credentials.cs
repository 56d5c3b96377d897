/*
 * Client-credentials settings: client ID, secret, tenant, authority and scope make up the token
 * request ExchangeMailSender sends.
 */
namespace update.PlugIns.MailSender
{
    public class OAuthCredentials : MailCredentials
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string TenantId { get; set; }
        public string AccessToken { get; set; }
        public string Authority { get; set; }
        public string Scope { get; set; }
    }
}
