/*
 * Gives each operation its own service container, parented to a given locator or else to the
 * current session, and publishes it in the call context under a fixed name. Init must run first
 * because Current and CreateScope both go through the stored provider. Dispose fetches the current
 * container before clearing the provider, since Current cannot be reached once the provider is
 * null.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Diagnostics;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;

namespace update.Lib.ComponentModel
{
    public static class Operation
    {
        private const string ContextItemName = "u8.operation";

        private static IServiceContextProvider _provider;

        public static bool IsInitialized => _provider != null;

        public static IServiceContainer Current => _provider.GetServices(ContextItemName);

        public static void Init(IServiceLocator services)
        {
            // Debug.Assert only fires in debug builds, so a repeated Init in release silently
            // replaces the provider.
            Debug.Assert(!IsInitialized);
            // ReSharper disable once ConstantConditionalAccessQualifier
            _provider = services.TryGet<IServiceContextProvider>() ?? new CallContextServiceContextProvider();
        }

        public static void Dispose()
        {
            IServiceContainer services = null;
            if (_provider != null)
            {
                services = Current;
            }
            _provider = null;
            // ReSharper disable once ConstantConditionalAccessQualifier
            services?.Dispose();
        }

        public static IDisposable CreateScope()
        {
            return CreateScope(null);
        }

        public static IDisposable CreateScope(IServiceLocator parent)
        {
            // Falling back to Session.Current means this throws if Session is uninitialized or
            // disposed.
            parent = parent ?? Session.Current;

            var services = ServiceContainerFactory.CreateOperationContainer(parent);
            return new ContextScope(_provider, ContextItemName, services)
            {
                ServiceOwnership = ServiceOwnership.None
            };
        }
    }
}
