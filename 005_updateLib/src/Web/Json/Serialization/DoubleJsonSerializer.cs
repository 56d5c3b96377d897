using System;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    internal class DoubleJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            // Invariant culture makes a string such as "1.5" convert the same on every locale.
            writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
    }
}
