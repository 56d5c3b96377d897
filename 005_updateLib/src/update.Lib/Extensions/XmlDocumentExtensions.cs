namespace update.Lib.Extensions
{
	using System.Xml;

	/// <summary>
	/// Provides XmlDocument extensions.
	/// </summary>
	public static class XmlDocumentExtensions
	{
		/// <summary>
		/// Returns the inner text of a node selected by XPath.
		/// </summary>
		/// <param name="xdoc">An XmlDocument node.</param>
		/// <param name="xpath">XPath.</param>
		/// <returns>String.</returns>
		public static string ValueOf(this XmlDocument xdoc, string xpath)
		{
			XmlNode n = xdoc.SelectSingleNode(xpath);
			return (n != null)
						? n.InnerText
						: null;
		}

		/// <summary>
		/// Loads XML into an XmlDocument.
		/// </summary>
		/// <param name="xdoc">An XmlDocument instance.</param>
		/// <param name="xml">XML.</param>
		/// <returns>XmlDocument instance.</returns>
		public static XmlDocument LoadXmlEx(this XmlDocument xdoc, string xml)
		{
			xdoc.LoadXml(xml);
			return xdoc;
		}
	}
}
