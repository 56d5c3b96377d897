/*
 * Every call returns a new ExchangeMailSender that logs to Log.Current.
 */
using update.Lib.Logging;

namespace update.PlugIns.MailSender
{
    public static class MailSenderFactory
    {
        private static readonly LogFacility _mailFacility = new LogFacility("Mail");
        public static IMailSender CreateMailSender()
        {
            return new ExchangeMailSender(Log.Current);
        }
    }
}
