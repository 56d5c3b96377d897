using System;
using System.Collections.Generic;
using System.Linq;
using update.Lib;
using update.Lib.ComponentModel;
using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Sessions;
using update.Lib.Extensions;
using update.Lib.Logging;
using update.Lib.Logging.Formatters;
using update.Lib.Logging.Writers;

namespace PlugInHost
{
    /// <summary>
    /// The verb "lib": a short use of update.Lib (005) as a library. Sets up the log (a channel with a
    /// filter, a formatter and a writer to the console), writes through Log.Current, splits and
    /// joins separated values with Csv, and starts a hosting environment with a session scope.
    /// </summary>
    public static class LibExample
    {
        /// <summary>
        /// args: the values to join (default: a few with separators, escapes and '=' in them).
        /// </summary>
        public static int Run(string[] args)
        {
            var channel = new LogChannel(new DelegateLogWriter(m => Console.WriteLine("log: {0}", m)), DefaultLogFormatter.Default)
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

            using (IHostingEnvironment environment = HostingEnvironment.Create("lib"))
            using (Session.CreateScope("lib-session"))
            {
                Log.Current.Info(LogFacilities.Services, string.Format("Hosting environment '{0}' started, session '{1}'.",
                                                                       environment.Name, Session.Current.Get<ISessionId>().Id));
            }
            return same ? 0 : 1;
        }
    }
}
