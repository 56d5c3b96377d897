using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Globalization;
using System.Dynamic;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;
using update.Lib.Extensions;
using update.Lib.Web.Json.Serialization;

using update.Lib.Contracts.Annotations;

namespace update.Lib.Xml
{
    /// <summary>
    /// Contains common XML-related utilities.
    /// </summary>
    public static class XmlTools
    {
        /// <summary>
        /// Converts a boolean value to its corresponding XML string (xs:boolean).
        /// </summary>
        /// <param name="value">The boolean value.</param>
        /// <returns>An XML-encoded boolean string.</returns>
        public static string BoolString(bool value)
        {
            // XmlConvert gives lower-case "true" and "false", unlike bool.ToString, which gives
            // "True".
            return XmlConvert.ToString(value);
        }

        /// <summary>
        /// Creates an <see cref="XmlTextWriter"/> that indents with a single tab.
        /// </summary>
        /// <param name="writer">The underlying <see cref="TextWriter"/>.</param>
        public static XmlTextWriter CreateTabIndentedXmlTextWriter(TextWriter writer)
        {
            // Indentation 1 with a tab character means one tab per nesting level.
            return new XmlTextWriter(writer)
                   {
                       Formatting = Formatting.Indented,
                       Indentation = 1,
                       IndentChar = '\t'
                   };
        }

        /// <summary>
        /// The False string.
        /// </summary>
        public static readonly string FalseString = XmlConvert.ToString(false);

        /// <summary>
        /// The True string.
        /// </summary>
        public static readonly string TrueString = XmlConvert.ToString(true);


        /// <summary>
        /// Reads XML from <paramref name="reader"/>.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/>.</param>
        /// <param name="fragment">Whether to create the reader as a fragment or a full document.</param>
        /// <returns>XML as parsed from the <paramref name="reader"/>.</returns>
        public static string ReadAllXml(this XmlReader reader, bool fragment = false)
        {
            if (reader == null)
                return null;

            StringBuilder stringBuilder = new StringBuilder();
            // Fragment settings accept several top-level nodes or bare text. The default settings
            // expect a single-rooted document and write an XML declaration.
            XmlWriterSettings settings = fragment
                                             ? _xmlSerializationWriterSettingsFragment
                                             : _xmlSerializationWriterSettingsDefault;

            using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
            {
                writer.WriteNode(reader,
                    defattr: false // do not include default attributes
                );
            }

            return stringBuilder.ToString();
        }

        public static XmlParserContext CreateXmlParserContext()
        {
            NameTable nt = new NameTable();
            XmlNamespaceManager xmlns = new XmlNamespaceManager(nt);
            xmlns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            // The xsi prefix is predeclared, so content using xsi attributes parses without
            // declaring it.
            XmlParserContext context = new XmlParserContext(null /* NameTable */, xmlns, null, XmlSpace.Default);
            return context;
        }

        /// <summary>
        /// Reads an encoded value from the <see cref="XmlReader"/>.
        /// </summary>
        /// <typeparam name="T">The type of value to read.</typeparam>
        /// <param name="reader">The <see cref="XmlReader"/>.</param>
        /// <returns>The decoded value.</returns>
        public static T ReadAs<T>(this XmlReader reader)
        {
            return (T)ReadAs(reader, typeof(T));
        }

        public static object ReadAs(this XmlReader reader, Type type)
        {
            object value = null;

            // string is checked first because it is not a value type and would otherwise reach
            // XmlSerializer. The reader is expected to be positioned on the element whose text is
            // read.
            if (type == typeof(string))
            {
                value = reader.ReadString();
            }
            else if (type.IsEnum || type.IsValueType)
            {
                var strValue = reader.ReadString();
                value = ChangeType(strValue, type);
            }
            else if (type.GetInterface(typeof(IXmlSerializable).FullName) != null)
            {
                var xml = (IXmlSerializable)ActivatorTools.CreateInstance(type);
                xml.ReadXml(reader);
                value = xml;
            }
            else
            {
                var deserializer = new XmlSerializer(type);
                value = deserializer.Deserialize(reader);
            }

            return value;
        }

        /// <summary>
        /// Copies the reader's content into the writer. A writer that has not started yet receives
        /// everything, including the XML declaration.
        /// </summary>
        public static void WriteReader([NotNull] this XmlWriter writer, [NotNull] XmlReader reader)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            if (writer.WriteState == WriteState.Start)
            {
                writer.WriteNode(reader, defattr: true);
                return;
            }

