using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes values as JSON.
    /// </summary>
    public interface IJsonSerializer
    {
        /// <summary>
        /// Writes <paramref name="value"/>; <paramref name="declaredType"/> is the type that the reader expects (null: the value's own).
        /// </summary>
        void Serialize(IJsonWriter writer, object value, Type declaredType);
    }
}
