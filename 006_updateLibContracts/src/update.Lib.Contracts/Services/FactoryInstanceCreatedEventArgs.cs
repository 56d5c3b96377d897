/*
 * Carries a factory-created instance, its registration and creation arguments to handlers.
 */
namespace update.Lib.Contracts.Services
{
    using System;

    public class FactoryInstanceCreatedEventArgs : EventArgs
    {
        public IFactoryRegistration Registration { get; set; }

        public object[] Arguments { get; set; }

        public object Instance { get; set; }
    }
}
