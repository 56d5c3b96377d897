/*
 * Base type for sender credentials; ExchangeMailSender accepts only the OAuthCredentials subtype.
 */
namespace update.PlugIns.MailSender
{
    public abstract class MailCredentials
    {
        protected MailCredentials() { }
    }
}
