/*
 * Holds two opt-out flags, for HSTS and the cookie SameSite flag, both false by default.
 */
namespace update.Lib.Settings
{
    public class DefaultWebSecuritySettingsProvider : IWebSecuritySettingsProvider
    {
        public bool DisableHsts { get; set; }

        public bool DisableCookieSameSiteFlag { get; set; }
    }
}
