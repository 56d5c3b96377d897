using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// What a type deserializer is handed: the deserializer for the values within.
    /// </summary>
    public interface IJsonDeserializationContext
    {
        object Deserialize(IJsonReader reader, Type type);
    }
}
