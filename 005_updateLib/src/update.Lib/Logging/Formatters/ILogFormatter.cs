using System;

namespace update.Lib.Logging.Formatters
{
    /// <summary>
    /// Formats log messages for a <see cref="LogChannel"/>.
    /// </summary>
    public interface ILogFormatter
    {
        /// <summary>
        /// Formats the message of the facility with the log level and the exception of interest
        /// into the object that the log writer writes.
        /// </summary>
        object Format(LogFacility facility, LogLevel logLevel, string message, Exception ex);
    }
}
