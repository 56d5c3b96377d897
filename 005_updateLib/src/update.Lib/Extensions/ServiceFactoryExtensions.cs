/*
 * Registers service types with a factory and creates instances by service id. An assembly scan
 * registers each type carrying ExportAttribute, while the overloads register one type or creator
 * directly. Each type-based registration uses the constructor chosen by GetConstructor.
 * CreateInstance uses the type of T as the id and casts the result.
 */
namespace update.Lib.Extensions
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Reflection;

	using ComponentModel;
	using Contracts;
	using Contracts.Services;

	public static class ServiceFactoryExtensions
	{
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "False positive!")]
		public static void Register(this IServiceFactory factory, Assembly assembly, bool overwrite = true)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException(@"assembly");
			}

			Type[] types = assembly.GetTypes();
			foreach (Type type in types)
			{
				// The inherit flag is false, so only attributes declared on the type itself count.
				var attributes = (ExportAttribute[])type.GetCustomAttributes(typeof(ExportAttribute), false);
				if (attributes.Length == 0)
				{
					continue;
				}

				ConstructorInfo constructor = GetConstructor(type);
				// Types with no public constructor are skipped entirely.
				if (constructor == null)
				{
					continue;
				}

				// A type with several attributes gets one registration per attribute. The contract
				// defaults to the type, the id defaults to the contract, and a scope of None
				// becomes Root.
				foreach (ExportAttribute attribute in attributes)
				{
					Type contract = attribute.Contract ?? type;
					ServiceScope scope = attribute.Scope.ToServiceScope();
					if (scope == ServiceScope.None)
					{
						scope = ServiceScope.Root;
					}
					var id = attribute.Name ?? (ServiceId) contract;

					ServiceFactoryRegistration registration;
					// With overwrite false, an id that is already registered keeps its existing
					// registration.
					if (!overwrite && factory.TryGetRegistration(id, out registration))
					{
						continue;
					}

					factory.Register(new ServiceFactoryRegistration {Id = id, Constructor = constructor, Scope = scope});
				}
			}
		}

		public static T CreateInstance<T>(this IFactory<ServiceId> factory) where T : class
		{
			return (T)factory.CreateInstance((ServiceId)typeof(T));
		}

		public static T CreateInstance<T>(this IFactory<ServiceId> factory, params object[] args) where T : class
		{
			return (T)factory.CreateInstance((ServiceId)typeof(T), args);
		}

		public static void Register(this IFactoryRegistry<ServiceId> factory, Type implementation)
		{
			// These overloads leave Scope at its default value.
			factory.Register(new ServiceFactoryRegistration
			{
				Id = (ServiceId) implementation,
				Constructor = GetConstructor(implementation)
			});
		}

		public static void Register(this IFactoryRegistry<ServiceId> factory, ServiceId id, Type implementation)
		{
			factory.Register(new ServiceFactoryRegistration
			{
				Id = id,
				Constructor = GetConstructor(implementation)
			});
		}

		public static void Register(this IFactoryRegistry<ServiceId> factory, ServiceId id, Type implementation, ServiceScope scope)
		{
			factory.Register(new ServiceFactoryRegistration
			{
				Id = id,
				Constructor = GetConstructor(implementation),
				Scope = scope
			});
		}

		public static void Register(this IFactoryRegistry<ServiceId> factory, ServiceId id, FactoryInstanceCreator creator)
		{
			factory.Register(new ServiceFactoryRegistration { Id = id, Creator = creator });
		}

		static ConstructorInfo GetConstructor(Type implementation)
		{
			// Prefers the public parameterless constructor, else the first public one. It returns
			// null when there is none.
			return implementation.GetConstructor(Type.EmptyTypes) ?? implementation.GetConstructors().FirstOrDefault();
		}
	}
}
