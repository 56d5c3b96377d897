using System;
using System.Text;
using System.Net.Mail;
using System.IO;

namespace update.Lib.Logging
{
    /// <summary>
    /// A log writer that writes to a log as well as to normal writer. For example
    /// in log can be set to <see cref="Console.Out"/>, so the log will be written
    /// to console as well as to a log.
    /// </summary>
    public class LogWriter : TextWriter
    {
        /// <summary>
        /// The real writer to which we pass everything.
        /// </summary>
        private readonly TextWriter _baseWriter;

        /// <summary>
        /// The string writer that is used to store the log message.
        /// </summary>
        private readonly StringWriter _logWriter;

        /// <summary>
        /// Creates new instance of <see cref="LogWriter"/>.
        /// </summary>
        /// <param name="baseWriter">The writer that all data are passed to.</param>
        /// <param name="facility">The facility for which we log.</param>
        /// <param name="logLevel">The log level to use.</param>
        public LogWriter(TextWriter baseWriter, LogFacility facility, LogLevel logLevel)
        {
            if (baseWriter == null) {
                throw new ArgumentNullException("baseWriter");
            }
            _baseWriter = baseWriter;
            // Collects everything written since the last Flush or Close; that text becomes a
            // single log entry.
            _logWriter = new StringWriter();
            Facility = facility;
            LogLevel = logLevel;
        }

        /// <summary>
        /// Gets the character encoding in which the output is written.
        /// </summary>
        /// <value></value>
        /// <returns>The character encoding in which the output is written.
        /// </returns>
        public override Encoding Encoding {
            get {
                return _baseWriter.Encoding;
            }
        }

        /// <summary>
        /// Gets the facility.
        /// </summary>
        /// <value>The facility.</value>
        public LogFacility Facility { get; private set; }

        /// <summary>
        /// Gets the log level.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevel LogLevel { get; private set; }

        /// <summary>
        /// Writes a character buffer to the text string or stream.
        /// </summary>
        /// <param name="buffer">The character array to write to the text stream.</param>
        public override void Write(char[] buffer)
        {
            // The buffer is written before the base writer, so text is still captured when the
            // base writer throws.
            _logWriter.Write(buffer);
            _baseWriter.Write(buffer);
        }

        /// <summary>
        /// Writes a subarray of characters to the text string or stream.
        /// </summary>
        /// <param name="buffer">The character array to write data from.</param><param name="index">The character position in the buffer at which to start retrieving data.</param><param name="count">The number of characters to write.</param><exception cref="T:System.ArgumentNullException">
        ///                     <paramref name="buffer"/> is null.
        ///         </exception><exception cref="T:System.ArgumentException">The buffer length minus <paramref name="index"/> is less than <paramref name="count"/>.
        ///         </exception><exception cref="T:System.ArgumentOutOfRangeException">
        ///                     <paramref name="index"/> or <paramref name="count"/> is negative.
        ///         </exception><exception cref="T:System.ObjectDisposedException">The <see cref="T:System.IO.TextWriter"/> is closed. </exception><exception cref="T:System.IO.IOException">An I/O error occurs.
        ///         </exception>
        public override void Write(char[] buffer, int index, int count)
        {
            // TextWriter's other overloads format values to text and end up in these overrides, so
            // both targets see the same characters.
            _logWriter.Write(buffer, index, count);
            _baseWriter.Write(buffer, index, count);
        }

        /// <summary>
        /// Writes a character to the text string or stream.
        /// </summary>
        /// <param name="value">
        /// The character to write to the text stream.
        /// </param>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception><exception cref="T:System.ObjectDisposedException">The <see cref="T:System.IO.TextWriter"/> is closed. </exception>
        public override void Write(char value) {
            _logWriter.Write(value);
            _baseWriter.Write(value);
        }

        /// <summary>
        /// Writes a string to the text string or stream.
        /// </summary>
        /// <param name="value">The string to write. If <paramref name="value"/> is null, nothing is written to the text stream.</param><exception cref="T:System.ObjectDisposedException">The <see cref="T:System.IO.TextWriter"/> is closed. </exception><exception cref="T:System.IO.IOException">An I/O error occurs.
        ///         </exception>
        public override void Write(string value)
        {
            _logWriter.Write(value);
            _baseWriter.Write(value);
        }

        /// <summary>
        /// Writes a line terminator to the text stream.
        /// </summary>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="T:System.IO.TextWriter"/> is closed. </exception><exception cref="T:System.IO.IOException">An I/O error occurs.
        ///         </exception>
        public override void WriteLine()
        {
            // Forwarded to each target so each writes its own line terminator.
            _logWriter.WriteLine();
            _baseWriter.WriteLine();
        }


        /// <summary>
        /// Writes the messages into log, closes the primary writer and clears all buffers
        /// associated with the current writer.
        /// </summary>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        public override void Close()
        {
            // Closing a StringWriter keeps its StringBuilder, so the buffered text can still be
            // read below. The base writer is closed before the entry is logged.
            _logWriter.Close();
            _baseWriter.Close();
            if (_logWriter.GetStringBuilder().Length > 0) {
                Log.Current.Write(Facility, LogLevel, _logWriter.ToString());
                // Clearing the buffer keeps a second Close, such as the one from Dispose, from
                // logging the same text again.
                _logWriter.GetStringBuilder().Length = 0;
            }
        }

        /// <summary>
        /// Writes the messages into log and clears all buffers for the current writer and
        /// causes any buffered data to be written to the underlying device.
        /// </summary>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="T:System.IO.TextWriter"/> is closed. </exception><exception cref="T:System.IO.IOException">An I/O error occurs.
        ///         </exception><filterpriority>1</filterpriority>
        public override void Flush()
        {
            _logWriter.Flush();
            _baseWriter.Flush();
            // Each Flush logs the text gathered since the previous Flush as one entry, then
            // empties the buffer.
            Log.Current.Write(Facility, LogLevel, _logWriter.ToString());
            _logWriter.GetStringBuilder().Length = 0;
        }


        /// <summary>
        /// Returns the value of the primary wrapper.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // Returns the base writer's text, not the buffered log text.
            return _baseWriter.ToString();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Close logs any text still buffered; because the buffer is then empty, an earlier
                // explicit Close is not logged twice.
                Close();
                if (_logWriter != null) {
                    _logWriter.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
