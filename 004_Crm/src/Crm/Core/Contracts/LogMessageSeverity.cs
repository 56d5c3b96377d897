namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// severity based on RFC-5424
    /// </summary>
    public enum LogMessageSeverity
    {
        /// <summary>
        /// Emergency: system is unusable;
        /// </summary>
        Emergency = 0,
        /// <summary>
        /// Alert: action must be taken immediately
        /// </summary>
        Alert = 1,
        /// <summary>
        /// Critical: critical conditions
        /// </summary>
        Critical = 2,
        /// <summary>
        /// Error: error conditions
        /// </summary>
        Error = 3,
        /// <summary>
        /// Warning: warning conditions
        /// </summary>
        Warning = 4,
        /// <summary>
        /// Note: normal, but significant, conditions
        /// </summary>
        Notice = 5,
        /// <summary>
        /// Informational: informational messages
        /// </summary>
        Informational = 6,
        /// <summary>
        /// Debug: debug-level messages
        /// </summary>
        Debug = 7,
        /// <summary>
        /// Verbose: more detailed than debug-level messages
        /// </summary>
        Verbose = 8,
        /// <summary>
        /// Information: informational messages (as Informational)
        /// </summary>
        Information = 9,
        /// <summary>
        /// Fatal: the plug-in cannot go on
        /// </summary>
        Fatal = 10,
        /// <summary>
        /// None: no severity given
        /// </summary>
        None = 11,
        /// <summary>
        /// Exception: an exception was caught
        /// </summary>
        Exception = 12
    }
}
