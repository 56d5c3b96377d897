namespace update.Lib.Settings
{
    /// <summary>
    /// Reads the application's settings file, named by the configuration file (see <see cref="DefaultXmlFileSettingsManager"/>).
    /// </summary>
    public static class XmlFileSettingsManager
    {
        /// <returns>The settings; or null if the configuration names no settings.</returns>
        public static XmlSettings TryGetSettings()
        {
            return new DefaultXmlFileSettingsManager().TryLoad(null);
        }
    }
}
