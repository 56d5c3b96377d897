/*
 * Outcome of a send or validation: ErrorCode is 0 on success, and -1 or the SMTP reply code on
 * failure.
 */
namespace update.PlugIns.MailSender
{
    public class SendResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCode { get; set; }
        public string ServerResponse { get; set; }
        public string StackTrace { get; set; }
    }
}