            // The reader is moved onto its first node so that EOF and NodeType are meaningful
            // before the loop starts.
            if (reader.ReadState == ReadState.Initial)
                reader.Read();

            while (!reader.EOF)
            {
                // Once the writer is already inside content, a declaration or processing
                // instruction would be out of place, so they are skipped. WriteNode and Skip both
                // advance the reader, so the loop always moves forward.
                if (reader.NodeType == XmlNodeType.ProcessingInstruction || reader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    reader.Skip();
                    continue;
                }

                writer.WriteNode(reader, defattr: true);
            }
        }

        public static Func<XmlReader, object> CreateReaderForType(Type type)
        {
            if (type == typeof(string))
            {
                return ReadAsString;
            }
            else if (type.IsEnum || type.IsValueType)
            {
                return r => ChangeType(r.ReadString(), type);
            }
            else if (type.GetInterface(typeof(IXmlSerializable).FullName) != null)
            {
                return r =>
                {
                    var xml = (IXmlSerializable)ActivatorTools.CreateInstance(type);
                    xml.ReadXml(r);
                    return xml;
                };
            }
            else
            {
                // The serializer is built once here and reused by every call of the returned
                // delegate. The branch order matches ReadAs.
                var deserializer = new XmlSerializer(type);
                return deserializer.Deserialize;
            }
        }

        /// <summary>
        /// Converts a value to its XML-encoded string.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>The XML-encoded string.</returns>
        public static string ToXmlString(object value)
        {
            // value must not be null. Types are matched exactly, so enums and other types fall
            // through to XmlSerializer and yield an element rather than bare text.
            var type = value.GetType();

            if (type == typeof(string))
                return (string)value;

            // An IXmlSerializable value writes its own XML instead of going through XmlSerializer.
            var xmlSerializable = value as IXmlSerializable;
            if (xmlSerializable != null)
                return xmlSerializable.OuterXml();

            if (type == typeof(Boolean))
                return XmlConvert.ToString((bool)value);

            if (type == typeof(Byte))
                return XmlConvert.ToString((byte)value);

            if (type == typeof(Char))
                return XmlConvert.ToString((char)value);

            if (type == typeof(Decimal))
                return XmlConvert.ToString((decimal)value);

            if (type == typeof(Guid))
                return XmlConvert.ToString((Guid)value);

            if (type == typeof(Double))
                return XmlConvert.ToString((double)value);

            if (type == typeof(Int32))
                return XmlConvert.ToString((int)value);

            if (type == typeof(Int16))
                return XmlConvert.ToString((short)value);

            if (type == typeof(Int64))
                return XmlConvert.ToString((long)value);

            if (type == typeof(SByte))
                return XmlConvert.ToString((sbyte)value);

            if (type == typeof(Single))
                return XmlConvert.ToString((float)value);

            if (type == typeof(TimeSpan))
                return XmlConvert.ToString((TimeSpan)value);

            if (type == typeof(UInt32))
                return XmlConvert.ToString((uint)value);

            if (type == typeof(UInt16))
                return XmlConvert.ToString((ushort)value);

            if (type == typeof(UInt64))
                return XmlConvert.ToString((ulong)value);

            // Unspecified mode writes no time-zone suffix, whatever the value's Kind.
            if (type == typeof(DateTime))
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Unspecified);

            StringBuilder stringBuilder = new StringBuilder();
            // Auto conformance with no declaration lets the serialized value be embedded inside
            // another document.
            using (XmlWriter writer = XmlWriter.Create(stringBuilder, _xmlSerializationWriterSettings))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                xmlSerializer.Serialize(writer, value);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Serializes a dictionary into an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="pairs">A dictionary of string keys and values.</param>
        /// <param name="writer">The <see cref="XmlWriter"/> to output.</param>
        /// <param name="elementNameProjector">An optional projector to customize element names.</param>
        public static void WriteDictionaryXml(IEnumerable<KeyValuePair<string, object>> pairs, XmlWriter writer,
            Func<string, string> elementNameProjector = null)
        {
            if (pairs == null)
                return;

            if (elementNameProjector == null)
                elementNameProjector = n => n;

            // Write attributes
            foreach (KeyValuePair<string, object> pair in pairs)
            {
                string key = pair.Key;

                // All attributes must be written before any element content, because XmlWriter
                // rejects attributes after child content. Pairs is therefore enumerated twice and
                // must be re-enumerable.
                if (!key.StartsWith("@"))
                    continue;

                key = key.Substring(1);

                object value = pair.Value;

                if (value == null)
                    continue;

                // The text before the first colon is passed as the namespace argument. For
                // example, "@xml:lang" writes attribute "lang" with "xml". A leading colon
                // (position 0) leaves the key whole.
                int colonPos = key.IndexOf(":", StringComparison.Ordinal);
                string ns = String.Empty;

                if (colonPos > 0)
                {
                    ns = key.Substring(0, colonPos);
                    key = key.Substring(colonPos + 1);
                }

                writer.WriteAttributeString(key, ns, ToXmlString(value));
            }

            // Write elements
            foreach (KeyValuePair<string, object> pair in pairs)
            {
                string key = pair.Key;

                if (key.StartsWith("@"))
                    continue;

                object value = pair.Value;

                if (value == null)
                    continue;

                int colonPos = key.IndexOf(":", StringComparison.Ordinal);
                string ns = String.Empty;

                if (colonPos > 0)
                {
                    ns = key.Substring(0, colonPos);
                    key = key.Substring(colonPos + 1);
                }

                WriteObjectXml(key, ns, value, writer, elementNameProjector);
            }
        }

