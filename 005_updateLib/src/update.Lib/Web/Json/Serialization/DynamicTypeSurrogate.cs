/*
 * Describes a CLR type for JSON reading and writing by reflection. The constructor gathers the
 * type's public instance properties and fields into name-keyed member accessors. It also walks
 * KnownType, ServiceKnownType and JsonType attributes to build a two-way map between type names
 * and subtypes. A caller creates an instance with CreateInstance, sets members through the
 * surrogates returned by FindProperty, and passes the result to FinalizeInstance. For an array
 * type the instance is built as a List<T> of the element type, and only FinalizeInstance turns it
 * into the array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.ServiceModel;

using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;
using update.Lib.Reflection;
// using update.Lib.Web.Json.Client; (not in the repository, and nothing of it is used here)

namespace update.Lib.Web.Json.Serialization
{
	using PropertySurrogates = Dictionary<string, IPropertySurrogate>;

    public class DynamicTypeSurrogate : ITypeSurrogate, ITypeSelector
	{
		private readonly Type _type;
		private readonly FinalizeObjectFunc _finalizer;
		private readonly IDictionary<string, IPropertySurrogate> _properties;
		private readonly bool _caseSensitive;
		private Func<object> _instantiator;

		public bool CaseSensitive
		{
			get { return _caseSensitive; }
		}

		public DynamicTypeSurrogate(Type type)
			: this(type, true)
		{ }

		/// <summary>
		/// Type names to subtypes and back, filled by CheckTypes; names compare ordinally, so they
		/// stay case sensitive even when member names do not.
		/// </summary>
		readonly IDictionary<string, Type> _derivedTypes = new Dictionary<string, Type>(StringComparer.Ordinal);
		readonly IDictionary<Type, string> _derivedTypeNames = new Dictionary<Type, string>();

		public DynamicTypeSurrogate(Type type, bool caseSensitive)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			_type = type;
			_caseSensitive = caseSensitive;
			// This comparer decides how FindProperty matches names; with the ignore-case comparer,
			// a property and a field whose names differ only in case make Add throw
			// ArgumentException.
			_properties = new PropertySurrogates(_caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);

			// Abstract types and interfaces get no members, but their subtype map is still built
			// below.
			if (!_type.IsAbstract && !_type.IsInterface)
			{
				PropertyInfo[] properties = _type.GetProperties();
				foreach (PropertyInfo property in properties)
				{
					ParameterInfo[] indexParameters = property.GetIndexParameters();
					if (indexParameters.Length > 0) // cannot process properties with index
						continue;
					object[] attributes = property.GetCustomAttributes(typeof(VolatileAttribute), false);
					if (attributes.Length > 0) // should not process volatile attributes
						continue;
					_properties.Add(property.Name, new PropertySurrogate(property));
				}
				FieldInfo[] fields = _type.GetFields();
				// Constants and static fields are left out, so only instance fields become
				// members.
				foreach (FieldInfo field in fields.Where(f => !f.IsLiteral && !f.IsStatic))
				{
					_properties.Add(field.Name, new FieldSurrogate(field));
				}
			}
			_finalizer = CreateFinalizer(_type);

			this.CheckTypes(_type, new HashSet<Type>());
		}

		/// <summary>
		/// Recursively adds every subtype named on type, and the subtypes named on those, to both
		/// maps. A type already in foundTypes is on the current path, so the walk returns instead
		/// of looping; it is removed on the way out, so a type reached by two routes is walked each
		/// time. Example: A names B and B names C, so both maps get C first, then B.
		/// </summary>
		private void CheckTypes(Type type, ISet<Type> foundTypes)
		{
			if (!foundTypes.Add(type))
				return;

			foreach (var derivedType in GetDerivedTypes(type))
			{
				CheckTypes(derivedType.Value, foundTypes);
				// Entries are written after the recursive call, so a name seen again later
				// replaces the earlier mapping.
				this._derivedTypeNames[derivedType.Value] = derivedType.Key;
				this._derivedTypes[derivedType.Key] = derivedType.Value;
			}

			foundTypes.Remove(type);
		}

		/// <summary>
		/// Yields pairs from the three attribute kinds in this order. KnownType and
		/// ServiceKnownType use the simple type name, and JsonType uses AliasName when set.
		/// Attributes on base types are not read.
		/// </summary>
		static IEnumerable<KeyValuePair<string, Type>> GetDerivedTypes(Type type)
		{
			var knownTypeAttributes = (KnownTypeAttribute[])type.GetCustomAttributes(typeof(KnownTypeAttribute), inherit: false);
			foreach (var attribute in knownTypeAttributes)
			{
				yield return new KeyValuePair<string, Type>(attribute.Type.Name, attribute.Type);
			}

			var serviceKnownTypeAttributes = (ServiceKnownTypeAttribute[])type.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), inherit: false);
			foreach (var attribute in serviceKnownTypeAttributes)
			{
				yield return new KeyValuePair<string, Type>(attribute.Type.Name, attribute.Type);
			}

			var jsonTypeAttributes = (Contracts.Web.Json.JsonTypeAttribute[])type.GetCustomAttributes(typeof(Contracts.Web.Json.JsonTypeAttribute), inherit: false);
			foreach (var attribute in jsonTypeAttributes)
			{
				yield return new KeyValuePair<string, Type>(attribute.AliasName ?? attribute.Type.Name, attribute.Type);
			}
		}

		/// <summary>
		/// If the built creator is null the call throws, and because the field stays null, the next
		/// call tries to build it again.
		/// </summary>
		public object CreateInstance()
		{
			if (_instantiator == null)
			{
				_instantiator = CreateInstantiator(_type);
			}
			if (_instantiator == null)
				throw new InvalidOperationException("Cannot create instances of abstract types or interfaces.");
			return _instantiator();
		}

		/// <summary>
		/// Returns the instance unchanged except for array types, where the List&lt;T&gt; from
		/// CreateInstance goes through the emitted ToArray call.
		/// </summary>
		public object FinalizeInstance(object instance)
		{
			return _finalizer != null ? _finalizer(instance) : instance;
		}

		public IEnumerable<IPropertySurrogate> Properties
		{
			get { return _properties.Values; }
		}

		/// <summary>
		/// Non-string and unknown names both return null; matching follows the case rule chosen in
		/// the constructor.
		/// </summary>
		public IPropertySurrogate FindProperty(object name)
		{
			if (!(name is string memberName))
				return null;
			_properties.TryGetValue(memberName, out IPropertySurrogate surrogate);
			return surrogate;
		}

		public bool CanSelectType
		{
			get { return _derivedTypes.Count > 0; }
		}

		/// <summary>
		/// An unknown name falls back to the surrogate's own type; SelectTypeName likewise falls
		/// back to that type's simple name.
		/// </summary>
		public Type SelectType(string typeName)
		{
			return _derivedTypes.TryGetValue(typeName, out Type type) ? type : _type;
		}

		public string SelectTypeName(Type type)
		{
			return _derivedTypeNames.TryGetValue(type, out string typeName) ? typeName : _type.Name;
		}

		/// <summary>
		/// An array type is first replaced by List&lt;T&gt; of its element type, so int[] becomes
		/// List&lt;int&gt;. Lookup then tries the exact type in InstanceCreatorFactories, then its
		/// generic definition, so one factory for List&lt;&gt; serves List&lt;int&gt;, and finally
		/// the reflection-built creator.
		/// </summary>
		private static Func<object> CreateInstantiator(Type type)
		{
			if (type.IsArray)
				type = typeof(List<>).MakeGenericType(type.GetElementType());
			if (JsonSerialization.InstanceCreatorFactories.TryGetValue(type, out JsonInstanceCreatorFactory factory))
				return factory(type);
			if (type.IsGenericType && JsonSerialization.InstanceCreatorFactories.TryGetValue(type.GetGenericTypeDefinition(), out factory))
				return factory(type);
			return ReflectionTools.BuildInstanceCreator(type);
		}

		private static readonly Type[] _noParameters = new Type[0];

		private delegate object FinalizeObjectFunc(object o);

		/// <summary>
		/// Only array types get a finalizer: a dynamic method, with visibility checks skipped, that
		/// loads the object argument and calls List&lt;T&gt;.ToArray on it.
		/// </summary>
		private static FinalizeObjectFunc CreateFinalizer(Type type)
		{
			if (!type.IsArray)
				return null;

			type = typeof(List<>).MakeGenericType(type.GetElementType());
			MethodInfo method = type.GetMethod("ToArray", _noParameters);
			DynamicMethod dynamicMethod = new DynamicMethod("DynamicToArray", type, new[] { typeof(object) }, type, true);
			ILGenerator il = dynamicMethod.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, method);
			il.Emit(OpCodes.Ret);
			return (FinalizeObjectFunc)dynamicMethod.CreateDelegate(typeof(FinalizeObjectFunc));
		}

		/// <summary>
		/// Accessor over a property; the setter and getter delegates are built only when public set
		/// or get methods exist.
		/// </summary>
		private class PropertySurrogate : MemberSurrogateBase, IPropertySurrogate
		{
			public PropertySurrogate(PropertyInfo propertyInfo)
				: base(propertyInfo)
			{
				if (propertyInfo == null)
					throw new ArgumentNullException("propertyInfo");
				PropertyInfo = propertyInfo;
				if (propertyInfo.GetSetMethod() != null)
					Setter = propertyInfo.CreateByRefSetter();
				if (propertyInfo.GetGetMethod() != null)
					Getter = propertyInfo.CreateGetter();
			}

			private PropertyInfo PropertyInfo { get; set; }

			public string Name { get { return PropertyInfo.Name; } }

			public Type Type { get { return PropertyInfo.PropertyType; } }

			/// <summary>
			/// True only when the property is writable and its set method is public, so a private
			/// setter makes this false.
			/// </summary>
			public bool HasSetter { get { return PropertyInfo.CanWrite && PropertyInfo.GetSetMethod(nonPublic: true).IsPublic; } }

			private ByRefSetPropertyAction Setter { get; set; }
			private GetPropertyAction Getter { get; set; }

			public void SetValue(ref object instance, object value)
			{
				if (Setter == null)
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to set value! Property '{0}' has no setter.", this));
				// A null for a value-type member is ignored and the current value stays, so an int
				// property keeps 0 on a fresh object.
				if (Type.IsValueType && value == null)
					return;
				Setter(ref instance, value);
			}

			public override object GetValue(object instance)
			{
				return Getter(instance);
			}

			public override string ToString()
			{
				return String.Format("{0}", PropertyInfo);
			}
		}

		private class FieldSurrogate : MemberSurrogateBase, IPropertySurrogate
		{
			public FieldSurrogate(FieldInfo fieldInfo)
				: base(fieldInfo)
			{
				if (fieldInfo == null)
					throw new ArgumentNullException("fieldInfo");
				FieldInfo = fieldInfo;
				// Readonly fields get no setter, so HasSetter is false for them and SetValue
				// throws.
				if (!fieldInfo.IsInitOnly)
					Setter = fieldInfo.CreateByRefSetter();
				Getter = fieldInfo.CreateGetter();
			}

			private FieldInfo FieldInfo { get; set; }

			public string Name { get { return FieldInfo.Name; } }

			public Type Type { get { return FieldInfo.FieldType; } }

			public bool HasSetter { get { return Setter != null; } }

			private ByRefSetPropertyAction Setter { get; set; }
			private GetPropertyAction Getter { get; set; }

			public void SetValue(ref object instance, object value)
			{
				if (Setter == null)
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to set value! Field '{0}' has no setter.", this));
				if (Type.IsValueType && value == null)
					return;
				Setter(ref instance, value);
			}

			public override object GetValue(object instance)
			{
				return Getter(instance);
			}

			public override string ToString()
			{
				return String.Format(CultureInfo.InvariantCulture, "{0}", FieldInfo);
			}
		}
	}
}
