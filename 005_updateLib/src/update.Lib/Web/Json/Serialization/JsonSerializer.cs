/*
 * Turns an object graph into JSON by choosing a type serializer from a shared registry by each
 * value's runtime type. The chosen serializer gets a context that carries the declared type.
 * Nested values go back through the context to Serialize with the same writer, so one serializer
 * and writer cover the whole graph.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;

using update.Lib.Contracts;
using update.Lib.Collections;

namespace update.Lib.Web.Json.Serialization
{
	using TypeSerializers = Dictionary<Type, IJsonTypeSerializer>;

    public class JsonSerializer : IJsonSerializer
	{
		private static volatile TypeSerializers _serializers;

		public static IDictionary<Type, IJsonTypeSerializer> Serializers
		{
			// Built once on first access with double-checked locking, and the volatile field keeps
			// readers from seeing a half-built dictionary. The returned dictionary is the live
			// registry, so entries added to it change later lookups.
			get
			{
                if (_serializers == null)
				{
					lock (typeof(JsonSerializer))
					{
						if (_serializers == null)
						{
							TypeSerializers serializers = new TypeSerializers();
							serializers.Add(typeof(object), new ObjectJsonSerializer());
							serializers.Add(typeof(byte[]), new Base64JsonSerializer());
							serializers.Add(typeof(string), new StringJsonSerializer());
							serializers.Add(typeof(Enum), new EnumJsonSerializer());
							serializers.Add(typeof(IDynamicMetaObjectProvider), new DynamicObjectJsonSerializer());
							serializers.Add(typeof(System.Collections.IDictionary), new DictionaryJsonSerializer());
							serializers.Add(typeof(System.Collections.IEnumerable), new EnumerableJsonSerializer());
							serializers.Add(typeof(IJsonSerializable), new JsonSerializableSerializer());
							serializers.Add(typeof(long), new Int64JsonSerializer());
							serializers.Add(typeof(int), new Int32JsonSerializer());
							serializers.Add(typeof(short), new Int16JsonSerializer());
							serializers.Add(typeof(DateTime), new DateTimeJsonSerializer());
							serializers.Add(typeof(DateTimeOffset), new DateTimeOffsetJsonSerializer());
							serializers.Add(typeof(Guid), new GuidJsonSerializer());
							serializers.Add(typeof(TimeSpan), new TimeSpanJsonSerializer());
							serializers.Add(typeof(ErrorUid), new ErrorUidSerializer());
							serializers.Add(typeof(float), new DoubleJsonSerializer());
							serializers.Add(typeof(double), new DoubleJsonSerializer());
							serializers.Add(typeof(bool), new BooleanJsonSerializer());
							_serializers = serializers;
						}
					}
				}
				return _serializers;
			}
		}

		public JsonSerializer()
		{
			// Defaults to camel case, and type serializers read the setting through the context.
			CamelCasePropertiesNames = true;
		}

		public bool CamelCasePropertiesNames { get; set; }

		public void Serialize(IJsonWriter writer, object value, Type declaredType)
		{
			// A null value writes JSON null whatever the declared type.
			if (value == null) // shortcut
				writer.WriteNull();
			else
			{
				Type valueType = value.GetType();
				declaredType = declaredType ?? valueType;
				// The serializer follows the runtime type, while declaredType, defaulting to the
				// runtime type, only travels in the context, e.g. to fix collection item types.
				IJsonTypeSerializer serializer = FindTypeSerializer(valueType);
				JsonSerializationContext context = new JsonSerializationContext(this, writer, declaredType);
				serializer.WriteJson(context, writer, value);
			}
		}

		/// <summary>
		/// An exact registry match wins, so string and byte[] are found before the IEnumerable
		/// rule. Otherwise the first matching rule applies, in order: enum, IJsonSerializable,
		/// dynamic object, IDictionary, IEnumerable. So a collection that also implements
		/// IJsonSerializable writes itself, and a Dictionary&lt;string, int&gt; is written as a
		/// dictionary, not an array.
		/// </summary>
		private static IJsonTypeSerializer FindTypeSerializer(Type type)
		{
            IDictionary<Type, IJsonTypeSerializer> serializers = Serializers;
			IJsonTypeSerializer serializer;
			if (serializers.TryGetValue(type, out serializer))
				return serializer;

			if (type.IsEnum)
				type = typeof(Enum);
			else if (typeof(IJsonSerializable).IsAssignableFrom(type))
				type = typeof(IJsonSerializable);
			else if (typeof(IDynamicMetaObjectProvider).IsAssignableFrom(type))
				type = typeof(IDynamicMetaObjectProvider);
			else if (typeof(System.Collections.IDictionary).IsAssignableFrom(type))
				type = typeof(System.Collections.IDictionary);
			else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
				type = typeof(System.Collections.IEnumerable);
			else if (type.IsClass)
			{
				// find base type serializer 
				serializer = FindBaseTypeSerializer(type);
				if (serializer != null)
					return serializer;

				// find surrogate interface serializer
				Type[] interfaces = type.GetInterfaces();
                foreach (var t in interfaces)
                {
                    if (serializers.TryGetValue(t, out serializer))
                        return serializer;
                }
				
				// use dynamic object serializer
				type = typeof(object);
			}

		    return serializers.TryGetValue(type, out serializer) ? serializer : serializers[typeof(object)];
		}

		private static IJsonTypeSerializer FindBaseTypeSerializer(Type type)
		{
			IDictionary<Type, IJsonTypeSerializer> serializers = Serializers;
			// Stops before object, which is left for the final fallback; as only classes reach
			// here, the chain always ends at object.
			for (Type baseType = type.BaseType; baseType != typeof(object); baseType = baseType.BaseType)
			{
				Debug.Assert(baseType != null);
				IJsonTypeSerializer serializer;
				if (serializers.TryGetValue(baseType, out serializer))
					return serializer;
			}
			return null;
		}

		/// <summary>
		/// Per-call context that holds the declared type of the current value and routes nested
		/// values back through the same serializer and writer.
		/// </summary>
		class JsonSerializationContext : IJsonSerializationContext
		{
			private readonly JsonSerializer _serializer;
			private readonly IJsonWriter _writer;
			private readonly Type _declaredType;

			public JsonSerializationContext(JsonSerializer serializer, IJsonWriter writer, Type declaredType)
			{
				_serializer = serializer;
				_writer = writer;
				_declaredType = declaredType;
			}

			public bool CamelCasePropertiesNames
			{
				get { return _serializer.CamelCasePropertiesNames; }
			}

			public void Serialize(object instance, Type declaredType)
			{
				_serializer.Serialize(_writer, instance, declaredType);
			}

			public Type DeclaredType
			{
				get { return _declaredType; }
			}
		}
	}
}
