namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes the values of one type (see <see cref="JsonSerializer.Serializers"/>).
    /// </summary>
    public interface IJsonTypeSerializer
    {
        void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value);
    }
}
