/*
 * Takes a property's name, type and writability from its PropertyInfo, but its value accessors do
 * nothing: SetValue ignores the value and GetValue returns null, so a derived surrogate must
 * override them for any value to pass. HasSetter follows CanWrite, not whether SetValue does
 * anything.
 */
using System;
using System.Reflection;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// A property surrogate that neither reads nor sets the property; derived surrogates do.
    /// </summary>
    public class PropertySurrogateBase : IPropertySurrogate
    {
        public PropertySurrogateBase(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
                throw new ArgumentNullException("propertyInfo");
            PropertyInfo = propertyInfo;
        }

        protected PropertyInfo PropertyInfo { get; private set; }

        public string Name { get { return PropertyInfo.Name; } }

        public Type Type { get { return PropertyInfo.PropertyType; } }

        public bool HasSetter { get { return PropertyInfo.CanWrite; } }

        public virtual void SetValue(ref object instance, object value)
        {
        }

        public virtual object GetValue(object instance)
        {
            return null;
        }
    }
}
