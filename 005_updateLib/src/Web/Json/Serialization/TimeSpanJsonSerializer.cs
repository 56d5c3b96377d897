using System;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes and reads a time span as a string in the invariant form ([-][d.]hh:mm:ss[.fffffff]).
    /// </summary>
    internal class TimeSpanJsonSerializer : IJsonTypeSerializer, IJsonTypeDeserializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture));
        }

        public object ReadJson(IJsonDeserializationContext context, IJsonReader reader, Type type)
        {
            TimeSpan value = JsonConvert.ToTimeSpan((string)reader.Value);
            reader.Read();
            return value;
        }
    }
}
