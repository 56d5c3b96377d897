namespace update.Lib.Extensions
{
	using System;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Provides <see cref="IXmlSerializable"/> extensions.
	/// </summary>
	public static class XmlSerializableExtensions
	{
		/// <summary>
		/// Returns the XML of a value that writes its own: its element (named by its [XmlRoot], else by its type)
		/// with what its WriteXml writes into it.
		/// </summary>
		public static string OuterXml(this IXmlSerializable value)
		{
			Type type = value.GetType();
			var root = (XmlRootAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRootAttribute));
			var xml = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement(string.IsNullOrEmpty(root?.ElementName) ? type.Name : root.ElementName, root?.Namespace);
				value.WriteXml(writer);
				writer.WriteEndElement();
			}
			return xml.ToString();
		}
	}
}
