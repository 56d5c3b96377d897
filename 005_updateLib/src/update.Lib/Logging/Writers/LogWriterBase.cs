namespace update.Lib.Logging.Writers
{
    /// <summary>
    /// The base of the log writers.
    /// </summary>
    public abstract class LogWriterBase : ILogWriter
    {
        /// <summary>
        /// Gets or sets the name of the writer.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Write the log message to the underlying log device.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public abstract void Write(object message);

        /// <summary>
        /// Closes the writer and releases any resources allocated by it.
        /// </summary>
        public abstract void Close();
    }
}
