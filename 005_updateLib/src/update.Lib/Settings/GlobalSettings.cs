/*
 * Process-wide access point for culture, XSLT, exception and web-security settings, each held in a
 * provider object. The first access creates an instance with default providers. If an Application
 * is initialized and offers an IXmlSettingsProvider, those providers are replaced with ones built
 * from its XML sections and the instance is cached. Until that succeeds, every access builds and
 * returns a new uncached default instance, so values read early may differ from those read once
 * the application is ready.
 */
namespace update.Lib.Settings
{
    using System.Globalization;
    using System.Threading;
    using System.Xml;
    using update.Lib.ComponentModel;
    using update.Lib.Contracts.Services;
    using update.Lib.Extensions;

    public sealed class GlobalSettings
    {
        /// <summary>
        /// Guards _instance: checks share the read lock, creation takes the write lock. It is
        /// created without recursion support, so code reached from TryInitialize must not read
        /// GlobalSettings on the same thread, or LockRecursionException is thrown.
        /// </summary>
        private static readonly ReaderWriterLockSlim _instanceLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Set only once initialization from the application succeeds; stays null otherwise.
        /// </summary>
        private static GlobalSettings _instance;

        /// <summary>
        /// Defaults: no explicit culture and every flag false.
        /// </summary>
        private GlobalSettings()
        {
            CultureInfoProvider = new DefaultCultureInfoProvider();
            XslTransformationSettingsProvider = new DefaultXslTransformationSettingsProvider();
            ExceptionSettingsProvider = new DefaultExceptionSettingsProvider();
            WebSecuritySettingsProvider = new DefaultWebSecuritySettingsProvider();
        }

        private static GlobalSettings Instance => LazyInitializeAndGetInstance();

        private ICultureInfoProvider CultureInfoProvider { get; set; }

        private IXslTransformationSettingsProvider XslTransformationSettingsProvider { get; set; }

        private IExceptionSettingsProvider ExceptionSettingsProvider { get; set; }

        private IWebSecuritySettingsProvider WebSecuritySettingsProvider { get; set; }

        /// <summary>
        /// Gets the <see cref="System.Globalization.CultureInfo"/> that should be used for culture dependent actions.
        /// </summary>
        /// <value>The culture info.</value>
        public static CultureInfo CultureInfo => Instance.CultureInfoProvider.CultureInfo;

