namespace update.Lib.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using update.Lib.Contracts.Hosting;
    using update.Lib.Contracts.Services;
    using update.Lib.Extensions;
    using update.Lib.Settings;

    /// <summary>
    /// Base of the hosting environments: <see cref="Init"/> starts the application's services (the application
    /// container with the service factory, update.Lib's exports and the settings file's settings; the application,
    /// session and operation contexts) and its plug-ins (those added to <see cref="PlugIns"/> until
    /// <see cref="PreLoadPlugIns"/>); <see cref="Dispose"/> stops them.
    /// </summary>
    public abstract class HostingEnvironmentBase : IHostingEnvironment, IInitable
    {
        private readonly PlugInsCollection _plugIns = new PlugInsCollection();

        protected HostingEnvironmentBase()
        {
            Name = GetType().Name;
        }

        public string Name { get; set; }

        public bool IsInitialized { get; private set; }

        public IServiceContainer Services { get; private set; }

        public ICollection<IPlugIn> PlugIns => _plugIns;

        public event EventHandler PreLoadPlugIns;

        public event EventHandler Disposing;

        public event EventHandler Disposed;

        /// <summary>
        /// Starts the environment, below <paramref name="services"/> if it is a container.
        /// </summary>
        public virtual void Init(IServiceLocator services)
        {
            var container = new ServiceContainer(services as IServiceContainer);
            container.BeginScope(ServiceContainerFactory.ApplicationScope);
            Services = container;

            var factory = new ServiceFactory();
            factory.Register(typeof(ServiceFactory).Assembly);
            container.Add(new Service { Id = typeof(IServiceFactory), Instance = factory });
            XmlSettings settings = XmlFileSettingsManager.TryGetSettings();
            if (settings != null)
                container.Add(new Service { Id = typeof(IXmlSettingsProvider), Instance = settings });

            Application.Init(container);
            Session.Init(container);
            Operation.Init(container);

            PreLoadPlugIns?.Invoke(this, EventArgs.Empty);
            _plugIns.Init(container);
            _plugIns.Load();
            IsInitialized = true;
        }

        /// <summary>
        /// Disposes the plug-ins, the contexts and the application's services.
        /// </summary>
        public void Dispose()
        {
            if (Services == null)
                return;

            Disposing?.Invoke(this, EventArgs.Empty);
            _plugIns.Dispose();
            Operation.Dispose();
            Session.Dispose();
            Application.Dispose();
            Services.Dispose();
            Services = null;
            IsInitialized = false;
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }
}
