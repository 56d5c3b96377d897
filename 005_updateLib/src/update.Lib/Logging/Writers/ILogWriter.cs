namespace update.Lib.Logging.Writers
{
    /// <summary>
    /// Writes formatted log messages to a log device.
    /// </summary>
    public interface ILogWriter
    {
        /// <summary>
        /// Gets the name of the writer.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Writes the log message to the underlying log device.
        /// </summary>
        void Write(object message);

        /// <summary>
        /// Closes the writer and releases any resources allocated by it.
        /// </summary>
        void Close();
    }
}
