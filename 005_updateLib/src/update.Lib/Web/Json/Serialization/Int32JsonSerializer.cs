/*
 * Writes a boxed int through the writer's int overload.
 */
namespace update.Lib.Web.Json.Serialization
{
	internal class Int32JsonSerializer : IJsonTypeSerializer
	{
		public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
		{
			writer.Write((int)value);
		}
	}
}
