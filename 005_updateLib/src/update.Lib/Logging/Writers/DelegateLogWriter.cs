using System;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Logging.Writers
{
    /// <summary>
    /// A log writer that passes all messages to delegate.
    /// </summary>
    public class DelegateLogWriter : LogWriterBase
    {
        private readonly Action<object> _delegate;

        /// <summary>
        /// Creates new instance of <see cref="DelegateLogWriter"/>.
        /// </summary>
        public DelegateLogWriter([NotNull] Action<object> @delegate) {
            // Checked once here so Write can call the delegate without a null check.
            if (@delegate == null) {
                throw new ArgumentNullException("delegate");
            }
            _delegate = @delegate;
        }

        /// <summary>
        /// Write the log message to the underlying log device.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void Write(object message)
        {
            // Exceptions from the delegate propagate. LogChannel treats them as a writer failure
            // and switches to the fallback.
            _delegate(message);
        }

        /// <summary>
        /// Closes the writer and releases any resources allocated by it.
        /// </summary>
        public override void Close() {}
    }
}
