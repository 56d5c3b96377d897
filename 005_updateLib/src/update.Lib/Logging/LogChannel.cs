using System;
using System.Xml;
using System.Globalization;
using update.Lib.Logging.Formatters;
using update.Lib.Logging.Writers;

namespace update.Lib.Logging
{
    /// <summary>
    /// A channel defines one or more logging target, i.e. a log writer.
    /// </summary>
    public sealed class LogChannel : IIsLogged, IDisposable
    {
        /// <summary>
        /// Serializes switching between the main and fallback writers; code outside the lock reads
        /// Writer only once into a local.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly LogWriters _writers;
        /// <summary>
        /// Non-null only while in fallback mode. It holds the time of the last switch, which starts
        /// the FallbackTimeout countdown.
        /// </summary>
        private DateTime? _failedAt;

        /// <summary>
        /// Creates new instance of <see cref="LogChannel"/>.
        /// </summary>
        /// <param name="writer">A log writer.</param>
        /// <param name="formatter">A log formatter.</param>
        public LogChannel(ILogWriter writer, ILogFormatter formatter)
            : this(
                new LogWriters().Add(
                    writer.Name ?? "default",
                    delegate { return writer; }
                ),
                formatter) {
            // The one-writer chain registers the writer under this same name, so Open(null) can
            // validate and select it without any configuration.
            WriterName = writer.Name ?? "default";
        }

        /// <summary>
        /// Creates new instance of <see cref="LogChannel"/>.
        /// </summary>
        /// <param name="writers">All available log writers. There can be multiple writers,
        /// but usually there is only one used.</param>
        /// <param name="formatter">A log formatter.</param>
        public LogChannel(LogWriters writers, ILogFormatter formatter)
        {
            if (writers == null) {
                throw new ArgumentNullException(nameof(writers));
            }

            if (formatter == null) {
                throw new ArgumentNullException(nameof(formatter));
            }

            Formatter = formatter;
            // Default until Open reads a 'fallbackTimeout' attribute.
            FallbackTimeout = TimeSpan.FromMinutes(5);
            _writers = writers;
        }

        /// <summary>
        /// Gets an object that is used to filter log output.
        /// </summary>
        public LogFilter Filter { get; set; }

        /// <summary>
        /// Gets the formatter that the log channel uses.
        /// </summary>
        public ILogFormatter Formatter { get; private set; }

        /// <summary>
        /// Gets the writer that is active.
        /// </summary>
        public ILogWriter Writer { get; private set; }

        /// <summary>
        /// Gets or sets the name of the writer that should be used.
        /// </summary>
        public string WriterName { get; set; }

        /// <summary>
        /// Gets or sets the name of the writer that should be used if the writer
        /// specified by <see cref="WriterName"/> fails.
        /// </summary>
        public string FallbackWriterName { get; set; }

        /// <summary>
        /// Gets or sets the time out before switching back from fallback writer
        /// to main writer.
        /// </summary>
        public TimeSpan FallbackTimeout { get; set; }

