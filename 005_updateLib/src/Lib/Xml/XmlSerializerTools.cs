namespace update.Lib.Xml
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Contains methods for performing serializations outside the scope
    /// of the DerivedSerializer.
    /// </summary>
    /// <remarks>
    /// This class existsto provide an affirmative means of performing a serialization using the
    /// XmlSerializer outside of a normal FileSerializer process.  The serialization process in FileSerializer
    /// works inside-out from the request object.  Because whole nested portions of the object hierarchy
    /// are sometimes serialized in this manner, it is sometimes important to execute some or all of the
    /// serialization at the calling context.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static class XmlSerializerTools
    {
        private static XmlSerializerNamespaces EmptyNamespace
        {
            // The single empty qualified name stops XmlSerializer from adding its default xsi and
            // xsd declarations to the root. A new instance is built on every access.
            get { return new XmlSerializerNamespaces(new[] { new XmlQualifiedName() }); }
        }

        /// <summary>
        /// Serializes a value to an XmlWriter.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> in which to serialize.</param>
        /// <param name="value">The value to be serialized.</param>
        public static void Serialize(XmlWriter writer, object value)
        {
            // A null value writes nothing. The string overload therefore returns an empty string
            // for null.
            if (value != null)
                new XmlSerializer(value.GetType()).Serialize(writer, value, EmptyNamespace);
        }

        /// <summary>
        /// Serializes a value to a string.
        /// </summary>
        /// <param name="value">The value to be serialized..</param>
        /// <returns>A string of XML.</returns>
        public static string Serialize(object value)
        {
            var stringWriter = new StringWriter();
            // Disposing the XmlTextWriter closes the StringWriter too, but StringWriter.ToString
            // still returns the buffered text afterwards.
            using (var writer = new XmlTextWriter(stringWriter))
            {
                Serialize(writer, value);
            }
            return stringWriter.ToString();
        }

        /// <summary>
        /// Serializes a value to an XmlNode.
        /// </summary>
        /// <param name="value">The value to be serialized..</param>
        public static XmlElement SerializeToElement(this object value)
        {
            // value must not be null because GetType is called on it. The default xsi and xsd
            // declarations are not suppressed here, unlike in Serialize.
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            XmlDocument document = new XmlDocument();
            // The AppendChild writer commits its nodes to the document only when it is closed.
            // DocumentElement must be read after the using block.
            using (XmlWriter writer = document.CreateNavigator().AppendChild())
            {
                serializer.Serialize(writer, value);
            }

            return document.DocumentElement;
        }

        /// <summary>
        /// Deserializes a value from an XmlNode
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize</typeparam>
        /// <param name="element">The element from which to deserialize</param>
        public static T DeserializeFromElement<T>(this XmlElement element) where T : class
        {
            // A null element yields null rather than an exception, so callers can pass an optional
            // child element straight through.
            if (element == null)
            {
                return null;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (XmlNodeReader reader = new XmlNodeReader(element))
                return (T)serializer.Deserialize(reader);
        }

        public static void WriteXml(XmlWriter writer, IDictionary<string, object> dictionary)
        {

            // Null values are skipped and write no element. A nested dictionary becomes an element
            // named by its key, holding its own pairs.
            foreach (KeyValuePair<string, object> pair in dictionary)
            {
                object value = pair.Value;
                if (value == null)
                    continue;

                Type type = value.GetType();

                if (value is IDictionary<string, object>)
                {
                    writer.WriteStartElement(pair.Key);
                    WriteXml(writer, value as IDictionary<string, object>);
                    writer.WriteEndElement();
                }
                else if (type.IsArray)
                {
                    writer.WriteStartElement(pair.Key);
                    writer.WriteEndElement();
                }
            }
        }


    }
}
