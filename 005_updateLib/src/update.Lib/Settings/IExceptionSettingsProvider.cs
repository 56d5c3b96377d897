namespace update.Lib.Settings
{
    /// <summary>
    /// Gives the settings of how exceptions are shown.
    /// </summary>
    public interface IExceptionSettingsProvider
    {
        bool EnableStackTrace { get; }
    }
}
