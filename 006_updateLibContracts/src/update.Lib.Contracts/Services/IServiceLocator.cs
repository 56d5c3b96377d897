/*
 * Looks up services by id under a creation policy or creates them, and either may return null;
 * Compose takes an existing object.
 */
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IServiceLocator
    {
        [CanBeNull]
        object TryGet(ServiceId serviceId, ServiceCreationPolicy creationPolicy);

        [CanBeNull]
        object TryCreate(ServiceId serviceId);

        void Compose(object instance);
    }
}
