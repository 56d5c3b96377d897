using System.Collections.Generic;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Stands for a type in (de)serialization: creates its instances and gives its properties.
    /// </summary>
    public interface ITypeSurrogate
    {
        object CreateInstance();

        /// <summary>
        /// Returns the value for a filled instance (e.g. an array for the list that was filled).
        /// </summary>
        object FinalizeInstance(object instance);

        IEnumerable<IPropertySurrogate> Properties { get; }

        /// <summary>
        /// Returns the property of that name, or null.
        /// </summary>
        IPropertySurrogate FindProperty(object name);
    }
}
