/*
 * Turns a stream of JSON tokens into .NET objects of a requested type. Deserialize is the
 * dispatcher: a registered type deserializer wins, and otherwise the current token picks
 * DeserializeArray, DeserializeObject or DeserializeValue. Each of these recurses back into
 * Deserialize for every element, property or dictionary value. Type surrogates from
 * JsonSerialization create instances, look up properties and finalize results. For polymorphic
 * targets an object is first buffered into a token list so its "__type" property can be read, then
 * replayed from its start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Serves both as the public deserializer and as the context handed to type deserializers, so a
    /// custom ReadJson can call Deserialize on this same instance for nested values.
    /// </summary>
    public class JsonDeserializer : IJsonDeserializer, IJsonDeserializationContext
    {
        /// <summary>
        /// Expects the reader on the first token of a value and leaves it on the token after that
        /// value, which the array and object loops rely on. A fresh reader with no token yet is
        /// advanced once. Any other token, such as a property name or an end token, raises
        /// JsonException.
        /// </summary>
        public object Deserialize(IJsonReader reader, Type type)
        {
            if (reader.Token == JsonToken.None)
                reader.Read();

            if (TryGetTypeDeserializer(type, out IJsonTypeDeserializer typeDeserializer))
            {
                return typeDeserializer.ReadJson(this, reader, type);
            }
            else if (reader.Token == JsonToken.ArrayStart)
            {
                return DeserializeArray(reader, type);
            }
            else if (reader.Token == JsonToken.ObjectStart)
            {
                return DeserializeObject(reader, type);
            }
            else if (reader.Token == JsonToken.Int ||
              reader.Token == JsonToken.Long ||
              reader.Token == JsonToken.Double ||
              reader.Token == JsonToken.String ||
              reader.Token == JsonToken.Boolean ||
              reader.Token == JsonToken.Null)
            {
                return DeserializeValue(reader, type);
            }

            throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected JSON token {0}.", reader.Token));
        }

        /// <summary>
        /// The order of checks matters: IJsonDeserializable types read themselves, then registered
        /// type deserializers run, then dictionaries, and only then the surrogate-based property
        /// mapping.
        /// </summary>
        private object DeserializeObject(IJsonReader reader, Type type)
        {
            if (reader.Token == JsonToken.Null)
                return null;

            if (typeof(IJsonDeserializable).IsAssignableFrom(type))
            {
                return DeserializeDeserializable(reader, type);
            }

            if (TryGetTypeDeserializer(type, out IJsonTypeDeserializer typeDeserializer))
            {
                return typeDeserializer.ReadJson(this, reader, type);
            }

            if (type.IsDictionary())
            {
                return DeserializeObjectToDictionary(reader, type);
            }

            // A plain object target gets no surrogate here, so the concrete type has to come from
            // the JSON itself.
            var isJsonObject = (typeof(object) == type);
            var surrogate = (isJsonObject ? null : GetTypeSurrogate(type));
            var typeSelector = (surrogate as ITypeSelector);

            // Buffering happens when there is no surrogate or the surrogate can select a subtype.
            // The object is copied into a token list, scanned for "__type", rewound, and swapped
            // in for the live reader, so the property loop below starts at the object's opening
            // brace. For an object target ResolveType always yields null, so every such object
            // becomes a JsonObject.
            if (surrogate == null || (typeSelector != null && typeSelector.CanSelectType))
            {
                var tokens = new List<KeyValuePair<JsonToken, object>>();
                var tokenWriter = new JsonTokenWriter(tokens);
                reader.WriteTo(tokenWriter);
                var tokenReader = new JsonTokenReader(tokens);
                tokenReader.Read();
                surrogate = ResolveType(tokenReader, type);
                tokenReader.Reset();
                tokenReader.Read();
                reader = tokenReader;

                if (surrogate == null && isJsonObject)
                {
                    return DeserializeDeserializable(reader, typeof(JsonObject));
                }
            }

            // Reached when neither GetTypeSurrogate nor the "__type" lookup produced a surrogate.
            if (surrogate == null)
            {
                throw new NotSupportedException(
                  string.Format(CultureInfo.InvariantCulture, "Failed to deserialize type '{0}'. The type may be an abstract class or an interface.", type.FullName));
            }

            reader.Consume(JsonToken.ObjectStart);
            var instance = surrogate.CreateInstance();
            // Null unless the instance implements IDynamicMetaObjectProvider. When it does, JSON
            // properties with no matching surrogate property are stored through its indexer as
            // untyped values instead of being skipped.
            dynamic dynamicInstance = (instance as IDynamicMetaObjectProvider);
            while (reader.Token == JsonToken.PropertyName)
            {
                var propertyName = reader.Value;
                var propertySurrogate = surrogate.FindProperty(propertyName);

                // Unknown properties on ordinary types are skipped, and the loop continues at the
                // next token.
                if (propertySurrogate == null && dynamicInstance == null)
                {
                    reader.Skip();
                    continue;
                }

                // Moves from the property name to its value; running out of input here means the
                // JSON was cut off.
                if (!reader.Read())
                {
                    throw new JsonException(
                      string.Format(CultureInfo.InvariantCulture, "Unexpected end of JSON. Expected property value for property {0}.", propertyName));
                }

                if (propertySurrogate != null)
                {
                    // The value is read even when there is no setter, because the reader must move
                    // past it. It is then discarded.
                    var value = Deserialize(reader, propertySurrogate.Type);
                    if (propertySurrogate.HasSetter)
                        propertySurrogate.SetValue(ref instance, value);
                }
                else
                {
                    var value = Deserialize(reader, typeof(object));
                    dynamicInstance[propertyName] = value;
                }
            }
            reader.Consume(JsonToken.ObjectEnd);
            return instance;
        }

        private static bool TryGetTypeDeserializer(Type type, out IJsonTypeDeserializer typeDeserializer)
        {
            return JsonSerialization.TryGetTypeDeserializer(type, out typeDeserializer);
        }

        /// <summary>
        /// Scans the buffered object's top-level properties for "__type" and returns a surrogate
        /// for the selected type. It returns null when the property is absent or the target is
        /// object. The reader is left partway through the object, and the caller rewinds it with
        /// Reset.
        /// </summary>
        private static ITypeSurrogate ResolveType(IJsonReader reader, Type type)
        {
            reader.Consume(JsonToken.ObjectStart);

            while (reader.Token == JsonToken.PropertyName)
            {
                var propertyName = reader.Value;
                if (string.Compare(propertyName as string, "__type", StringComparison.Ordinal) == 0)
                {
                    reader.Read();
                    type = ResolveType(type, reader.Value as string);
                    reader.Read();
                    return type == null ? null : GetTypeSurrogate(type);
                }
                reader.Skip();
            }
            return null;
        }

        /// <summary>
        /// Finds the key and value types in this order: from a type with exactly two generic
        /// arguments, then from an implemented IDictionary&lt;,&gt;, then from the base type's
        /// generic arguments. For example, a non-generic class implementing IDictionary&lt;string,
        /// int&gt; yields string and int.
        /// </summary>
        private object DeserializeObjectToDictionary(IJsonReader reader, Type type)
        {
            var genericArguments = type.GetGenericArguments();
            if (genericArguments.Length != 2)
            {
                var dictionaryType = type.GetInterfaces().Where(it => it.IsGenericType && it.GetGenericTypeDefinition() == typeof(IDictionary<,>)).FirstOrDefault();
                if (dictionaryType != null)
                {
                    genericArguments = dictionaryType.GetGenericArguments();
                }
                else if (type.BaseType != null)
                {
                    genericArguments = type.BaseType.GetGenericArguments();
                }
            }

            if (genericArguments == null || genericArguments.Length != 2)
            {
                throw new NotSupportedException(
                  string.Format(CultureInfo.InvariantCulture, "Deserialization of dictionary type '{0}' is not supported.", type.FullName));
            }

            // An interface target such as IDictionary<string, int> is built as Dictionary<string,
            // int>, because an interface cannot be instantiated.
            if (type.IsInterface)
            {
                type = typeof(Dictionary<,>).MakeGenericType(genericArguments);
            }

            // Only the value type drives recursion. Keys are the property names as the reader
            // returns them and are added through Add, so a repeated name throws when the instance
            // is a Dictionary<,>.
            var valueType = genericArguments[1];
            var typeSurrogate = GetTypeSurrogate(type);
            var dictionary = (IDictionary)typeSurrogate.CreateInstance();
            reader.Consume(JsonToken.ObjectStart);
            while (reader.Token == JsonToken.PropertyName)
            {
                var propertyName = reader.Value;
                if (!reader.Read())
                {
                    throw new JsonException(
                      string.Format(CultureInfo.InvariantCulture, "Unexpected end of JSON. Expected property value for property {0}.", propertyName));
                }
                var value = Deserialize(reader, valueType);
                dictionary.Add(propertyName, value);
            }
            reader.Consume(JsonToken.ObjectEnd);

            // The result is whatever FinalizeInstance returns, not necessarily the dictionary
            // built here.
            return typeSurrogate.FinalizeInstance(dictionary);
        }

        /// <summary>
        /// Creates an instance through the surrogate, lets it read itself starting at the current
        /// token, and returns what FinalizeInstance gives back.
        /// </summary>
        private static object DeserializeDeserializable(IJsonReader reader, Type type)
        {
            var typeSurrogate = GetTypeSurrogate(type);
            var instance = (IJsonDeserializable)typeSurrogate.CreateInstance();
            instance.ReadJson(reader);
            return typeSurrogate.FinalizeInstance(instance);
        }

        /// <summary>
        /// Fills an IList from a JSON array. If the surrogate creates a bare object, no collection
        /// type was requested, so a List&lt;object&gt; is used instead. The element type is the
        /// list's single generic argument, so a List&lt;int&gt; target reads each element as int,
        /// while non-generic lists are rejected.
        /// </summary>
        private object DeserializeArray(IJsonReader reader, Type type)
        {
            var typeSurrogate = GetTypeSurrogate(type);
            var instance = typeSurrogate.CreateInstance();
            if (instance.GetType() == typeof(object))
            {
                instance = new List<object>();
            }

            if (typeof(IJsonDeserializable).IsAssignableFrom(type))
            {
                return DeserializeDeserializable(reader, type);
            }

            var list = instance as IList;
            if (list == null)
            {
                throw new NotSupportedException(
                  string.Format(CultureInfo.InvariantCulture, "Deserialization of arrays is only supported for types implementing IList. '{0}' does not implement IList.", type.FullName));
            }

            reader.Consume(JsonToken.ArrayStart);
            var instanceType = instance.GetType();

            if (!instanceType.IsGenericType)
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Deserialization of non-generic IList type '{0}' is not supported.", type.FullName));
            }
            var genericArguments = instanceType.GetGenericArguments();

            if (genericArguments.Length > 1)
            {
                throw new NotSupportedException(
                  string.Format(CultureInfo.InvariantCulture, "Deserialization of IList type '{0}' is not supported.", type.FullName));
            }

            var elementType = genericArguments[0];

            // Each Deserialize call leaves the reader past one element, so the loop stops exactly
            // at the closing bracket. An empty array adds nothing.
            while (reader.Token != JsonToken.ArrayEnd)
            {
                list.Add(Deserialize(reader, elementType));
            }
            reader.Consume(JsonToken.ArrayEnd);
            return typeSurrogate.FinalizeInstance(instance);
        }

        [CanBeNull]
        private static Type ResolveType([NotNull] Type type, string typeName)
        {
            if (typeof(object) == type)
            {
                return null;
            }

            var typeSelector = (GetTypeSurrogate(type) as ITypeSelector);
            if (typeSelector != null)
            {
                type = (typeSelector.SelectType(typeName) ?? type);
            }
            return type;
        }

        /// <summary>
        /// Returns the scalar unchanged when it already fits the type, when it is null, or when the
        /// target is JsonObject. Otherwise it is converted. For example, if the reader holds 5 as a
        /// long and the target is int, ChangeType runs because a boxed long is not an int.
        /// </summary>
        private static object DeserializeValue(IJsonReader reader, Type type)
        {
            var value = reader.Value;
            if (value != null && (!type.IsInstanceOfType(value) && type != typeof(JsonObject)))
            {
                value = ChangeType(value, type);
            }
            // Stepping past the scalar gives the same after-value position as the array and object
            // paths.
            reader.Read();
            return value;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private static object ChangeType(object value, Type type)
        {
            if (type == typeof(DateTime))
            {
                var valueAsString = (value as string);
                if (valueAsString != null)
                {
                    return JsonConvert.ToDateTime(valueAsString);
                }
            }
            else if (type == typeof(TimeSpan))
            {
                var valueAsString = (value as string);
                if (valueAsString != null)
                {
                    return JsonConvert.ToTimeSpan(valueAsString);
                }
            }

            if (type.IsEnum)
            {
                return JsonConvert.ToEnum(type, value);
            }

            var converter = TypeDescriptor.GetConverter(type);

            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(value);
            }

            return Convert.ChangeType(value, type);
        }

        private static ITypeSurrogate GetTypeSurrogate(Type type)
        {
            return JsonSerialization.GetTypeSurrogate(type);
        }
    }
}
