namespace update.Lib.Xml
{
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    public static class XmlSerializableExtensions
    {
        /// <summary>
        /// Gets the XML that the value writes of itself (<see cref="IXmlSerializable.WriteXml"/>), as a fragment.
        /// </summary>
        public static string OuterXml(this IXmlSerializable value)
        {
            var stringBuilder = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
            using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
            {
                value.WriteXml(writer);
            }
            return stringBuilder.ToString();
        }
    }
}
