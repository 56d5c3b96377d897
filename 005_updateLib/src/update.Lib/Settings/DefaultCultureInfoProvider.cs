/*
 * Holds an optional explicit culture. When it is null, the CultureInfo getter falls back to the
 * current culture, and GetCultureInfo falls back to the culture the caller passes.
 */
namespace update.Lib.Settings
{
    using System.Globalization;

    public class DefaultCultureInfoProvider : ICultureInfoProvider
    {
        private CultureInfo _cultureInfo;

        public CultureInfo CultureInfo
        {
            get { return _cultureInfo ?? CultureInfo.CurrentCulture; }
            set { _cultureInfo = value; }
        }

        public CultureInfo GetCultureInfo(CultureInfo fallbackCultureInfo)
        {
            return _cultureInfo ?? fallbackCultureInfo;
        }
    }
}
