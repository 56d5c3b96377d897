using System;
using System.Collections.Generic;
using System.Linq;
using update.Lib;
using update.Lib.Logging;
using update.Lib.Logging.Formatters;
using update.Lib.Logging.Writers;

namespace PlugInHost
{
    /// <summary>
    /// The verb "lib": a short use of update.Lib (005) as a library. Sets up the log (a channel with a
    /// filter, a formatter and a writer to the console), writes through Log.Current, and splits and
    /// joins separated values with Csv.
    /// </summary>
    public static class LibExample
    {
        /// <summary>
        /// Formats a log message as "facility;level;message". update.Lib's DefaultLogFormatter takes its
        /// place once the component model that it reads the user from is in the build (issue 6).
        /// </summary>
        private sealed class LineFormatter : ILogFormatter
        {
            public object Format(LogFacility facility, LogLevel logLevel, string message, Exception ex)
            {
                return string.Format("{0};{1};{2}{3}", facility, logLevel, message, ex == null ? "" : ";" + ex.Message);
            }
        }

        /// <summary>
        /// args: the values to join (default: a few with separators, escapes and '=' in them).
        /// </summary>
        public static int Run(string[] args)
        {
            var channel = new LogChannel(new DelegateLogWriter(m => Console.WriteLine("log: {0}", m)), new LineFormatter())
            {
                Filter = new LogFilter { LogLevel = LogLevel.Info }
            };
            channel.Open(null);
            Log.Current = new DefaultLog(channel);

            string[] values = args.Length > 0 ? args : new[] { "Smith; John", @"C:\temp", "a=b" };
            var csv = new Csv(";");
            string joined = csv.JoinValues(values);
            string[] split = csv.SplitValues(joined);
            Console.WriteLine("joined: {0}", joined);
            Console.WriteLine("split:  {0}", string.Join(" | ", split));

            IDictionary<string, string> pairs = csv.SplitKeyValues("user=" + csv.Escape(values[0]) + ";verbose");
            Console.WriteLine("pairs:  {0}", csv.JoinKeyValues(pairs));

            bool same = split.SequenceEqual(values);
            Log.Current.Info(LogFacilities.Default, string.Format("Csv round trip of {0} values: {1}", values.Length, same ? "same values back" : "values differ"));
            Log.Current.Write(LogFacilities.Default, LogLevel.Debug, "not written: below the filter's level");
            return same ? 0 : 1;
        }
    }
}
