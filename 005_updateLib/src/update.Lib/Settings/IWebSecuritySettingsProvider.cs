namespace update.Lib.Settings
{
    /// <summary>
    /// Gives the web security settings.
    /// </summary>
    public interface IWebSecuritySettingsProvider
    {
        bool DisableHsts { get; }

        bool DisableCookieSameSiteFlag { get; }
    }
}
