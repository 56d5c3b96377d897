using System;
using System.Globalization;

namespace update.Lib.Web.Json.Serialization
{
    public static class JsonSerializationHelper
    {
        /// <summary>
        /// Writes the members of an object (its start and end are the caller's): "__type" where the declared
        /// type selects derived types, then each property of the value's type surrogate.
        /// </summary>
        public static void SerializeTypeAndProperties(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            Type type = value.GetType();
            var typeSelector = JsonSerialization.GetTypeSurrogate(context.DeclaredType ?? type) as ITypeSelector;
            if (typeSelector != null && typeSelector.CanSelectType)
            {
                writer.WritePropertyName("__type");
                writer.Write(typeSelector.SelectTypeName(type));
            }

            foreach (IPropertySurrogate property in JsonSerialization.GetTypeSurrogate(type).Properties)
            {
                string name = property.Name;
                if (context.CamelCasePropertiesNames)
                    name = char.ToLower(name[0], CultureInfo.InvariantCulture) + name.Substring(1);
                writer.WritePropertyName(name);
                context.Serialize(property.GetValue(value), property.Type);
            }
        }
    }
}
