/*
 * Stores properties by name: Get, a typed TryGet that reports success, Set, and a Remove that
 * returns a bool.
 */
namespace update.Lib.Contracts.Services
{
    public interface INamedPropertyService : IInitAndDisposableService
    {
        object GetProperty(string propertyName);

        bool TryGetProperty<T>(string propertyName, out T property);

        void SetProperty(string propertyName, object property);

        bool RemoveProperty(string propertyName);
    }
}
