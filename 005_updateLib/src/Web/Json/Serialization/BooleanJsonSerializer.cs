/*
 * Writes a boxed bool as JSON true or false; any other value fails the cast.
 */
namespace update.Lib.Web.Json.Serialization
{
    internal class BooleanJsonSerializer : IJsonTypeSerializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write((bool)value);
        }
    }
}
