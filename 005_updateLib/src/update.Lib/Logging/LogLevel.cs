namespace update.Lib.Logging
{
    /// <summary>
    /// The level of a log message. The levels are ordered: a <see cref="LogFilter"/> writes the messages
    /// whose level is lower than or equal to its own level, so the lower the value, the more severe
    /// the message. The event levels (e.g. <see cref="PlugInException"/>) stand beside the severity
    /// that they carry.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>Nothing is logged (as a filter level).</summary>
        NoLogging = 0,

        /// <summary>A failure that stops the application or a required part of it.</summary>
        Fatal = 10,

        /// <summary>A plug-in has failed.</summary>
        PlugInException = 11,

        /// <summary>An exception that nobody has handled.</summary>
        UnhandledException = 12,

        /// <summary>A failure that the application survives, with a part of it lost.</summary>
        Critical = 20,

        /// <summary>An output could not be finished as requested.</summary>
        OutputFinalized = 21,

        /// <summary>An entry (a request, an item, a record) failed.</summary>
        EntryError = 30,

        /// <summary>Something unexpected that does not stop the work.</summary>
        Warning = 40,

        /// <summary>Information on the work done.</summary>
        Info = 50,

        /// <summary>A message without a level of its own.</summary>
        ApplicationDefault = 51,

        /// <summary>Information for the developer.</summary>
        Debug = 60,

        /// <summary>Detailed information for the developer.</summary>
        Fine = 70
    }
}
