/*
 * One mailbox, a display name plus an address, for the To, Cc or Bcc list.
 */
namespace update.PlugIns.MailSender
{
    public class EmailRecipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
