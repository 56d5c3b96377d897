using System;

namespace update.Lib.Logging
{
    /// <summary>
    /// A log that writes each message to all of its channels; each channel filters, formats
    /// and writes the message on its own.
    /// </summary>
    public class DefaultLog : ILog, IDisposable
    {
        private readonly LogChannel[] _channels;

        /// <summary>
        /// Creates new instance of <see cref="DefaultLog"/>.
        /// </summary>
        /// <param name="channels">The channels to write to.</param>
        public DefaultLog(params LogChannel[] channels)
        {
            _channels = channels ?? new LogChannel[0];
        }

        /// <inheritdoc />
        public void Write(LogFacility facility, LogLevel logLevel, string message)
        {
            Write(facility, logLevel, message, null);
        }

        /// <inheritdoc />
        public void Write(LogFacility facility, LogLevel logLevel, string message, Exception ex)
        {
            foreach (LogChannel channel in _channels) {
                channel.Write(facility, logLevel, message, ex);
            }
        }

        /// <inheritdoc />
        public void Info(LogFacility facility, string message)
        {
            Write(facility, LogLevel.Info, message, null);
        }

        /// <inheritdoc />
        public void Warning(LogFacility facility, string message)
        {
            Write(facility, LogLevel.Warning, message, null);
        }

        /// <inheritdoc />
        public void Warning(LogFacility facility, string message, Exception ex)
        {
            Write(facility, LogLevel.Warning, message, ex);
        }

        /// <inheritdoc />
        public void Error(LogFacility facility, string message)
        {
            Write(facility, LogLevel.EntryError, message, null);
        }

        /// <inheritdoc />
        public void Error(LogFacility facility, string message, Exception ex)
        {
            Write(facility, LogLevel.EntryError, message, ex);
        }

        /// <summary>
        /// Disposes the channels, closing their writers.
        /// </summary>
        public void Dispose()
        {
            foreach (LogChannel channel in _channels) {
                channel.Dispose();
            }
        }
    }
}