        /// <summary>
        /// Opens this instance using the specified XmlNode as configuration.
        /// </summary>
        /// <param name="node">The node to use for the configuration.</param>
        public void Open(XmlElement node)
        {
            if (node != null) {
                // A child 'Filter' element takes precedence. Without one, the filter attributes
                // are read from the channel node itself.
                XmlElement filterSource = node.SelectSingleNode("Filter") as XmlElement ??  node;
                Filter = new LogFilter();
                Filter.Load(filterSource);

                XmlAttribute logWriterName = node.Attributes["writerName"];
                // When the attribute is absent, the name set by the constructor or by the property
                // is kept.
                if (logWriterName != null && logWriterName.Value != null) {
                    WriterName = logWriterName.Value;
                }

                logWriterName = node.Attributes["fallbackWriterName"];
                if (logWriterName != null) {
                    FallbackWriterName = logWriterName.Value;
                }
                logWriterName = node.Attributes["fallbackTimeout"];
                if (logWriterName != null) {
                    TimeSpan value;
                    // An unparsable value is ignored and the previous timeout stays in effect. For
                    // example, "00:10:00" gives ten minutes.
                    if (TimeSpan.TryParse(logWriterName.Value, out value)) {
                        FallbackTimeout = value;
                    }
                }
            }

            // These checks also run when node is null, so they validate whatever was set through
            // the constructor or the properties.
            if (WriterName == null) {
                throw new ArgumentException("Missing or empty attribute 'writerName'.", "node");
            }
            if (!_writers.Contains(WriterName)) {
                throw new ArgumentException(string.Format("Unknown writer '{0}'.", WriterName), "node");
            }
            if (FallbackWriterName != null && !_writers.Contains(FallbackWriterName)) {
                throw new ArgumentException(string.Format("Unknown writer '{0}'.", FallbackWriterName), "node");
            }
            // Equal names would make failover write to the same failing writer again.
            if (WriterName == FallbackWriterName) {
                throw new ArgumentException(string.Format("The fallback writer '{0}' must be different from the main writer.", FallbackWriterName), "node");
            }

            // Try the main writer first. If the writers collection yields null for it, fall back
            // and start the timeout.
            lock (_syncRoot) {
                if (SwitchToMainWriter() == null) {
                    SwitchToFallbackWriter();
                }
            }
        }

        /// <summary>
        /// Writes the specified message.
        /// </summary>
        /// <param name="facility">The facility.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="message">The message.</param>
        /// <param name="ex">An optional parameter that specifies an exception of interest
        /// in the context.</param>
        /// <remarks>
        /// The <see cref="Writer"/> can be null, so null reference checking must be done before calling
        /// any methods on the writer. Also it's a bad idea to cache the value of the property.
        /// Normally you wouldn't call this method directly, but you would use methods like
        /// <see cref="LogFacility.Info(object)"/>, <see cref="LogFacility.Error(object)"/>.
        /// </remarks>
        public void Write(LogFacility facility, LogLevel logLevel, string message, Exception ex)
        {
            // Level and facility are checked before formatting, so filtered-out messages are never
            // formatted.
            if (!IsLogged(facility, logLevel)) {
                // not logged yet
                return;
            }

            object logMessage = Formatter.Format(facility, logLevel, message, ex);
            // The second check sees the formatted message; only string results are matched against
            // the message regexes.
            if (!IsLogged(logMessage)) {
                return;
            }

            // Double-checked so that normal writes take no lock. The check is repeated inside
            // because another thread may already have switched.
            if (ShouldSwitchBackToMainWriter()) {
                lock (_syncRoot) {
                    if (ShouldSwitchBackToMainWriter()) {
                        // switch back to main
                        if (SwitchToMainWriter() == null) {
                            // seems that we still have a problem, switch
                            // back to fallback
                            SwitchToFallbackWriter();
                        }
                    }
                }
            }

            // Raised after both filters pass and before the write. It is also raised when Writer
            // is null and nothing gets written.
            facility.OnWriting(logLevel, message);
            WriteWithFallback(logMessage);
        }

        /// <summary>
        /// Determines whether the log channel is able to write the message.
        /// </summary>
        /// <returns><see langword="true" /> if the log channel is able to write the message; otherwise, <see langword="false" />.</returns>
        public bool IsLogged(LogFacility facility, LogLevel logLevel)
        {
            return Filter == null || Filter.IsLogged(facility, logLevel);
        }

        /// <summary>
        /// Determines whether the log channel is able to write the message.
        /// </summary>
        /// <param name="message">The message to test.</param>
        /// <returns><see langword="true" /> if the log channel is able to write the message; otherwise, <see langword="false" />.</returns>
        public bool IsLogged(object message)
        {
            return Filter == null || Filter.IsLogged(message);
        }