        private static object ReadAsString(XmlReader reader)
        {
            return reader.ReadString();
        }

        /// <summary>
        /// Converts the value to the specified type.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The type of value to which to convert.</param>
        /// <returns>The converted value.</returns>
        [CanBeNull]
        public static object ChangeType([CanBeNull] string value, [NotNull] Type destinationType)
        {
            // Null input returns null for every destination type, value types included.
            if (value == null)
                return null;

            // Enums are handled before GetTypeCode, which would report the underlying integer code
            // and yield an int instead of the enum value. Parsing ignores case.
            if (destinationType.IsEnum)
            {
                return Enum.Parse(destinationType, value, true);
            }

            TypeCode typeCode = Type.GetTypeCode(destinationType);

            switch (typeCode)
            {
                case TypeCode.Boolean:
                    // XmlConvert accepts only lower-case "true" and "false" (or 1 and 0), so
                    // "True" is lowered first.
                    return XmlConvert.ToBoolean(value.ToLowerInvariant());

                case TypeCode.Byte:
                    return XmlConvert.ToByte(value);

                case TypeCode.Char:
                    // A char is read as its numeric code, not as a literal character. For example,
                    // "65" gives 'A'.
                    return (char)XmlConvert.ToInt32(value);

                case TypeCode.DateTime:
                    // RoundtripKind keeps the kind the text states. A "Z" suffix yields UTC, and
                    // no suffix yields Unspecified.
                    return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);

                case TypeCode.Decimal:
                    return XmlConvert.ToDecimal(value);

                case TypeCode.Double:
                    return XmlConvert.ToDouble(value);

                case TypeCode.Int16:
                    return XmlConvert.ToInt16(value);

                case TypeCode.Int32:
                    return XmlConvert.ToInt32(value);

                case TypeCode.Int64:
                    return XmlConvert.ToInt64(value);

                case TypeCode.SByte:
                    return XmlConvert.ToSByte(value);

                case TypeCode.Single:
                    return XmlConvert.ToSingle(value);

                case TypeCode.UInt16:
                    return XmlConvert.ToUInt16(value);

                case TypeCode.UInt32:
                    return XmlConvert.ToUInt32(value);

                case TypeCode.UInt64:
                    return XmlConvert.ToUInt64(value);
            }

            // Guid, TimeSpan and byte[] report TypeCode.Object, so they are checked after the
            // switch.
            if (destinationType == typeof(Guid))
                return XmlConvert.ToGuid(value);

            if (destinationType == typeof(TimeSpan))
                return XmlConvert.ToTimeSpan(value);

            if (destinationType == typeof(byte[]))
                return Convert.FromBase64String(value);

