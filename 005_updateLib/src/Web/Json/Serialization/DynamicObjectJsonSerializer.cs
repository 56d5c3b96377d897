using System.Collections.Generic;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes a dynamic object (a <see cref="JsonObject"/>, an expando object) from its name and value pairs:
    /// as an object, or as an array where it is a JsonObject read from one.
    /// </summary>
    internal class DynamicObjectJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            var jsonObject = value as JsonObject;
            bool isArray = jsonObject != null && jsonObject.IsArray;
            if (isArray)
                writer.WriteArrayStart();
            else
                writer.WriteObjectStart();
            foreach (KeyValuePair<string, object> member in (IEnumerable<KeyValuePair<string, object>>)value)
            {
                if (!isArray)
                    writer.WritePropertyName(member.Key);
                context.Serialize(member.Value);
            }
            if (isArray)
                writer.WriteArrayEnd();
            else
                writer.WriteObjectEnd();
        }
    }
}
