/*
 * Registry of service creation recipes, keyed by the string form of a ServiceId and compared
 * case-insensitively. CreateInstance looks up a registration and may auto-register a concrete type
 * that is not yet known. It then builds the object through the registration's Creator, compiling
 * one from a constructor on first use and caching it on the registration. The result passes
 * through the per-registration InstanceCreated callback and then the factory-wide event. Each of
 * these may replace the instance before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Services;
using update.Lib.Logging;
using update.Lib.Extensions;

namespace update.Lib.ComponentModel
{
    [Export(typeof(IServiceFactory))]
    public sealed class ServiceFactory : IServiceFactory
    {
        /// <summary>
        /// Ignoring case lets ids whose string forms differ only in letter case share one
        /// registration.
        /// </summary>
        private readonly Dictionary<string, ServiceFactoryRegistration> _registrations = new Dictionary<string, ServiceFactoryRegistration>(StringComparer.OrdinalIgnoreCase);

        #region IServiceFactory Members

        /// <summary>
        /// When true, an unregistered concrete type gets a default registration on first request
        /// instead of causing an exception.
        /// </summary>
        public bool AutoRegisterUnknownTypes { get; set; }

        public event EventHandler<FactoryInstanceCreatedEventArgs> InstanceCreated;

        [NotNull]
        public object CreateInstance(ServiceId id, params object[] args)
        {
            string key = ToKey(id);
            ServiceFactoryRegistration registration;
            _registrations.TryGetValue(key, out registration);

            if (registration == null)
            {
                if (!AutoRegisterUnknownTypes)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to create service instance! Service '{0}' is not registered with this factory.", id));
                }
                // An id without a type cannot be auto-registered because there is nothing to
                // construct.
                if (id.Type == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Failed to create service instance! '{0}' is not registered and auto-registering is not possible because no type has been specified.", key));
                }
                if (id.Type.IsInterface)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Failed to create service instance! '{0}' is not registered and auto-registering the type is not possible because it is an interface type.", key));
                }

                // The lookup after Register uses the same ToKey result, so it finds the
                // registration that was just added.
                Register(new ServiceFactoryRegistration { Id = id});
                _registrations.TryGetValue(key, out registration);
                Assumes.NotNull(registration);
            }

            return CreateInstance(registration, args);
        }

        public IEnumerable<ServiceFactoryRegistration> Registrations
        {
            get { return _registrations.Values; }
        }

        public bool TryGetRegistration(ServiceId id, out ServiceFactoryRegistration registration)
        {
            return _registrations.TryGetValue(ToKey(id), out registration);
        }

        public void Register(ServiceFactoryRegistration registration)
        {
            _registrations[ToKey(registration.Id)] = registration;
        }

        public void Unregister(ServiceId id)
        {
            _registrations.Remove(ToKey(id));
            // The message is logged even when no registration existed under that id.
            Log.Current.Info(LogFacilities.Services, string.Format(CultureInfo.InvariantCulture, "Removed registration for service uri '{0}'.", id));
        }

        public bool IsRegistered(string alias)
        {
            // The alias is matched directly against the keys, so it must equal a ServiceId's
            // string form, ignoring case.
            return _registrations.ContainsKey(alias);
        }

        public bool IsRegistered(Type key)
        {
            // This call relies on an implicit conversion from Type to ServiceId for ToKey.
            return IsRegistered(ToKey(key));
        }

        #endregion

        #region Helpers

        private object CreateInstance(ServiceFactoryRegistration registration, object[] args)
        {
            if (registration.Creator == null)
            {
                // An explicit Constructor wins; otherwise one is chosen from the first call's
                // arguments. Because the creator is cached, that constructor serves every later
                // call.
                ConstructorInfo ctor = registration.Constructor ?? registration.GetConstructorForArgumentList(args);

                Reflection.InstanceCreator creator = Reflection.ReflectionTools.BuildInstanceCreator(ctor);
                // The adapter drops the factory and registration parameters and passes only the
                // arguments to the compiled constructor.
                registration.Creator = (s, e, a) => creator(a);
            }

            object instance = registration.Creator(this, registration, args);

            if (registration.InstanceCreated != null)
            {
                FactoryInstanceCreatedEventArgs e = new FactoryInstanceCreatedEventArgs
                {
                    Registration = registration,
                    Arguments = args,
                    Instance = instance
                };
                registration.InstanceCreated(this, e);
                // The callback may swap in a different object, and that object is what the
                // factory-wide event sees next.
                instance = e.Instance;
            }

            if (InstanceCreated != null)
            {
                FactoryInstanceCreatedEventArgs e = new FactoryInstanceCreatedEventArgs
                {
                    Registration = registration,
                    Arguments = args,
                    Instance = instance
                };
                InstanceCreated(this, e);
                // A global handler gets the final say over the returned instance.
                instance = e.Instance;
            }

            return instance;
        }

        private static string ToKey(ServiceId id)
        {
            return id.ToString();
        }

        #endregion
    }
}