        /// <summary>
        /// Gets the <see cref="System.Globalization.CultureInfo"/> that should be used for culture dependent actions.
        /// If no explicit culture info was specified, then <see cref="System.Globalization.CultureInfo.InvariantCulture"/> fallback is used.
        /// </summary>
        /// <value>The culture info with invariant fallback.</value>
        public static CultureInfo CultureInfoInvariantFallback => Instance.CultureInfoProvider.GetCultureInfo(CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets the xsl transformation provider.
        /// </summary>
        /// <value>The xsl transformation provider.</value>
        public static IXslTransformationSettingsProvider XslTransformationSettings => Instance.XslTransformationSettingsProvider;

        /// <summary>
        /// Gets exception settings provider.
        /// </summary>
        /// <value>The exception settings provider.</value>
        public static IExceptionSettingsProvider ExceptionSettings => Instance.ExceptionSettingsProvider;

        /// <summary>
        /// Gets web security settings provider.
        /// </summary>
        /// <value>The web security settings provider.</value>
        public static IWebSecuritySettingsProvider WebSecuritySettings => Instance.WebSecuritySettingsProvider;

        /// <summary>
        /// Gets the <see cref="System.Globalization.CultureInfo"/> that should be used for culture dependent actions.
        /// If no explicit culture info was specified, then <see cref="System.Globalization.CultureInfo.CurrentCulture"/> fallback is used.
        /// </summary>
        /// <value>The culture info with current fallback.</value>
        public static CultureInfo CultureInfoCurrentFallback => Instance.CultureInfoProvider.GetCultureInfo(CultureInfo.CurrentCulture);

        /// <summary>
        /// Returns false, leaving the defaults, when there is no initialized application or it
        /// offers no IXmlSettingsProvider; otherwise the four sections are read in order. An
        /// exception from any of them, such as an unknown culture name, escapes before the instance
        /// is cached, so the next access tries again.
        /// </summary>
        private static bool TryInitialize(GlobalSettings globalSettings)
        {
            var application = Application.IsInitialized ? Application.Current : null;
            if (application == null)
                return false;

            var xmlSettingsProvider = application.TryGet<IXmlSettingsProvider>();
            if (xmlSettingsProvider == null)
                return false;

            InitializeLocalization(globalSettings, xmlSettingsProvider);
            InitializeXslTransformationSettings(globalSettings, xmlSettingsProvider);
            InitializeExceptionSettings(globalSettings, xmlSettingsProvider);
            InitializeWebSecuritySettings(globalSettings, xmlSettingsProvider);

            return true;
        }

        /// <summary>
        /// Each flag is true only when its element's text equals "TRUE" ignoring case: "true" and
        /// "True" enable it, while "1", "yes" or text with surrounding spaces do not. A missing
        /// element keeps false.
        /// </summary>
        private static void InitializeWebSecuritySettings(GlobalSettings globalSettings, IXmlSettingsProvider settings)
        {
            var webSecuritySettingsProvider = new DefaultWebSecuritySettingsProvider();
            var hstsSetting = (XmlElement)settings.GetWebSecuritySettingsSection(@"DisableHSTS");
            if (hstsSetting != null)
            {
                webSecuritySettingsProvider.DisableHsts = string.Compare(hstsSetting.InnerText, @"TRUE", true, CultureInfo.InvariantCulture) == 0;
            }

            var cookieSameSiteFlagSetting = (XmlElement)settings.GetWebSecuritySettingsSection(@"DisableCookieSameSiteFlag");
            if (cookieSameSiteFlagSetting != null)
            {
                webSecuritySettingsProvider.DisableCookieSameSiteFlag = string.Compare(cookieSameSiteFlagSetting.InnerText, @"TRUE", true, CultureInfo.InvariantCulture) == 0;
            }

            globalSettings.WebSecuritySettingsProvider = webSecuritySettingsProvider;
        }

        /// <summary>
        /// Same rule as the web-security flags: only case-insensitive "TRUE" enables stack traces.
        /// </summary>
        private static void InitializeExceptionSettings(GlobalSettings globalSettings, IXmlSettingsProvider settings)
        {
            var exceptionSettingsProvider = new DefaultExceptionSettingsProvider();
            var xmlElement = (XmlElement)settings.GetExceptionSettingsSection(@"EnableStackTrace");
            if (xmlElement != null)
            {
                exceptionSettingsProvider.EnableStackTrace = string.Compare(xmlElement.InnerText, @"TRUE", true, CultureInfo.InvariantCulture) == 0;
            }

            globalSettings.ExceptionSettingsProvider = exceptionSettingsProvider;
        }

        /// <summary>
        /// Both XSLT flags follow the same case-insensitive "TRUE" rule and stay false when their
        /// elements are absent.
        /// </summary>
        private static void InitializeXslTransformationSettings(GlobalSettings globalSettings, IXmlSettingsProvider settings)
        {
            var xslTransformationSettingsProvider = new DefaultXslTransformationSettingsProvider();
            var enableScriptSetting = (XmlElement)settings.GetXslTransformationSection(@"EnableScript");
            if (enableScriptSetting != null)
            {
                xslTransformationSettingsProvider.EnableScript = string.Compare(enableScriptSetting.InnerText, @"TRUE", true, CultureInfo.InvariantCulture) == 0;
            }

            var enableDocFuncSetting = (XmlElement)settings.GetXslTransformationSection(@"EnableDocumentFunction");
            if (enableDocFuncSetting != null)
            {
                xslTransformationSettingsProvider.EnableDocumentFunction = string.Compare(enableDocFuncSetting.InnerText, @"TRUE", true, CultureInfo.InvariantCulture) == 0;
            }

            globalSettings.XslTransformationSettingsProvider = xslTransformationSettingsProvider;
        }

        /// <summary>
        /// Without a Culture element the default provider stays and follows the current culture.
        /// "CURRENT" also leaves the explicit culture null, so CultureInfo tracks the current
        /// culture at each read and both fallback properties return their fallback. "INVARIANT"
        /// pins the invariant culture.
        /// </summary>
        private static void InitializeLocalization(GlobalSettings globalSettings, IXmlSettingsProvider settings)
        {
            var xmlElement = (XmlElement)settings.GetLocalizationSection(@"Culture");
            if (xmlElement == null)
                return;

            var cultureInfoProvider = new DefaultCultureInfoProvider();
            // Uppercased before matching, so "current" and "Invariant" match as well.
            string value = xmlElement.InnerText.ToUpperInvariant();
            switch (value)
            {
                case @"CURRENT":
                    break;
                case @"INVARIANT":
                    cultureInfoProvider.CultureInfo = CultureInfo.InvariantCulture;
                    break;
                default:
                    // Other names arrive uppercased, e.g. "de-de" as "DE-DE", which the lookup
                    // accepts because culture names match case-insensitively; an unknown name
                    // throws CultureNotFoundException.
                    cultureInfoProvider.CultureInfo = CultureInfo.GetCultureInfo(value);
                    break;
            }

            globalSettings.CultureInfoProvider = cultureInfoProvider;
        }

        /// <summary>
        /// Double-checked creation: a quick check under the read lock, then a second check under
        /// the write lock, because another thread may have stored the instance in between.
        /// TryInitialize runs while the write lock is held, so concurrent readers wait for it.
        /// </summary>
        private static GlobalSettings LazyInitializeAndGetInstance()
        {
            try
            {
                _instanceLock.EnterReadLock();
                if (_instance != null)
                    return _instance;
            }
            finally
            {
                _instanceLock.ExitReadLock();
            }

            try
            {
                // The read lock was released first, because entering the write lock while holding
                // it throws LockRecursionException under the default policy.
                _instanceLock.EnterWriteLock();

                if (_instance != null)
                    return _instance;

                var settings = new GlobalSettings();
                if (TryInitialize(settings))
                {
                    _instance = settings;
                    return _instance;
                }

                // fallback for no application
                return settings;
            }
            finally
            {
                _instanceLock.ExitWriteLock();
            }
        }
    }
}
