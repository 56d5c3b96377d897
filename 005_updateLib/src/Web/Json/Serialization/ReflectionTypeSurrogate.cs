/*
 * A reflection-based surrogate that maps a type's public properties into an ordinal,
 * case-sensitive dictionary. Indexers and properties marked with VolatileAttribute are left out.
 * Instances are created with Activator, and property values are read and written through
 * PropertyInfo.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using update.Lib.Contracts;

namespace update.Lib.Web.Json.Serialization
{
    public class ReflectionTypeSurrogate : TypeSurrogateBase
    {
        public ReflectionTypeSurrogate(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            SurrogateType = type;
            SurrogateProperties = new Dictionary<string, IPropertySurrogate>(StringComparer.Ordinal);
            // Abstract types and interfaces get an empty property map, since no instance of
            // exactly that type can exist.
            if (!SurrogateType.IsAbstract && !SurrogateType.IsInterface)
            {
                var properties = SurrogateType.GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var indexParameters = propertyInfo.GetIndexParameters();
                    if (indexParameters.Length > 0)
                        continue;

                    var attrs = propertyInfo.GetCustomAttributes(typeof(VolatileAttribute), false);
                    if (attrs.Length > 0)
                        continue;

                    // Add throws ArgumentException if GetProperties returns two properties with
                    // the same name.
                    SurrogateProperties.Add(propertyInfo.Name, new PropertySurrogate(propertyInfo));
                }
            }
        }

        /// <summary>
        /// Needs a public parameterless constructor or a value type; otherwise Activator throws.
        /// </summary>
        public override object CreateInstance()
        {
            return Activator.CreateInstance(SurrogateType);
        }

        class PropertySurrogate : PropertySurrogateBase
        {
            public PropertySurrogate(PropertyInfo propertyInfo) : base(propertyInfo) { }

            public override void SetValue(ref object instance, object value)
            {
                PropertyInfo.SetValue(instance, value, null);
            }

            public override object GetValue(object instance)
            {
                return PropertyInfo.GetValue(instance, null);
            }
        }
    }
}
