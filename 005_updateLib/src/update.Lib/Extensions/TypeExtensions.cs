/*
 * Reflection helpers that compile getter and setter delegates for properties and fields, either
 * from expression trees or, for CreateByRefSetter on MemberInfo, from hand-emitted IL. Getters box
 * results to object; setters convert the object argument to the member type, so a wrong runtime
 * type fails when the delegate runs, not when it is built. Typed variants demand that T equal the
 * declaring type, untyped ones cast the object instance, and the by-ref variants take the instance
 * by reference so struct instances can be updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Linq.Expressions;


namespace update.Lib.Extensions
{
	public static class TypeExtensions
	{
		/// <summary>
		/// Parameter list of the emitted setter: a by-reference object holding the instance, then
		/// the boxed value.
		/// </summary>
		private static readonly Type[] _referenceSetterParamTypes = new[] { typeof(object).MakeByRefType(), typeof(object) };

		public static object GetDefaultValue(this Type type)
		{
			// Value types get a fresh zeroed instance, e.g. 0 for int; reference types get null.
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		public static IEnumerable<T> AllAttributes<T>(this MemberInfo type) where T : Attribute
		{
			// Inherited attributes are included because of the true flag.
			object[] attributes = type.GetCustomAttributes(typeof(T), true);

			foreach (object attribute in attributes)
				yield return attribute as T;
		}

		public static bool IsDictionary(this Type type)
		{
			// Accepts the non-generic IDictionary, the open-generic IDictionary<,> or a
			// constructed form of it, or any type implementing a constructed IDictionary<,>.
			if (typeof(IDictionary).IsAssignableFrom(type))
				return true;

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>))
				return true;

			return type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
		}

		public static Type GetMemberType(this MemberInfo mi)
		{
			var fi = mi as FieldInfo;
			if (fi != null) return fi.FieldType;

			var pi = mi as PropertyInfo;
			if (pi != null) return pi.PropertyType;

			var ei = mi as EventInfo;
			if (ei != null) return ei.EventHandlerType;

			// Methods, constructors and other members have no single type here, so null is
			// returned.
			return null;
		}

		public static Func<T, object> CreateGetter<T>(this PropertyInfo propertyInfo)
		{
			// T must be exactly the declaring type; a derived or base type is rejected, not
			// converted.
			if (typeof(T) != propertyInfo.DeclaringType)
			{
				throw new ArgumentException(
					"Failed to create property getter! 'DeclaringType' must match the generic type <T>.",
					nameof(propertyInfo));
			}
			ParameterExpression parameter = Expression.Parameter(propertyInfo.DeclaringType, "i");
			MemberExpression property = Expression.Property(parameter, propertyInfo);
			// TypeAs to object boxes value-type results so every property fits Func<T, object>.
			UnaryExpression box = Expression.TypeAs(property, typeof(object));
			return Expression.Lambda<Func<T, object>>(box, new[] { parameter }).Compile();
		}

		public static GetPropertyAction CreateGetter(this PropertyInfo propertyInfo)
		{
			ParameterExpression instance = Expression.Parameter(typeof(object), "i");
			// Convert casts the object argument to the declaring type, unboxing when it is a
			// struct.
			UnaryExpression instanceCast = Expression.Convert(instance, propertyInfo.DeclaringType);
			MemberExpression propertyAccess = Expression.Property(instanceCast, propertyInfo);
			UnaryExpression castPropertyValue = Expression.TypeAs(propertyAccess, typeof(object));
			return Expression.Lambda<GetPropertyAction>(castPropertyValue, new[] { instance }).Compile();
		}

		public static GetPropertyAction CreateGetter(this FieldInfo fieldInfo)
		{
			ParameterExpression instance = Expression.Parameter(typeof(object), "i");
			UnaryExpression instanceCast = Expression.Convert(instance, fieldInfo.DeclaringType);
			MemberExpression fieldAccess = Expression.Field(instanceCast, fieldInfo);
			UnaryExpression castFieldValue = Expression.TypeAs(fieldAccess, typeof(object));
			return Expression.Lambda<GetPropertyAction>(castFieldValue, new[] { instance }).Compile();
		}

		public static Action<T, object> CreateSetter<T>(this PropertyInfo propertyInfo)
		{
			if (typeof(T) != propertyInfo.DeclaringType)
			{
				throw new ArgumentException(
					"Failed to create property setter! 'DeclaringType' must match the generic type <T>.",
					nameof(propertyInfo));
			}
			ParameterExpression parameter = Expression.Parameter(propertyInfo.DeclaringType, "i");
			ParameterExpression argument = Expression.Parameter(typeof(object), "a");
			MethodCallExpression setterCall = Expression.Call(
				parameter,
				propertyInfo.GetSetMethod(),
				Expression.Convert(argument, propertyInfo.PropertyType));
			return Expression.Lambda<Action<T, object>>(setterCall, parameter, argument).Compile();
		}

		public static SetPropertyAction CreateSetter(this PropertyInfo propertyInfo)
		{
			// Struct declaring types are refused: the instance arrives boxed as object, and
			// converting it back yields a copy that would absorb the assignment.
			if (propertyInfo.DeclaringType.IsValueType)
				throw new NotSupportedException("'CreateSetter' is not supported for value types!");

			ParameterExpression instance = Expression.Parameter(typeof(object), "i");
			UnaryExpression instanceCast = Expression.Convert(instance, propertyInfo.DeclaringType);
			ParameterExpression argument = Expression.Parameter(typeof(object), "a");
			MethodCallExpression setterCall = Expression.Call(instanceCast, propertyInfo.GetSetMethod(),
				Expression.Convert(argument, propertyInfo.PropertyType));

			return Expression.Lambda<SetPropertyAction>(setterCall, instance, argument).Compile();
		}

		public static SetPropertyAction CreateSetter(this FieldInfo fieldInfo)
		{
			if (fieldInfo.DeclaringType.IsValueType)
				throw new NotSupportedException("'CreateSetter' is not supported for value types!");

			ParameterExpression instance = Expression.Parameter(typeof(object), "instance");
			ParameterExpression value = Expression.Parameter(typeof(object), "value");
			UnaryExpression instanceCast = Expression.Convert(instance, fieldInfo.DeclaringType);
			BinaryExpression assignment = Expression.Assign(Expression.Field(instanceCast, fieldInfo), Expression.Convert(value, fieldInfo.FieldType));

			return Expression.Lambda<SetPropertyAction>(assignment, instance, value).Compile();
		}

		public static ByRefSetPropertyAction<T> CreateByRefSetter<T>(this FieldInfo fieldInfo)
		{
			// The instance is a by-ref parameter of type T, so assignments land in the caller's
			// variable even when T is a struct.
			ParameterExpression instance = Expression.Parameter(typeof(T).MakeByRefType(), "instance");
			ParameterExpression value = Expression.Parameter(typeof(object), "value");

			BinaryExpression assignment = Expression.Assign(Expression.Field(instance, fieldInfo), Expression.Convert(value, fieldInfo.FieldType));

			return Expression.Lambda<ByRefSetPropertyAction<T>>(assignment, instance, value).Compile();
		}

		public static ByRefSetPropertyAction<T> CreateByRefSetter<T>(this PropertyInfo propertyInfo)
		{
			ParameterExpression instance = Expression.Parameter(typeof(T).MakeByRefType(), "instance");
			ParameterExpression value = Expression.Parameter(typeof(object), "value");

			MethodCallExpression setterCall = Expression.Call(instance, propertyInfo.GetSetMethod(), Expression.Convert(value, propertyInfo.PropertyType));

			return Expression.Lambda<ByRefSetPropertyAction<T>>(setterCall, instance, value).Compile();
		}

		public static ByRefSetPropertyAction CreateByRefSetter(this MemberInfo memberInfo)
		{
			Type memberType;
			PropertyInfo propertyInfo = memberInfo as PropertyInfo;
			FieldInfo fieldInfo = memberInfo as FieldInfo;

			if (propertyInfo != null)
				memberType = propertyInfo.PropertyType;
			else if (fieldInfo != null)
				memberType = fieldInfo.FieldType;
			else
				throw new NotSupportedException("Can only create set methods for properties and fields.");

			// Dynamic method with no name, a void return and the by-ref/object signature, attached
			// to the reflected type's module with visibility checks skipped so non-public members
			// can be set.
			DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, typeof(void), _referenceSetterParamTypes, memberInfo.ReflectedType.Module, true);
			ILGenerator generator = dynamicMethod.GetILGenerator();

			generator.Emit(OpCodes.Ldarg_0);
			// Dereferences argument 0 to put the instance object reference on the stack.
			generator.Emit(OpCodes.Ldind_Ref);

			// For a struct, Unbox yields a managed pointer into the boxed value; it is kept in
			// local 0 so the same box can be reloaded after the set.
			if (memberInfo.DeclaringType.IsValueType)
			{
				generator.DeclareLocal(memberInfo.DeclaringType.MakeByRefType());
				generator.Emit(OpCodes.Unbox, memberInfo.DeclaringType);
				generator.Emit(OpCodes.Stloc_0);
				generator.Emit(OpCodes.Ldloc_0);
			}

			generator.Emit(OpCodes.Ldarg_1);

			// Value-type members are unboxed from the object argument; reference-type values are
			// passed through as they are.
			if (memberType.IsValueType)
				generator.Emit(OpCodes.Unbox_Any, memberType);

			if (propertyInfo != null)
				generator.Emit(OpCodes.Callvirt, propertyInfo.GetSetMethod());
			else
				generator.Emit(OpCodes.Stfld, fieldInfo);

			// After the struct is changed inside its box, the value is copied out, boxed anew and
			// written back through argument 0, replacing the caller's object.
			if (memberInfo.DeclaringType.IsValueType)
			{
				generator.Emit(OpCodes.Ldarg_0);
				generator.Emit(OpCodes.Ldloc_0);
				generator.Emit(OpCodes.Ldobj, memberInfo.DeclaringType);
				generator.Emit(OpCodes.Box, memberInfo.DeclaringType);
				generator.Emit(OpCodes.Stind_Ref);
			}

			generator.Emit(OpCodes.Ret);

			// Called with (ref instance, value); for a struct, the variable passed in then refers
			// to the newly boxed copy.
			return (ByRefSetPropertyAction)dynamicMethod.CreateDelegate(typeof(ByRefSetPropertyAction));
		}
	}
}
