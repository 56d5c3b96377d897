/*
 * Writes a byte array as a JSON string holding its Base64 text; the value must be a byte[].
 */
using System;

namespace update.Lib.Web.Json.Serialization
{
    internal class Base64JsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(Convert.ToBase64String((byte[])value));
        }
    }
}
