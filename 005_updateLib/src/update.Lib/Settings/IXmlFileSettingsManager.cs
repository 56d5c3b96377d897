namespace update.Lib.Settings
{
    /// <summary>
    /// Loads the settings from XML settings files.
    /// </summary>
    public interface IXmlFileSettingsManager
    {
        /// <summary>
        /// Loads the settings file at <paramref name="location"/> (relative to the settings' base directory),
        /// or the application's settings file if it is null or empty.
        /// </summary>
        /// <returns>The settings; or null if there is no such file.</returns>
        XmlSettings TryLoad(string location);
    }
}
