/*
 * Returns the XML settings section found at an XPath expression.
 */
using System.Xml;

namespace update.Lib.Contracts.Services
{
    public interface IXmlSettingsProvider
    {
        XmlNode GetSection(string xpathToSection);
    }
}
