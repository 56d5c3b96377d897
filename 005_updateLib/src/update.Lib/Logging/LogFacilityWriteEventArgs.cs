using System;

namespace update.Lib.Logging
{
    /// <summary>
    /// The data of the <see cref="LogFacility.Writing"/> event.
    /// </summary>
    public class LogFacilityWriteEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the log level of the message.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the message that is written.
        /// </summary>
        public object Message { get; set; }
    }
}
