/*
 * Writes an enum as its ToString text, e.g. "Red", or "Read, Write" for combined flags.
 */
namespace update.Lib.Web.Json.Serialization
{
	internal class EnumJsonSerializer : IJsonTypeSerializer
	{
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            writer.Write(value.ToString());
        }       
    }
}
