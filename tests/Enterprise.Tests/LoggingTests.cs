/*
 * Tests the logging pipeline from the process-wide Log.Current through a channel's filter and
 * formatter into a writer that collects lines in a list. It also tests the channel's switch to a
 * fallback writer when its main writer throws. Each test replaces Log.Current, so the class saves
 * it on construction and puts it back in Dispose. The formatter keeps only facility, level,
 * message and exception, which makes the expected lines exact strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using update.Lib.Logging;
using update.Lib.Logging.Formatters;
using update.Lib.Logging.Writers;
using Xunit;

namespace Enterprise.Tests
{
    public class LoggingTests : IDisposable
    {
        private static DefaultLogFormatter PlainFormatter()
        {
            // Date, ticks and process id change from run to run. With them off, a line holds the
            // facility and the level, each padded to a fixed width and separated by semicolons,
            // then the message. "Orders" and "Default" end in the same column, and "Critical" is
            // longer than the seven-character level width and is kept whole.
            return new DefaultLogFormatter { LogDate = false, LogTicks = false, LogProcessId = false };
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this holds whatever log was current before
        /// that test.
        /// </summary>
        private readonly ILog _previous = Log.Current;

        public void Dispose()
        {
            Log.Current = _previous;
        }

        [Fact]
        public void LogCurrentWritesThroughTheChannelFilterAndFormatter()
        {
            var lines = new List<object>();
            var channel = new LogChannel(new DelegateLogWriter(lines.Add), PlainFormatter())
            {
                Filter = new LogFilter { LogLevel = LogLevel.Info }
            };
            // Every test opens its channel before writing to it; null passes no XML element.
            channel.Open(null);
            var facility = new LogFacility("Orders");
            Log.Current = new DefaultLog(channel);

            // The exception follows the message after a separator and a line break, written as its
            // ToString; for an exception never thrown that is just its type and message.
            Log.Current.Warning(facility, "disk low", new IOException("full"));
            // Flush turns the text buffered in the LogWriter into one Info entry for the facility.
            using (var writer = new LogWriter(new StringWriter(), facility, LogLevel.Info))
            {
                writer.Write("printed and logged");
                writer.Flush();
            }
            // Debug is below the channel's Info filter, so no line appears.
            Log.Current.Write(facility, LogLevel.Debug, "below the filter");
            // With the facility disabled even an Error is dropped, which leaves exactly two
            // expected lines.
            facility.Enabled = false;
            Log.Current.Error(facility, "facility disabled");

            Assert.Equal(new object[]
            {
                "Orders              ;Warning;disk low;" + Environment.NewLine + "System.IO.IOException: full",
                "Orders              ;Info   ;printed and logged"
            }, lines);
        }

        [Fact]
        public void LogWriterLogsWhatIsLeftWhenDisposed()
        {
            var lines = new List<object>();
            var channel = new LogChannel(new DelegateLogWriter(lines.Add), PlainFormatter());
            channel.Open(null);
            Log.Current = new DefaultLog(channel);

            // The writer is disposed without Flush, and disposal still logs its buffered text.
            using (var writer = new LogWriter(new StringWriter(), new LogFacility("Orders"), LogLevel.Info))
                writer.Write("not flushed");

            Assert.Equal(new object[] { "Orders              ;Info   ;not flushed" }, lines);
        }

        [Fact]
        public void ChannelOpenedFromXmlFiltersAndFallsBackWhenItsWriterFails()
        {
            var fallback = new List<object>();
            int mainCreated = 0, mainClosed = 0;
            // Writers are registered by name as factories; the channel's XML picks them through
            // writerName and fallbackWriterName.
            var writers = new LogWriters()
                .Add("main", () =>
                {
                    mainCreated++;
                    return new FailingWriter(() => mainClosed++);
                })
                .Add("fallback", () => new DelegateLogWriter(fallback.Add));
            var doc = new XmlDocument();
            doc.LoadXml("<Channel writerName='main' fallbackWriterName='fallback'>" +
                        "<Filter logLevel='Warning' facilityFilterExclude='^Noise$' messageFilterExclude='secret'/></Channel>");
            var channel = new LogChannel(writers, PlainFormatter());
            channel.Open(doc.DocumentElement);

            // Of the five writes the filter drops the first three. The facility Noise matches the
            // exclude pattern ^Noise$, "a secret" matches the message exclude, and Info is below
            // Warning. "first" makes the main writer throw, so the channel closes it, writes a
            // notice to the fallback and then writes "first" there. "second" goes straight to the
            // fallback.
            channel.Write(new LogFacility("Noise"), LogLevel.Fatal, "excluded facility", null);
            channel.Write(LogFacilities.Default, LogLevel.Warning, "a secret", null);
            channel.Write(LogFacilities.Default, LogLevel.Info, "below the filter", null);
            channel.Write(LogFacilities.Default, LogLevel.Critical, "first", null);
            channel.Write(LogFacilities.Default, LogLevel.Fatal, "second", null);

            // Main was created and closed once each, so after the failure the channel did not
            // create it again for "second".
            Assert.Equal(1, mainCreated);
            Assert.Equal(1, mainClosed);
            Assert.Equal(new object[]
            {
                "Because of a failure in 'main' switched to the fallback 'fallback'.",
                "Default             ;Critical;first",
                "Default             ;Fatal  ;second"
            }, fallback);
        }

        private sealed class FailingWriter : LogWriterBase
        {
            private readonly Action _closed;

            public FailingWriter(Action closed)
            {
                // The name matches the one registered in LogWriters, so the notice reads 'main'
                // whichever of the two it uses.
                Name = "main";
                _closed = closed;
            }

            public override void Write(object message)
            {
                throw new IOException("device gone");
            }

            public override void Close()
            {
                _closed();
            }
        }
    }
}
