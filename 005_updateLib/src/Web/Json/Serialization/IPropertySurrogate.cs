using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Stands for a property (or field) of a type in (de)serialization.
    /// </summary>
    public interface IPropertySurrogate
    {
        string Name { get; }

        Type Type { get; }

        bool HasSetter { get; }

        /// <summary>
        /// Sets the value; by reference, so that a boxed struct is set too.
        /// </summary>
        void SetValue(ref object instance, object value);

        object GetValue(object instance);
    }
}
