namespace update.Lib.Settings
{
    using System.Xml;
    using update.Lib.Contracts.Services;
    using update.Lib.Contracts.Settings;

    /// <summary>
    /// The settings read from an XML settings file: its root node and its location. As the application's
    /// <see cref="IXmlSettingsProvider"/> a section is the node that an XPath selects below the root node
    /// (no XPath: the root node).
    /// </summary>
    public class XmlSettings : IXmlSettings, IXmlSettingsProvider
    {
        public XmlSettings(XmlNode xmlRootNode, string location)
        {
            XmlRootNode = xmlRootNode;
            Location = location;
        }

        public XmlNode XmlRootNode { get; }

        public string Location { get; }

        public XmlNode GetSection(string xpathToSection)
        {
            return string.IsNullOrEmpty(xpathToSection) ? XmlRootNode : XmlRootNode?.SelectSingleNode(xpathToSection);
        }
    }
}
