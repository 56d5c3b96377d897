/*
 * Builds a name-keyed property map for a type from its public properties, wrapping each in a
 * PropertySurrogateBase.
 */
using System;
using System.Linq;
using System.Reflection;

namespace update.Lib.Web.Json.Serialization
{
    public class NopTypeSurrogate : TypeSurrogateBase
    {
        public NopTypeSurrogate(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            SurrogateType = type;
            var properties = SurrogateType.GetProperties();
            // Read-only properties are left out of the map.
            SurrogateProperties = properties
              .Where(p => p.CanWrite)
              .ToDictionary(p => p.Name, p => (IPropertySurrogate)new PropertySurrogateBase(p));
        }
    }
}
