namespace update.Lib.Xml
{
    using System;
    using System.Xml;

    /// <summary>
    /// Contains extension methods for the <see cref="XmlWriter"/> class.
    /// </summary>
    public static class XmlWriterExtensions
    {
        /// <summary>
        /// Writes a string if it has a value.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> instance..</param>
        /// <param name="text">The text to write.</param>
        public static void WriteStringIfNotNullOrEmpty(this XmlWriter writer, string text)
        {
            // Empty text writes nothing, so it adds no text node to the current element.
            if (!String.IsNullOrEmpty(text))
                writer.WriteString(text);
        }

        /// <summary>
        /// Writes a string if it is not null (even if it is empty).
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> instance..</param>
        /// <param name="text">The text to write.</param>
        public static void WriteStringIfNotNull(this XmlWriter writer, string text)
        {
            if (text != null)
                writer.WriteString(text);
        }

        /// <summary>
        /// Writes a string attribute if it has a value.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> instance.</param>
        /// <param name="localName">Local name of the attribute name</param>
        /// <param name="value">The value to write.</param>
        public static void WriteAttributeStringIfNotNullOrEmpty(this XmlWriter writer, string localName, string value)
        {
            // An empty value omits the attribute entirely. WriteAttributeStringIfNotNull would
            // instead write it as attr="".
            if (!String.IsNullOrEmpty(value))
                writer.WriteAttributeString(localName, value);
        }

        /// <summary>
        /// Writes a string attribute if is not null (even if it is empty).
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> instance.</param>
        /// <param name="localName">Local name of the attribute name</param>
        /// <param name="value">The value to write.</param>
        public static void WriteAttributeStringIfNotNull(this XmlWriter writer, string localName, string value)
        {
            // The attribute is written even when empty, so readers can tell an empty value apart
            // from an absent attribute.
            if (value != null)
                writer.WriteAttributeString(localName, value);
        }
    }
}
