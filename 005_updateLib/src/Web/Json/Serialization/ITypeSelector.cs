using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Selects the derived type that a JSON object's "__type" names, and the name for a type.
    /// </summary>
    public interface ITypeSelector
    {
        bool CanSelectType { get; }

        Type SelectType(string typeName);

        string SelectTypeName(Type type);
    }
}
