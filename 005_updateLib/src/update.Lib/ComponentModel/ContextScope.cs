namespace update.Lib.ComponentModel
{
    using System;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Makes a service container the current one of a context (the session or the operation of this call) until
    /// it is disposed; then the container that was current before is current again.
    /// </summary>
    public sealed class ContextScope : IDisposable
    {
        private readonly IServiceContextProvider _provider;
        private readonly string _name;
        private readonly IServiceContainer _services;
        private readonly IServiceContainer _previous;
        private bool _isDisposed;

        public ContextScope(IServiceContextProvider provider, string name, IServiceContainer services)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            _provider = provider;
            _name = name;
            _services = services;
            _previous = provider.GetServices(name);
            provider.SetServices(name, services);
        }

        /// <summary>
        /// Gets or sets who owns the container: the scope disposes it at its end, unless it is owned
        /// <see cref="Contracts.Services.ServiceOwnership.Externally"/> or <see cref="Contracts.Services.ServiceOwnership.Global">globally</see>
        /// (as a session that its session manager keeps).
        /// </summary>
        public ServiceOwnership ServiceOwnership { get; set; }

        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
            _provider.SetServices(_name, _previous);
            if (ServiceOwnership != ServiceOwnership.Externally && ServiceOwnership != ServiceOwnership.Global)
            {
                _services?.Dispose();
            }
        }
    }
}