        /// <summary>
        /// Determines whether fallback mode is active and timeout has passed.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if should switch back to main writer; otherwise, <c>false</c>.
        /// </returns>
        private bool ShouldSwitchBackToMainWriter()
        {
            // Uses local time. Example: failed at 10:00 with a 5-minute timeout, so the first
            // write after 10:05 retries the main writer.
            return _failedAt.HasValue &&
                   (DateTime.Now.Subtract(_failedAt.Value) > FallbackTimeout);
        }

        /// <summary>
        /// Switches to main writer and returns it.
        /// </summary>
        /// <returns>The main writer; or null if it is not available.</returns>
        private ILogWriter SwitchToMainWriter()
        {
            // Clearing the timestamp first means the caller decides on fallback when the main
            // writer comes back null.
            _failedAt = null;
            Writer = _writers[WriterName];
            return Writer;
        }

        /// <summary>
        /// Switches to fallback writer and returns it.
        /// </summary>
        /// <returns>The fallback writer; or null if it is not available.</returns>
        private ILogWriter SwitchToFallbackWriter()
        {
            // The timestamp is set even without a fallback name. In that case Writer is left as it
            // is.
            _failedAt = DateTime.Now;
            if (FallbackWriterName != null) {
                Writer = _writers[FallbackWriterName];
            }
            return Writer;
        }

        /// <summary>
        /// Writes the common log message with fallback support, i.e. it
        /// tries first to write to the <see cref="Writer"/> and if it fails
        /// it tries to write to the <see cref="_writers"/> with
        /// <see cref="FallbackWriterName"/>.
        /// </summary>
        /// <param name="logMessage">The log message to write.</param>
        /// <remarks>
        /// If the <see cref="Writer"/> is null, nothing will be written.
        /// </remarks>
        private void WriteWithFallback(object logMessage)
        {
            // Local snapshot so that a concurrent switch cannot change the writer between the null
            // check and the write.
            ILogWriter writer = Writer;
            if (writer == null) {
                return;
            }

            try {
                writer.Write(logMessage);
            } catch {
                // Failure handling is serialized because several threads can fail on the same
                // writer at once.
                lock (_syncRoot)
                {
                    bool haveFallbackWriter = FallbackWriterName != null;
                    bool isCurrentFallbackWriter = haveFallbackWriter && writer.Name == FallbackWriterName;

                    ILogWriter fallbackWriter;
                    bool reportFallbackSwitch = true;

                    // The main writer failed, but fallback mode is already active because another
                    // thread switched. Retry on the current Writer without another notice.
                    if (!isCurrentFallbackWriter && _failedAt.HasValue) {
                        // we have failed earlier, use the current fallback one
                        fallbackWriter = Writer;
                        reportFallbackSwitch = false;
                    } else {
                        // close the writer
                        _writers.Close(writer.Name);
                        // Clear Writer only if no other thread has already replaced it.
                        if (Writer == writer) {
                            Writer = null;
                        }

                        if (isCurrentFallbackWriter) {
                            // we have failed even with the fallback
                            // writer, there is nothing we can do anymore
                            return;
                        }

                        // switch to fallback writer
                        fallbackWriter = SwitchToFallbackWriter();
                    }

                    if (fallbackWriter == null) {
                        // no fallback available
                        return;
                    }

                    try {
                        // The switch notice is written once per switch, ahead of the message that
                        // caused it.
                        if (reportFallbackSwitch) {
                            fallbackWriter.Write(string.Format(CultureInfo.InvariantCulture,
                                                               "Because of a failure in '{0}' switched to the fallback '{1}'.",
                                                               WriterName,
                                                               FallbackWriterName));
                        }
                        fallbackWriter.Write(logMessage);
                    } catch {
                        // writing to the fallback writer has failed as well, stop writing
                        _writers.Close(fallbackWriter.Name);
                        Writer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            if (_writers != null) {
                _writers.Dispose();
            }
            // The formatter is disposed only when it implements IDisposable.
            var formatter = Formatter as IDisposable;
            if (formatter != null) {
                formatter.Dispose();
            }
        }
    }
}
