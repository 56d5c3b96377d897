/*
 * Writes any IDictionary as a JSON object, turning each key into a property name with the
 * invariant culture and handing each value back to the context. Keys with the same text, such as 1
 * and "1", give duplicate property names.
 */
using System;
using System.Collections;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes a dictionary as an object: a property per key.
    /// </summary>
    internal class DictionaryJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.WriteObjectStart();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                context.Serialize(entry.Value);
            }
            writer.WriteObjectEnd();
        }
    }
}
