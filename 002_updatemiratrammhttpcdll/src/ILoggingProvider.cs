/*
 * Log sink that plug-ins write to, given a facility, a severity and message text.
 */
namespace update.miratra
{
    public interface ILoggingProvider
    {
		void Write(string facility, LogMessageSeverity severity, string message);
    }
}
