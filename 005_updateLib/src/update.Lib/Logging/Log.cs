namespace update.Lib.Logging
{
    /// <summary>
    /// Gives access to the log of the application.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Gets or sets the log of the application. Until the application sets one, it is a
        /// <see cref="DefaultLog"/> without channels, that writes nothing.
        /// </summary>
        public static ILog Current { get; set; } = new DefaultLog();
    }
}
