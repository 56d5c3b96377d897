/*
 * Holds the shared static registries for JSON serialization: a cache of type surrogates, per-type
 * deserializers and instance creator factories. Surrogates are built on first request, by
 * TypeSurrogateFactory when it is set, otherwise as a case-insensitive DynamicTypeSurrogate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using update.Lib.Collections;
using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Web.Json.Serialization
{
	public static class JsonSerialization
	{
		private static readonly IDictionary<Type, ITypeSurrogate> _typeSurrogates = new LockedDictionary<Type, ITypeSurrogate>();

		/// <summary>
		/// Read only when a surrogate is first built, so types already cached keep their surrogate
		/// until ClearTypeSurrogates is called.
		/// </summary>
		public static Func<Type, ITypeSurrogate> TypeSurrogateFactory { get; set; }

		private static readonly IDictionary<Type, IJsonTypeDeserializer> _deserializers = new LockedDictionary<Type, IJsonTypeDeserializer>
		{
			{ typeof(LanguageUid), new LanguageUidJsonDeserializer() },
			{ typeof(Contracts.Geolocation.Location), new LocationJsonDeserializer() },
			{ typeof(TimeSpan), new TimeSpanJsonSerializer() },
			{ typeof(ErrorUid), new ErrorUidSerializer() }
		};

		public static IDictionary<Type, IJsonTypeDeserializer> Deserializers
		{
			get { return _deserializers; }
		}

		/// <summary>
		/// Consulted by DynamicTypeSurrogate when it builds instance creators, first by exact type
		/// and then by generic definition.
		/// </summary>
		private static readonly Dictionary<Type, JsonInstanceCreatorFactory> _instanceCreatorFactories = new Dictionary<Type, JsonInstanceCreatorFactory>();

		public static IDictionary<Type, JsonInstanceCreatorFactory> InstanceCreatorFactories
		{
			get { return _instanceCreatorFactories; }
		}

		[NotNull]
		internal static ITypeSurrogate GetTypeSurrogate([NotNull] Type type)
		{
			ITypeSurrogate surrogate;
			if (!_typeSurrogates.TryGetValue(type, out surrogate))
			{
				surrogate = CreateSurrogate(type);
				_typeSurrogates[type] = surrogate;
			}
			return surrogate;
		}

		[NotNull]
		private static ITypeSurrogate CreateSurrogate([NotNull] Type type)
		{
			return TypeSurrogateFactory == null ? new DynamicTypeSurrogate(type, false) : TypeSurrogateFactory(type);
		}

		public static void ClearTypeSurrogates()
		{
			_typeSurrogates.Clear();
		}

		/// <summary>
		/// Tries the exact type, then its generic definition, so an entry for an open generic type
		/// serves every closed form of it.
		/// </summary>
		public static bool TryGetTypeDeserializer(Type type, out IJsonTypeDeserializer typeDeserializer)
		{
			if (_deserializers.TryGetValue(type, out typeDeserializer))
				return true;

			if (type.IsGenericType && _deserializers.TryGetValue(type.GetGenericTypeDefinition(), out typeDeserializer))
				return true;

			return false;
		}
	}
}
