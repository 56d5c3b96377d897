using System;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes ISO 8601 with the offset (the round-trip form "o").
    /// </summary>
    internal class DateTimeOffsetJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
