/*
 * Writes one log message with a facility name and a severity.
 */
namespace update.Crm.Core.Contracts
{
    public interface ILoggingProvider
    {
        void Write(string facility, LogMessageSeverity severity, string message);
    }
}
