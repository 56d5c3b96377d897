using System;

namespace update.Lib.Logging
{
    /// <summary>
    /// A facility defines a subsystem in a program that has
    /// logging information.
    /// </summary>
    public class LogFacility
    {
        /// <summary>
        /// The name of the facility.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Creates new instance of <see cref="LogFacility"/>.
        /// </summary>
        /// <param name="name">The name of the facility.</param>
        public LogFacility(string name)
        {
            // Facilities start enabled, so they log without any configuration.
            Enabled = true;

            // The name is required because ToString returns it and the filter's facility regexes
            // are matched against it.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException("The name of a log facility must not be null or empty.");
            }

            _name = name;
        }

        /// <summary>
        /// Gets or sets a value indicating whether logging is enabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all items should be logged, no matter
        /// of the current log level.
        /// </summary>
        public bool IgnoreLogLevel { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Raises the <see cref="Writing"/> event.
        /// </summary>
        internal void OnWriting(LogLevel logLevel, object message)
        {
            // Handlers receive the raw message and level, not the formatter's output.
            if (Writing != null) {
                Writing(this, new LogFacilityWriteEventArgs {
                    LogLevel = logLevel,
                    Message = message
                });
            }
        }

        /// <summary>
        /// Is raised when a new message is written to the log.
        /// <para>
        /// Note: The LogLevel is checked. Disabled log messages will not raise this event.</para>
        /// <para>
        /// Note: This event is raised before all other event handlers and before any message
        /// is written. If this event is cancelled, no message will be written at all.
        /// </para>
        /// <para>
        /// This event is raised within a special locking mode <see cref="LogWriters.BeginLogging"/> and <see cref="LogWriters.EndLogging"/>,
        /// so subclasses of <see cref="LogWriters"/> must be able to handle this condition.
        /// </para>
        /// </summary>
        public event EventHandler<LogFacilityWriteEventArgs> Writing;
    }
}
