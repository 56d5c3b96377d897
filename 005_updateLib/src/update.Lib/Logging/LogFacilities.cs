namespace update.Lib.Logging
{
    /// <summary>
    /// The log facilities of update.Lib.
    /// </summary>
    public static class LogFacilities
    {
        /// <summary>The default facility.</summary>
        public static readonly LogFacility Default = new LogFacility("Default");

        /// <summary>The facility of the services and their factory.</summary>
        public static readonly LogFacility Services = new LogFacility("Services");

        /// <summary>The facility of the web parts.</summary>
        public static readonly LogFacility Web = new LogFacility("Web");
    }
}
