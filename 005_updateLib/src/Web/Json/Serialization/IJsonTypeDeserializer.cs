using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Reads the values of one type (see <see cref="JsonSerialization.Deserializers"/>) and moves past them.
    /// </summary>
    public interface IJsonTypeDeserializer
    {
        object ReadJson(IJsonDeserializationContext context, IJsonReader reader, Type type);
    }
}
