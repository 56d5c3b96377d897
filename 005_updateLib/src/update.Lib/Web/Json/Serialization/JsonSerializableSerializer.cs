/*
 * Lets an IJsonSerializable value write itself; the context is not passed on.
 */
namespace update.Lib.Web.Json.Serialization
{
	internal class JsonSerializableSerializer : IJsonTypeSerializer
	{
		public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
		{
			IJsonSerializable serializable = (IJsonSerializable)value;
			serializable.WriteJson(writer);
		}
	}
}
