/*
 * Registers fonts with iTextSharp's FontFactory from a configuration element whose Font children
 * carry a Path and an optional Alias, logging each result so that a bad font does not stop the
 * loop.
 */
namespace update.PlugIns.Reporting.Pdf
{
    using System;
    using System.Globalization;
    using System.Xml.XPath;
    using iTextSharp.text;
    using update.Lib.Logging;

    internal static class ITextTools
    {
        public static void RegisterFonts(XPathNavigator fontsNavigator)
        {
            if (fontsNavigator == null)
            {
                throw new ArgumentNullException("fontsNavigator");
            }

            var log = Log.Current;
            // Only direct element children are walked, and the name test is ordinal, so a child
            // named "font" or a nested Font element is skipped.
            foreach (XPathNavigator fontNavigator in fontsNavigator.SelectChildren(XPathNodeType.Element))
            {
                if (string.CompareOrdinal(fontNavigator.LocalName, "Font") == 0)
                {
                    var fontAlias = fontNavigator.GetAttribute("Alias", string.Empty);
                    var fontPath = fontNavigator.GetAttribute("Path", string.Empty);

                    // A Font with a missing or empty Path is ignored without a log entry, even if
                    // it has an Alias.
                    if (!string.IsNullOrEmpty(fontPath))
                    {
                        // Environment variables are expanded first, so a path such as
                        // %SystemRoot%\Fonts\x.ttf resolves against the running process's
                        // environment.
                        fontPath = System.Environment.ExpandEnvironmentVariables(fontPath);

                        try
                        {
                            if (!string.IsNullOrEmpty(fontAlias))
                            {
                                FontFactory.Register(fontPath, fontAlias);
                            }
                            else
                            {
                                FontFactory.Register(fontPath);
                            }

                            log.Info(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture, "Font '{0}' has been registered.", fontPath));
                        }
                        catch (Exception ex)
                        {
                            // A failing font only produces a warning with the path and the
                            // exception, and the loop moves on to the next Font element.
                            log.Warning(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture, "Warning! An attempt to register font '{0}' failed with an exception:\n{1}\nThe font will be ignored.", fontPath, ex));
                        }
                    }
                }
            }
        }
    }
}
