/*
 * Describes one attachment; ExchangeMailSender reads Base64Content first and only falls back to
 * FilePath.
 */
namespace update.PlugIns.MailSender
{
    public class AttachmentInfo
    {
        public string FilePath { get; set; }
        public string DisplayName { get; set; }
        public string ContentId { get; set; }
        public string ContentType { get; set; }
        public string Base64Content { get; set; }
    }
}
