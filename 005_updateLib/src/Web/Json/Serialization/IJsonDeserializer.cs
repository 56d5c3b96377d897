using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Reads values of a given type from JSON.
    /// </summary>
    public interface IJsonDeserializer
    {
        object Deserialize(IJsonReader reader, Type type);
    }
}
