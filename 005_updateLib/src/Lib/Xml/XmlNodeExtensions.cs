using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using update.Lib.Extensions;

namespace update.Lib.Xml
{
    /// <summary>
    /// Reads values from XML nodes.
    /// </summary>
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// Gets the text of the first child element with the name.
        /// </summary>
        /// <returns>The text; or null if there is no such element.</returns>
        public static string GetElementText(this XmlNode node, string name)
        {
            XmlElement element = node[name];
            return element == null ? null : element.InnerText;
        }

        /// <summary>
        /// Converts the text of the element to <typeparamref name="T"/>.
        /// </summary>
        public static T GetAs<T>(this XmlElement element)
        {
            return element.InnerText.ConvertTo<T>(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the value of the attribute.
        /// </summary>
        /// <returns>The value; or <paramref name="defaultValue"/> if there is no such attribute.</returns>
        public static string GetAttributeValue(this XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            return attribute == null ? defaultValue : attribute.Value;
        }

        /// <summary>
        /// Gets the value of the attribute (without namespace).
        /// </summary>
        /// <returns>The value; or null if there is no such attribute.</returns>
        public static string GetAttributeValue(this XPathNavigator navigator, string name)
        {
            XPathNavigator attribute = navigator.Clone();
            return attribute.MoveToAttribute(name, string.Empty) ? attribute.Value : null;
        }
    }
}