            return value.ConvertTo(destinationType, CultureInfo.InvariantCulture);
        }

        private static void WriteObjectXml(string elementName, string @namespace, object value, XmlWriter writer,
            Func<string, string> elementNameProjector)
        {
            Action<XmlWriter> valueWriter;

            if (@namespace == "xml")
            {
                // Some serialized values have xml reservation;
                // e.g. <a xml:lang="en">Value</a>
                valueWriter = w => w.WriteRaw(value as string);
                // Content under the "xml" prefix is written raw and unescaped, so the value must
                // already be valid markup. The element itself is written without a namespace.
                @namespace = null;
            }
            else
            {
                valueWriter = GetValueWriter(value, @namespace, elementNameProjector);
            }

            writer.WriteStartElement(elementNameProjector(elementName), @namespace);
            valueWriter(writer);
            writer.WriteEndElement();
        }

        private static Action<XmlWriter> GetValueWriter(object value, string @namespace,
            Func<string, string> elementNameProjector)
        {
            IXmlSerializable xmlSerializable = value as IXmlSerializable;

            if (xmlSerializable != null)
                return xmlSerializable.WriteXml;

            var jsonObject = value as JsonObject;

            // An array-shaped JsonObject must be caught before the dictionary check. Its items
            // become "Item" elements, and their keys are dropped rather than used as element
            // names.
            if (jsonObject != null && jsonObject.IsArray)
            {
                return writer =>
                       {
                           foreach (KeyValuePair<string, object> item in jsonObject)
                               WriteObjectXml("Item", @namespace, item.Value, writer, elementNameProjector);
                       };
            }

            // Dictionaries are tested before IList, so a type that is both is written as named
            // child elements.
            var dict = value as IEnumerable<KeyValuePair<string, object>>;

            if (dict != null)
                return writer => WriteDictionaryXml(dict, writer, elementNameProjector);

            var arr = value as IList;

            if (arr != null)
            {
                return writer =>
                       {
                           foreach (object item in arr)
                               WriteObjectXml("Item", @namespace, item, writer, elementNameProjector);
                       };
            }

            return writer => writer.WriteString(ToXmlString(value));
        }

        /// <summary>
        /// Strips invalid characters from an XML string.
        /// </summary>
        /// <param name="text">The string to check and strip.</param>
        /// <returns>The string with any invalid characters removed.</returns>
        public static string StripInvalidCharacters(string text)
        {
            // Null, empty and whitespace-only input is returned without running the regex.
            if (String.IsNullOrWhiteSpace(text))
                return text;

            return _invalidXmlCharactersRegex.Replace(text, String.Empty);
        }

        /// <summary>
        /// Escapes invalid characters in an XML string.
        /// </summary>
        /// <param name="text">The string to check and escape.</param>
        /// <returns>The string with any invalid characters escaped.</returns>
        public static string EscapeInvalidCharacters(string text)
        {
            if (String.IsNullOrWhiteSpace(text))
                return text;

            return _invalidXmlCharactersRegex.Replace(text, match => CharToUnicodeSequence(match.Value[0]));
        }

        /// <summary>
        /// Escapes invalid characters in an XML string.
        /// </summary>
        /// <param name="text">The string to check and escape.</param>
        /// <param name="replacement">The replacement value.</param>
        /// <returns>The string with any invalid characters escaped.</returns>
        public static string ReplaceInvalidCharacters(string text, string replacement)
        {
            if (String.IsNullOrWhiteSpace(text))
                return text;

            // A lambda is used so that "$" in replacement is taken literally and not read as a
            // regex substitution.
            return _invalidXmlCharactersRegex.Replace(text, match => replacement);
        }

        private static readonly XmlWriterSettings _xmlSerializationWriterSettings =
            new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Auto,
                OmitXmlDeclaration = true
            };

        private static readonly XmlWriterSettings _xmlSerializationWriterSettingsFragment =
            new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                OmitXmlDeclaration = true
            };

        private static readonly XmlWriterSettings _xmlSerializationWriterSettingsDefault =
            new XmlWriterSettings();


        private static readonly Regex _invalidXmlCharactersRegex = new Regex(

            "[^" + // non-matching
            "\x09" + // horizontal tab
            "\x0A" + // line feed or new line
            "\x0D" + // carriage return
            "\x20-\uD7FF" + // remainder of BMP excluding surrogates
            "\uE000-\uFFFD" + // remainder of BMP
            "]|" + // or
            "([\uD800-\uDBFF](?![\uDC00-\uDFFF]))|" + // high surrogate not followed by low surrogate
            "((?<![\uD800-\uDBFF])[\uDC00-\uDFFF])", // low surrogate not preceded by high surrogate

            //x9 | xA | xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] ; /* any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. */

            // same as http://www.w3.org/TR/2006/REC-xml-20060816/#charsets but without \x10000-\x10FFFF as .Net does not match this somehow
            RegexOptions.Compiled);

        /// <summary>
        /// Converts a character into a unicode escape sequence.
        /// </summary>
        /// <param name="symbol">The character to convert.</param>
        /// <returns>The corresponding unicode escape sequence.</returns>
        private static string CharToUnicodeSequence(char symbol)
        {
            return String.Format(CultureInfo.InvariantCulture, @"\u{0}", ((int)symbol).ToString("x4"));
        }
    }
}
