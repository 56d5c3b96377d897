/*
 * Disposable host that holds a service container and a collection of plug-ins, reports whether it
 * is initialized, and exposes events before plug-ins load and around disposal.
 */
using System;
using System.Collections.Generic;
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Hosting
{
    public interface IHostingEnvironment : IDisposable
    {
        string Name { get; }

        bool IsInitialized { get; }

        IServiceContainer Services { get; }

        ICollection<IPlugIn> PlugIns { get; }
        event EventHandler PreLoadPlugIns;
        event EventHandler Disposing;
        event EventHandler Disposed;
    }
}
