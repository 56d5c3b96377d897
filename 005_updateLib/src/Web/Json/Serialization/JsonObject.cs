/*
 * Reads any JSON object or array into an ordered dictionary, then gives it out through dynamic
 * members, indexing and enumeration. ReadJson walks the tokens recursively: each nested object or
 * array becomes a child JsonObject, and each scalar is stored as the reader's value. Array items
 * are keyed by position as strings, so an array and an object with keys "0", "1" differ only in
 * IsArray. Members keep the order they were read in; a repeated object key keeps its first
 * position but takes the last value.
 */
namespace update.Lib.Web.Json.Serialization
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Dynamic;
    using System.Globalization;

    /// <summary>
    /// JSON read without a type: an object's members, or an array's items under their index, in the order
    /// read; objects and arrays within are JsonObjects too. Members are read dynamically (<c>json.name</c>,
    /// <c>json["name"]</c>, <c>json[0]</c>).
    /// </summary>
    public class JsonObject : DynamicObject, IJsonDeserializable, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly OrderedDictionary _members = new OrderedDictionary();

        /// <summary>
        /// Gets whether the JSON was an array.
        /// </summary>
        public bool IsArray { get; private set; }

        public void ReadJson(IJsonReader reader)
        {
            // A fresh reader stands before the first token, so one Read is needed to reach the
            // start token.
            if (reader.Token == JsonToken.None)
                reader.Read();
            IsArray = reader.Token == JsonToken.ArrayStart;
            reader.Consume(IsArray ? JsonToken.ArrayStart : JsonToken.ObjectStart);
            JsonToken end = IsArray ? JsonToken.ArrayEnd : JsonToken.ObjectEnd;
            while (reader.Token != end)
            {
                // In an array the key is the current count, so items are keyed "0", "1" and so on.
                // In an object the key is the property name, taken before Consume moves on to the
                // value.
                string key = IsArray ? _members.Count.ToString(CultureInfo.InvariantCulture) : reader.Value as string;
                if (!IsArray)
                    reader.Consume(JsonToken.PropertyName);
                _members[key] = ReadValue(reader);
            }
            // Moves past the end token, so the caller's reader stands on whatever follows this
            // object or array.
            reader.Read();
        }

        private static object ReadValue(IJsonReader reader)
        {
            switch (reader.Token)
            {
                case JsonToken.ObjectStart:
                case JsonToken.ArrayStart:
                    var child = new JsonObject();
                    child.ReadJson(reader);
                    return child;
                case JsonToken.String:
                case JsonToken.Int:
                case JsonToken.Long:
                case JsonToken.Double:
                case JsonToken.Boolean:
                case JsonToken.Null:
                    object value = reader.Value;
                    reader.Read();
                    return value;
                default:
                    throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected JSON token {0}, expected a value.", reader.Token));
            }
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            foreach (string key in _members.Keys)
                yield return key;
        }

        /// <summary>
        /// The OrderedDictionary indexer gives null for a missing key, so result is null and false
        /// is returned, which makes the dynamic member access fail.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = _members[binder.Name];
            return _members.Contains(binder.Name);
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = null;
            // An int index is positional: for an array it picks the item, for an object the nth
            // member in the order read. A string index looks up a name; any other index type
            // fails.
            if (indexes[0] is int)
            {
                int index = (int)indexes[0];
                if (index < 0 || index >= _members.Count)
                    return false;
                result = _members[index];
                return true;
            }
            var key = indexes[0] as string;
            if (key == null || !_members.Contains(key))
                return false;
            result = _members[key];
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (DictionaryEntry entry in _members)
                yield return new KeyValuePair<string, object>((string)entry.Key, entry.Value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
