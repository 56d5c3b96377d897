/*
 * Keeps processes by string id: create one from a service id or an instance within a scope, look
 * it up, and end it.
 */
namespace update.Lib.Contracts.Services
{
    public interface IProcessService
    {
        object CreateProcess(string processId, ServiceId serviceId, ServiceScope scope);

        void CreateProcess(string processId, object instance, ServiceScope scope);

        object TryGetProcess(string processId);

        void EndProcess(string processId);
    }
}
