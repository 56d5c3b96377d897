/*
 * Writes the value as a JSON string of its ToString text, which for a Guid is the hyphenated form.
 */
namespace update.Lib.Web.Json.Serialization
{
    internal class GuidJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(value.ToString());
        }
    }
}
