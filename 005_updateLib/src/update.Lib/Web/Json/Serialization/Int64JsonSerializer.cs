/*
 * Writes a boxed long through the writer's long overload.
 */
namespace update.Lib.Web.Json.Serialization
{
	internal class Int64JsonSerializer : IJsonTypeSerializer
	{
		public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
		{
			writer.Write((long)value);
		}
	}
}
