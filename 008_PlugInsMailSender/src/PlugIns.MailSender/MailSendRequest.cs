/*
 * Holds everything for one message: recipients, content, attachments, server, credentials and
 * header options. ExchangeMailSender fills in missing values and may change the object in place.
 */
using System.Collections.Generic;

namespace update.PlugIns.MailSender
{
    public class MailSendRequest
    {
        public List<EmailRecipient> To { get; set; }
        public List<EmailRecipient> Cc { get; set; }
        public List<EmailRecipient> Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsHtml { get; set; }
        public List<AttachmentInfo> Attachments { get; set; } = new List<AttachmentInfo>();
        public EmailPriority Priority { get; set; } = EmailPriority.Normal;
        public string SenderName { get; set; }
        public string SenderAddress { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// 0 means unset and is replaced by 587 before sending.
        /// </summary>
        public int Port { get; set; }
        public bool UseSsl { get; set; }
        public MailCredentials Credentials { get; set; }
        public bool RequestDeliveryNotification { get; set; }
        public bool RequestDSN { get; set; }
        public string CustomHeadersRaw { get; set; }
        /// <summary>
        /// An empty default dictionary means CustomHeadersRaw is used unless entries are added
        /// here.
        /// </summary>
        public Dictionary<string, string> CustomHeaders { get; set; } = new Dictionary<string, string>();
        public bool NotifySuccess { get; set; }
        public bool NotifyFailure { get; set; }
        public bool IsMime { get; set; }
        /// <summary>
        /// A null value is also treated as UTF-8, and an unknown name falls back to UTF-8 with a
        /// warning.
        /// </summary>
        public string Charset { get; set; } = "utf-8";
        public AuthMethod AuthMethod { get; set; } = AuthMethod.Login;
    }
}
