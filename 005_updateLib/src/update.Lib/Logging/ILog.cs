using System;

namespace update.Lib.Logging
{
    /// <summary>
    /// Writes log messages.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Writes the message of the facility with the log level.
        /// </summary>
        void Write(LogFacility facility, LogLevel logLevel, string message);

        /// <summary>
        /// Writes the message of the facility with the log level and the exception of interest.
        /// </summary>
        void Write(LogFacility facility, LogLevel logLevel, string message, Exception ex);

        /// <summary>
        /// Writes the message with <see cref="LogLevel.Info"/>.
        /// </summary>
        void Info(LogFacility facility, string message);

        /// <summary>
        /// Writes the message with <see cref="LogLevel.Warning"/>.
        /// </summary>
        void Warning(LogFacility facility, string message);

        /// <summary>
        /// Writes the message and the exception with <see cref="LogLevel.Warning"/>.
        /// </summary>
        void Warning(LogFacility facility, string message, Exception ex);

        /// <summary>
        /// Writes the message with <see cref="LogLevel.EntryError"/>.
        /// </summary>
        void Error(LogFacility facility, string message);

        /// <summary>
        /// Writes the message and the exception with <see cref="LogLevel.EntryError"/>.
        /// </summary>
        void Error(LogFacility facility, string message, Exception ex);
    }
}
