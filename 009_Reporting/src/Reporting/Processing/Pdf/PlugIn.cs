/*
 * Holds the plug-in's configuration as process-wide state. Init registers fonts from a Fonts
 * element and stores every other settings element as a default parameter, and PdfTransformer reads
 * these defaults through a read-only dictionary.
 */
namespace update.PlugIns.Reporting.Pdf
{
    using System.Collections.Generic;
    using System.Xml.XPath;
    using update.Lib.Collections;
    using update.Lib.ComponentModel;

    internal sealed class PlugIn : PlugInBase
    {
        private static readonly Dictionary<string, object> _defaultParameters = new Dictionary<string, object>();

        public static IDictionary<string, object> DefaultParameters
        {
            get
            {
                if (_defaultParameters != null)
                {
                    return new ReadOnlyDictionary<string, object>(_defaultParameters);
                }

                return null;
            }
        }

        protected override void Init(XPathNavigator settingsNavigator)
        {
            // Clearing first means a second Init replaces the previous defaults rather than
            // merging with them; the dictionary is static, so all instances share it.
            _defaultParameters.Clear();
            if (settingsNavigator != null)
            {
                foreach (XPathNavigator childNav in settingsNavigator.SelectChildren(XPathNodeType.Element))
                {
                    if (string.CompareOrdinal(childNav.LocalName, "Fonts") == 0)
                    {
                        ITextTools.RegisterFonts(childNav);
                    }
                    else
                    {
                        // Keys are local names, so any namespace prefix is dropped. The value is
                        // the element's full text content, and if a name repeats, the last value
                        // wins.
                        _defaultParameters[childNav.LocalName] = childNav.Value;
                    }
                }
            }
        }
    }
}
