/*
 * Writes a value as a JSON object, with JsonSerializationHelper writing its type marker and
 * properties between the braces.
 */
namespace update.Lib.Web.Json.Serialization
{
    public class ObjectJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.WriteObjectStart();
            JsonSerializationHelper.SerializeTypeAndProperties(context, writer, value);
            writer.WriteObjectEnd();
        }
    }
}
