/*
 * Converts a string-keyed dictionary to and from XML in which each element carries a type
 * attribute (number, string, boolean, array or object) and null values are marked with xsi:nil.
 * Reading goes through ReadValue, which consumes one element and recurses through ReadArray and
 * ReadObject; the result is a nested tree of Dictionary and List objects that replaces the
 * underlying store. Writing goes through WriteValue, which picks the type attribute from the
 * runtime type and recurses through WriteObject and WriteArray. The IDictionary members forward to
 * the underlying dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using update.Lib.Xml;

namespace update.Lib.Collections
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class DictionaryObject : IDictionary<string, object>, IXmlSerializable
	{
		/// <summary>
		/// XML Schema instance namespace: it is declared on the root element and carries the nil
		/// attribute used for null values.
		/// </summary>
		private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

		/// <summary>
		/// The root element is named "Item" and no default namespace is set.
		/// </summary>
		public DictionaryObject()
			: this(null, "Item")
		{
		}

		/// <summary>
		/// The root element name starts empty, so a root name must be set or read before writing.
		/// </summary>
		public DictionaryObject(string defaultNamespace)
			: this(defaultNamespace, string.Empty)
		{
		}

		private IDictionary<string, object> _underlying = new Dictionary<string, object>();

		public DictionaryObject(string defaultNamespace, string rootElementName)
		{
			RootElementName = rootElementName;
			DefaultNamespace = defaultNamespace;
		}

		public string RootElementName { get; set; }
		public string DefaultNamespace { get; set; }
		/// <summary>
		/// When set, every string value read is passed through this function before it is stored.
		/// </summary>
		public Func<string, string> StringProcessor { get; set; }

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return _underlying.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(KeyValuePair<string, object> item)
		{
			_underlying.Add(item);
		}

		public void Clear()
		{
			_underlying.Clear();
		}

		public bool Contains(KeyValuePair<string, object> item)
		{
			return _underlying.Contains(item);
		}

		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			_underlying.CopyTo(array, arrayIndex);
		}

		public bool Remove(KeyValuePair<string, object> item)
		{
			return _underlying.Remove(item);
		}

		public int Count
		{
			get { return _underlying.Count; }
		}

		public bool IsReadOnly
		{
			get { return _underlying.IsReadOnly; }
		}

		public bool ContainsKey(string key)
		{
			return _underlying.ContainsKey(key);
		}

		public void Add(string key, object value)
		{
			_underlying.Add(key, value);
		}

		public bool Remove(string key)
		{
			return _underlying.Remove(key);
		}

		public bool TryGetValue(string key, out object value)
		{
			return _underlying.TryGetValue(key, out value);
		}

		public object this[string key]
		{
			get { return _underlying[key]; }
			set { _underlying[key] = value; }
		}

		public ICollection<string> Keys
		{
			get { return _underlying.Keys; }
		}

		public ICollection<object> Values
		{
			get { return _underlying.Values; }
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Discards the current contents and takes the root element's name and its object tree. The
		/// root must be an object; a null or non-dictionary root throws.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			var kvp = ReadValue(reader);
			if (kvp == null || kvp.Value.Value == null)
			{
				throw new SerializationException("Could not deserialize.");
			}
			RootElementName = kvp.Value.Key;
			var dict = kvp.Value.Value as IDictionary<string, object>;
			if (dict == null)
			{
				throw new SerializationException("Value read is not a dictionary.");
			}

			_underlying = dict;
		}

		/// <summary>
		/// With noException set, a null or non-dictionary root leaves an empty dictionary instead
		/// of throwing. Finding no element at all still throws.
		/// </summary>
		public void ReadXml(XmlReader reader, bool noException)
		{
			var kvp = ReadValue(reader);
			if (kvp == null || (kvp.Value.Value == null && !noException))
			{
				throw new SerializationException("Could not deserialize.");
			}
			RootElementName = kvp.Value.Key;
			var dict = kvp.Value.Value as IDictionary<string, object>;
			if (dict == null && !noException)
			{
				throw new SerializationException("Value read is not a dictionary.");
			}

			_underlying = dict ?? new Dictionary<string, object>();
		}

		/// <summary>
		/// Returns null instead of throwing when no element is found or the root is not a non-null
		/// object.
		/// </summary>
		public static DictionaryObject CreateFromReader(XmlReader reader, string defaultNamespace, Func<string, string> stringProcessor)
		{
			var me = new DictionaryObject(defaultNamespace) { StringProcessor = stringProcessor };
			var kvp = me.ReadValue(reader);
			if (kvp == null || kvp.Value.Value == null)
			{
				return null;
			}
			me.RootElementName = kvp.Value.Key;
			var dict = kvp.Value.Value as IDictionary<string, object>;
			if (dict == null)
			{
				return null;
			}
			me._underlying = dict;
			return me;
		}

		public void WriteXml(XmlWriter writer)
		{
			WriteValue(writer, RootElementName, _underlying, true);
		}

		/// <summary>
		/// Reads the next element as a name and value pair. It returns null on an end element or at
		/// the end of input, which is how ReadArray and ReadObject detect the end of a container.
		/// </summary>
		private KeyValuePair<string, object>? ReadValue(XmlReader reader)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						break;
					case XmlNodeType.None:
					case XmlNodeType.EndElement:
						return null;
					case XmlNodeType.Comment:
					case XmlNodeType.Whitespace:
					case XmlNodeType.XmlDeclaration:
						continue;
					default:
						throw new SerializationException("Element expected instead of " + reader.NodeType.ToString());
				}

				// Taken before moving to the attributes, because an empty array or object element
				// has no child elements to read.
				var isEmpty = reader.IsEmptyElement;
				var name = reader.Name;
				// A name attribute replaces the element name. WriteValue adds this attribute when
				// the key was not a valid element name.
				if (reader.MoveToAttribute("name"))
				{
					name = reader.Value;
				}

				string type;
				if (reader.MoveToAttribute("type"))
				{
					type = reader.Value;
				}
				else
				{
					throw new SerializationException("Missing 'type' attribute.");
				}

				object value;
				if (reader.MoveToAttribute("nil", XsiNamespace) && reader.Value == "true")
				{
					value = null;
				}
				else
				{
					switch (type)
					{
						case "number":
							var numberText = reader.ReadString();
							decimal numberValue;
							// Decimal is tried first with the invariant culture. Text it rejects,
							// such as "1E5" (exponents are not allowed by NumberStyles.Number),
							// falls back to XmlConvert and becomes the double 100000.
							value = decimal.TryParse(numberText, NumberStyles.Number, CultureInfo.InvariantCulture, out numberValue)
								? (object)numberValue
								: XmlConvert.ToDouble(numberText);
							break;
						case "string":
							value = reader.ReadString();
							if (StringProcessor != null)
							{
								value = StringProcessor(value as string);
							}
							break;
						case "boolean":
							value = bool.Parse(reader.ReadString());
							break;
						case "array":
							// An empty element such as <x type="array"/> yields null instead of an
							// empty list.
							value = isEmpty ? null : ReadArray(reader);
							break;
						case "object":
							value = isEmpty ? null : ReadObject(reader);
							break;
						default:
							throw new SerializationException("Invalid value for 'type' attribute: " + type);
					}
				}

				return new KeyValuePair<string, object>(name, value);
			}
			return null;
		}

		private object ReadArray(XmlReader reader)
		{
			var list = new List<object>();
			// Collects values until ReadValue reaches the closing element. Any name attributes on
			// the items are ignored.
			for (var value = ReadValue(reader); value != null; value = ReadValue(reader))
			{
				list.Add(value.Value.Value);
			}
			return list;
		}

		private object ReadObject(XmlReader reader)
		{
			var obj = new Dictionary<string, object>();
			// A key repeated inside one object makes Dictionary.Add throw.
			for (var value = ReadValue(reader); value != null; value = ReadValue(reader))
			{
				obj.Add(value.Value.Key, value.Value.Value);
			}
			return obj;
		}

		private void WriteValue(XmlWriter writer, string name, object value)
		{
			WriteValue(writer, name, value, false);
		}

		private void WriteValue(XmlWriter writer, string name, object value, bool isRoot)
		{
			// The key is made into a valid identifier for the element name. When that changes it,
			// the original key is saved in the name attribute so that ReadValue can restore it.
			var validName = CodeIdentifier.MakeValid(name);
			writer.WriteStartElement(validName, DefaultNamespace);
			if (validName != name)
			{
				writer.WriteAttributeString("name", name);
			}
			if (isRoot)
			{
				// Namespace declarations are written only on the root, and nested elements inherit
				// them.
				writer.WriteAttributeString("xmlns", "xsi", null, XsiNamespace);
				writer.WriteAttributeStringIfNotNullOrEmpty("xmlns", DefaultNamespace);
			}
			var type = value != null ? value.GetType() : null;
			string strType;

			var dict = value as IDictionary;
			var list = value as IEnumerable;

			// Only these four numeric types are written as numbers. Other numeric types, such as
			// float, reach the exception below.
			if (type == typeof(int) || type == typeof(double) || type == typeof(decimal) || type == typeof(long))
			{
				strType = "number";
			}
			else if (type == typeof(string))
			{
				// Checked before the IEnumerable case because a string is enumerable and would
				// otherwise be written as an array of characters.
				strType = "string";
			}
			else if (type == typeof(bool))
			{
				strType = "boolean";
			}
			else if (dict != null || value == null)
			{
				// Dictionaries are checked before lists because IDictionary is also IEnumerable. A
				// null value of any type is written as a nil object.
				strType = "object";
			}
			else if (list != null)
			{
				// For example, a List<int> holding 1 and 2 becomes an array element with two
				// number elements named Item.
				strType = "array";
			}
			else
			{
				throw new SerializationException("Unable to serialize type " + type.FullName);
			}

			writer.WriteAttributeString("type", strType);

			switch (strType)
			{
				case "number":
				case "boolean":
				case "string":
					writer.WriteValue(value);
					break;
				case "object":
					if (value == null)
					{
						writer.WriteAttributeString("nil", XsiNamespace, "true");
					}
					else
					{
						WriteObject(writer, dict);
					}
					break;
				case "array":
					WriteArray(writer, list);
					break;
			}

			writer.WriteEndElement();
		}

		private void WriteObject(XmlWriter writer, IDictionary obj)
		{
			foreach (DictionaryEntry kvp in obj)
			{
				var v = kvp.Value;
				// Keys of any type are written through ToString.
				var k = kvp.Key.ToString();
				WriteValue(writer, k, v);
			}
		}

		private void WriteArray(XmlWriter writer, IEnumerable array)
		{
			foreach (var o in array)
			{
				// Array elements all use the element name "Item". ReadArray keeps only their
				// values.
				WriteValue(writer, "Item", o);
			}
		}
	}
}
