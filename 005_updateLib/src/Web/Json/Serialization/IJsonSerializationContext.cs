using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// What a type serializer is handed: the serializer's options, the declared type of the value that it
    /// writes, and the serializer for the values within.
    /// </summary>
    public interface IJsonSerializationContext
    {
        bool CamelCasePropertiesNames { get; }

        Type DeclaredType { get; }

        void Serialize(object instance, Type declaredType);
    }
}
