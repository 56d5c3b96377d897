/*
 * Stores and retrieves service containers in the remoting CallContext under a caller-chosen name,
 * so code running in the same call context sees one shared container; anything missing or not a
 * container reads back as null.
 */
using System.Runtime.Remoting.Messaging;
using update.Lib.Contracts.Services;

namespace update.Lib.ComponentModel
{
    internal class CallContextServiceContextProvider : IServiceContextProvider
    {
        public IServiceContainer GetServices(string contextName)
        {
            var services = CallContext.GetData(contextName) as IServiceContainer;
            return services;
        }

        public void SetServices(string contextName, IServiceContainer container)
        {
            CallContext.SetData(contextName, container);
        }
    }
}
