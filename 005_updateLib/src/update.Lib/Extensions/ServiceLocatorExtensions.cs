namespace update.Lib.Extensions
{
    using System;
    using System.Globalization;
    using update.Lib.Contracts.Annotations;
    using update.Lib.Contracts.Services;

    public static class ServiceLocatorExtensions
    {
        /// <summary>
        /// Gets the service of type <typeparamref name="T"/>, creating it if it is declared or registered but not yet created.
        /// </summary>
        /// <returns>The service; or null if there is none.</returns>
        [CanBeNull]
        public static T TryGet<T>(this IServiceLocator services) where T : class
        {
            return (T)services.TryGet(typeof(T), ServiceCreationPolicy.Create);
        }

        /// <summary>
        /// Gets the service of type <typeparamref name="T"/> like <see cref="TryGet{T}"/>, but fails if there is none.
        /// </summary>
        [NotNull]
        public static T Get<T>(this IServiceLocator services) where T : class
        {
            T service = services.TryGet<T>();
            if (service == null)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The service '{0}' is not available.", typeof(T).FullName));

            return service;
        }

        /// <summary>
        /// Adds the instance as the service of <paramref name="type"/>, unless the container holds that service already.
        /// </summary>
        public static bool TryAdd(this IServiceContainer services, Type type, object instance)
        {
            return services.TryAdd(new Service { Id = type, Instance = instance });
        }
    }
}
