/*
 * Writes any value as a JSON string holding its ToString() text.
 */
namespace update.Lib.Web.Json.Serialization
{
    public class StringJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(value.ToString());
        }
    }
}
