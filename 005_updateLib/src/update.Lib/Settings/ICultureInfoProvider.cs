namespace update.Lib.Settings
{
    using System.Globalization;

    /// <summary>
    /// Gives the culture for culture dependent actions.
    /// </summary>
    public interface ICultureInfoProvider
    {
        /// <summary>
        /// Gets the culture set; or else the current culture.
        /// </summary>
        CultureInfo CultureInfo { get; }

        /// <summary>
        /// Gets the culture set; or else <paramref name="fallbackCultureInfo"/>.
        /// </summary>
        CultureInfo GetCultureInfo(CultureInfo fallbackCultureInfo);
    }
}
