using System;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes ISO 8601 (the round-trip form "o", read back by <see cref="JsonConvert.ToDateTime"/>).
    /// </summary>
    internal class DateTimeJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
