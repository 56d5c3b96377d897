/*
 * Delegate that builds a service object for a container and a requested type.
 */
using System;

namespace update.Lib.Contracts.Services
{
    public delegate object ServiceCreator(IServiceContainer container, Type serviceType);
}
