/*
 * Contract for a named component with a service scope, its own service container, a
 * ComponentState, and events for state change, initialization and load.
 */
namespace update.Lib.Contracts
{
    using System;
    using update.Lib.Contracts.Services;

    public interface IComponent : IInitLoadAndDisposableService
    {
        string Name { get; }

        ServiceScope ServiceScope { get; }

        IServiceContainer Services { get; }

        ComponentState State { get; }

        event EventHandler StateChanged;

        event EventHandler Initialized;

        event EventHandler Loaded;
    }
}
