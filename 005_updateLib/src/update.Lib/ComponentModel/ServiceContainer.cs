namespace update.Lib.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Holds the services of one scope of the application (the application, a session, an operation) below its
    /// parent container. A service that it does not hold is looked up in its parents; one that none of them holds
    /// is created through the <see cref="IServiceFactory"/> of the containers, with its constructor's arguments taken
    /// from the container, and kept in the container of the scope that its registration names: the outermost
    /// container for <see cref="ServiceScope.Root"/>, the nearest container that has begun a named scope, the
    /// container asked for <see cref="ServiceScope.None"/>, and none for "$transient" (a new instance each time).
    /// </summary>
    public class ServiceContainer : IServiceContainer
    {
        private static readonly ServiceScope TransientScope = (ServiceScope)"$transient";

        private readonly List<Service> _services = new List<Service>();
        private readonly List<ServiceScope> _scopes = new List<ServiceScope>();

        public ServiceContainer()
            : this(null)
        {
        }

        public ServiceContainer(IServiceContainer parent)
        {
            Parent = parent;
        }

        public IServiceContainer Parent { get; }

        public bool IsDisposed { get; private set; }

        public event EventHandler Disposing;

        #region IServiceContainer Members

        public bool Contains(ServiceId serviceId)
        {
            lock (_services)
            {
                return Find(serviceId) != null;
            }
        }

        public void Add(Service service)
        {
            if (!TryAdd(service))
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The service '{0}' has been added already.", service.Id));
        }

        public bool TryAdd(Service service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            lock (_services)
            {
                ThrowIfDisposed();
                if (Find(service.Id) != null)
                    return false;

                _services.Add(service);
                return true;
            }
        }

        public void Set(Service service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            lock (_services)
            {
                ThrowIfDisposed();
                _services.Remove(Find(service.Id));
                _services.Add(service);
            }
        }

        public bool TrySet(ServiceId serviceId, object instance)
        {
            lock (_services)
            {
                Service service = Find(serviceId);
                if (service == null)
                    return false;

                service.Instance = instance;
                return true;
            }
        }

        public bool Remove(ServiceId serviceId)
        {
            Service service = Detach(serviceId);
            if (service == null)
                return false;

            Release(service, null);
            return true;
        }

        public Service Detach(ServiceId serviceId)
        {
            lock (_services)
            {
                Service service = Find(serviceId);
                _services.Remove(service);
                return service;
            }
        }

        public void CloneTo(IServiceContainer target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            Service[] services;
            lock (_services)
            {
                services = _services.ToArray();
            }

            foreach (Service service in services)
            {
                var clone = (Service)service.Clone();
                clone.Id = service.Id;
                if (service.Instance is ICloneToServiceContainer cloneable)
                {
                    clone.Instance = cloneable.CloneTo(target);
                }
                else if (service.Instance != null)
                {
                    // the instance is shared: the container that created it disposes it
                    clone.OwnedBy = ServiceOwnership.Externally;
                }
                target.TryAdd(clone);
            }
        }

        public void BeginScope(ServiceScope scope)
        {
            lock (_services)
            {
                if (!_scopes.Contains(scope))
                    _scopes.Add(scope);
            }
        }

        /// <summary>
        /// Ends the scope: the instances of the services of that scope that this container holds are released
        /// (disposed through <paramref name="disposer"/>, if it owns them); the services stay, to be created anew.
        /// </summary>
        public void EndScope(ServiceScope scope, Action<IDisposable> disposer = null)
        {
            Service[] services;
            lock (_services)
            {
                _scopes.Remove(scope);
                services = _services.Where(s => s.Scope == scope && s.Instance != null).ToArray();
            }

            foreach (Service service in services.Reverse())
            {
                Release(service, disposer);
                service.Instance = null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this container has begun the scope (the outermost container has
        /// <see cref="ServiceScope.Root"/>).
        /// </summary>
        public bool HasScope(ServiceScope scope)
        {
            lock (_services)
            {
                return (scope == ServiceScope.Root && Parent == null) || _scopes.Contains(scope);
            }
        }

        public bool IsInScope(ServiceScope scope)
        {
            return HasScope(scope) || (Parent != null && Parent.IsInScope(scope));
        }

        #endregion

        #region IServiceLocator Members

        /// <summary>
        /// Gets the service: <see cref="ServiceCreationPolicy.None"/> only an instance that exists,
        /// <see cref="ServiceCreationPolicy.Revive"/> also one that a container holds the service of but has not
        /// (or no longer) an instance of, <see cref="ServiceCreationPolicy.Create"/> also one that the factory has a
        /// registration of.
        /// </summary>
        public object TryGet(ServiceId serviceId, ServiceCreationPolicy creationPolicy)
        {
            lock (_services)
            {
                ThrowIfDisposed();
                Service service = Find(serviceId);
                if (service != null)
                {
                    return service.Instance != null || creationPolicy == ServiceCreationPolicy.None
                               ? service.Instance
                               : Create(service);
                }
            }

            object instance = Parent?.TryGet(serviceId, creationPolicy == ServiceCreationPolicy.None ? ServiceCreationPolicy.None : ServiceCreationPolicy.Revive);
            if (instance != null || creationPolicy != ServiceCreationPolicy.Create)
                return instance;

            return CreateRegistered(serviceId);
        }

        public object TryCreate(ServiceId serviceId)
        {
            ThrowIfDisposed();
            return Create(new Service { Id = serviceId, Scope = TransientScope });
        }

        /// <summary>
        /// Composes an instance that this container has created: one that is <see cref="IInitable"/> is
        /// initialized with the container's services.
        /// </summary>
        public void Compose(object instance)
        {
            (instance as IInitable)?.Init(this);
        }

        #endregion

        public void Dispose()
        {
            if (IsDisposed)
                return;

            Disposing?.Invoke(this, EventArgs.Empty);

            Service[] services;
            lock (_services)
            {
                IsDisposed = true;
                services = _services.ToArray();
                _services.Clear();
                _scopes.Clear();
            }

            foreach (Service service in services.Reverse())
            {
                Release(service, null);
            }
        }

        #region Helpers

        private Service Find(ServiceId serviceId)
        {
            return _services.Find(s => s.Id == serviceId);
        }

        private object CreateRegistered(ServiceId serviceId)
        {
            ServiceFactoryRegistration registration;
            if (!TryGetRegistration(serviceId, out registration))
                return null;

            ServiceScope scope = registration == null ? ServiceScope.Root : registration.Scope;
            if (scope == TransientScope)
                return Create(new Service { Id = serviceId, Scope = scope });

            IServiceContainer target = this;
            while (target != null && scope != ServiceScope.None && !target.HasScope(scope))
            {
                target = target.Parent;
            }
            if (target == null)
                return null;
            if (target != this)
                return target.TryGet(serviceId, ServiceCreationPolicy.Create);

            lock (_services)
            {
                ThrowIfDisposed();
                Service service = Find(serviceId);
                if (service == null)
                {
                    service = new Service { Id = serviceId, Scope = scope, Registration = registration };
                    _services.Add(service);
                }
                return service.Instance ?? Create(service);
            }
        }

        private object Create(Service service)
        {
            if (service.CreationPending)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to create service '{0}': it depends on itself.", service.Id));

            service.CreationPending = true;
            try
            {
                object instance;
                ServiceFactoryRegistration registration;
                if (service.Creator != null)
                {
                    instance = service.Creator(this, service.Id.Type);
                }
                else if (TryGetRegistration(service.Id, out registration))
                {
                    var constructor = registration?.Constructor;
                    object[] args = constructor == null
                                        ? new object[0]
                                        : constructor.GetParameters().Select(p => TryGet(p.ParameterType, ServiceCreationPolicy.Create)).ToArray();
                    instance = ((IServiceFactory)TryGet(typeof(IServiceFactory), ServiceCreationPolicy.None)).CreateInstance(service.Id, args);
                }
                else
                {
                    return null;
                }

                if (service.Scope != TransientScope)
                    service.Instance = instance;

                Compose(instance);
                return instance;
            }
            finally
            {
                service.CreationPending = false;
            }
        }

        /// <summary>
        /// Gets the factory's registration of the service; true with a null registration if the factory
        /// registers the class on its first creation.
        /// </summary>
        private bool TryGetRegistration(ServiceId serviceId, out ServiceFactoryRegistration registration)
        {
            registration = null;
            var factory = TryGet(typeof(IServiceFactory), ServiceCreationPolicy.None) as IServiceFactory;
            if (factory == null)
                return false;

            return factory.TryGetRegistration(serviceId, out registration)
                || (factory.AutoRegisterUnknownTypes && serviceId.Type != null && !serviceId.Type.IsAbstract);
        }

        private static void Release(Service service, Action<IDisposable> disposer)
        {
            if (service.OwnedBy == ServiceOwnership.ByContainer && service.Instance is IDisposable disposable)
            {
                (disposer ?? (d => d.Dispose()))(disposable);
            }
        }

        private void ThrowIfDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        #endregion
    }
}
