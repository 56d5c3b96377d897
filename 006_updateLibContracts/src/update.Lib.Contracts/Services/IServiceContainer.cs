/*
 * Disposable service locator with a parent link that stores Service entries by ServiceId, with
 * plain and bool-returning Try variants of add and set, detach and clone operations, and scopes;
 * EndScope takes an optional disposer callback that is null by default.
 */
using System;

namespace update.Lib.Contracts.Services
{
    public interface IServiceContainer : IDisposable, IServiceLocator
    {
        IServiceContainer Parent { get; }

        event EventHandler Disposing;

        bool Contains(ServiceId serviceId);

        void Add(Service service);

        bool TryAdd(Service service);

        void Set(Service service);

        bool TrySet(ServiceId serviceId, object instance);

        bool Remove(ServiceId serviceId);

        Service Detach(ServiceId serviceId);

        void CloneTo(IServiceContainer target);

        void BeginScope(ServiceScope scope);

        void EndScope(ServiceScope scope, Action<IDisposable> disposer = null);

        bool HasScope(ServiceScope scope);

        bool IsInScope(ServiceScope scope);
    }
}
