/*
 * Tracks components by name as known and supported, where support is a fixed flag or a function of
 * the service locator; components can also be removed.
 */
using System;

namespace update.Lib.Contracts.Services
{
    public interface ISupportedComponentsService : IInitAndDisposableService
    {
        bool IsKnown(string componentName);
        bool IsSupported(string componentName);

        void AddComponent(string componentName, bool isSupported);
        void AddComponent(string componentName, Func<IServiceLocator, bool> isSupported);
        void RemoveComponent(string componentName);
    }
}
