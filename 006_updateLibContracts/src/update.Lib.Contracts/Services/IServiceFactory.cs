namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Creates service instances by their <see cref="ServiceId"/> from the registrations that it holds.
    /// </summary>
    public interface IServiceFactory : IFactory<ServiceId>, IFactoryRegistry<ServiceId>
    {
        /// <summary>
        /// Gets or sets a value indicating whether a class that is not registered is registered on its first creation.
        /// </summary>
        bool AutoRegisterUnknownTypes { get; set; }

        bool IsRegistered(string alias);

        bool IsRegistered(Type key);
    }
}
