namespace update.Lib.Logging
{
    /// <summary>
    /// Tells whether a message is logged.
    /// </summary>
    public interface IIsLogged
    {
        /// <summary>
        /// Determines whether a message of the facility and the log level is logged.
        /// </summary>
        bool IsLogged(LogFacility facility, LogLevel logLevel);

        /// <summary>
        /// Determines whether the (formatted) message is logged.
        /// </summary>
        bool IsLogged(object message);
    }
}
