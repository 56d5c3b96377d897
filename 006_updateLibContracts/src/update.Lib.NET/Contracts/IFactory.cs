namespace update.Lib.Contracts
{
    using System;
    using System.Reflection;
    using update.Lib.Contracts.Annotations;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Represents a factory that can create instances of types based on type key and optional arguments.
    /// </summary>
    /// <typeparam name="TKey">Type of the key that identifies a type that the factory is able to create.</typeparam>
    public interface IFactory<in TKey>
    {
        /// <summary>
        /// Create a new instance of an object of the specified <paramref name="id"/> and with the specified <paramref name="args">constructor arguments</paramref>.
        /// </summary>
        /// <param name="id">The id of the type.</param>
        /// <param name="args">Constructor arguments.</param>
        /// <returns>A new instance of an object of the specified <paramref name="id"/> and with the specified <paramref name="args">constructor arguments</paramref>.</returns>
        [NotNull] object CreateInstance(TKey id, params object[] args);

        /// <summary>
        /// Handlers receive FactoryInstanceCreatedEventArgs.
        /// </summary>
        event EventHandler<FactoryInstanceCreatedEventArgs> InstanceCreated;
    }

    public interface IFactoryRegistration
    {
        ServiceId Id { get; }

        ConstructorInfo Constructor { get; }

        ServiceScope Scope { get; }

        /// <summary>
        /// The creator delegate receives this registration as an argument, so a single delegate can
        /// serve many registrations.
        /// </summary>
        FactoryInstanceCreator Creator { get; }
    }

    /// <summary>
    /// Contravariant in TKey. Registrations are stored as ServiceFactoryRegistration rather than
    /// IFactoryRegistration.
    /// </summary>
    public interface IFactoryRegistry<in TKey>
    {
        System.Collections.Generic.IEnumerable<ServiceFactoryRegistration> Registrations { get; }

        /// <summary>
        /// Follows the Try pattern: the bool reports whether a registration exists for id.
        /// </summary>
        bool TryGetRegistration(TKey id, out ServiceFactoryRegistration registration);
        void Register(ServiceFactoryRegistration registration);
        void Unregister(TKey id);
    }
}
