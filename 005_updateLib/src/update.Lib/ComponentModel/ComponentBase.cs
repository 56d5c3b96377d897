namespace update.Lib.ComponentModel
{
    using System;
    using System.Globalization;
    using update.Lib.Contracts;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Base of the components of an application (the application, its sessions): initialized with the service
    /// container that they belong to, loaded, and unloaded and uninitialized when they are disposed. Derived classes
    /// put their work into the protected component hooks.
    /// </summary>
    public abstract class ComponentBase : IComponent
    {
        public string Name { get; protected set; }

        /// <summary>
        /// Gets or sets the scope of the services that the component adds to its container
        /// (<see cref="Contracts.Services.ServiceScope.None"/>: they belong to that container).
        /// </summary>
        public ServiceScope ServiceScope { get; protected set; }

        public IServiceContainer Services { get; private set; }

        public ComponentState State { get; private set; }

        /// <summary>
        /// Gets the change of state that is under way.
        /// </summary>
        protected ComponentStateChange StateChange { get; private set; }

        public event EventHandler StateChanged;

        public event EventHandler Initialized;

        public event EventHandler Loaded;

        public void Init(IServiceLocator services)
        {
            var container = services as IServiceContainer;
            if (container == null)
                throw new ArgumentException("A component is initialized with a service container.", nameof(services));
            if (State != ComponentState.Created)
                throw InvalidState(ComponentState.Initialized);

            Services = container;
            Change(ComponentStateChange.Initializing, InitComponent);
            SetState(ComponentState.Initialized, Initialized);
        }

        public void Load()
        {
            if (State != ComponentState.Initialized)
                throw InvalidState(ComponentState.Loaded);

            Change(ComponentStateChange.Loading, LoadComponent);
            SetState(ComponentState.Loaded, Loaded);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void InitComponent()
        {
        }

        protected virtual void LoadComponent()
        {
        }

        protected virtual void UnloadComponent(ComponentShutdownReason reason)
        {
        }

        protected virtual void UninitializeComponent(ComponentShutdownReason reason)
        {
        }

        /// <summary>
        /// Unloads (if loaded) and uninitializes (if initialized) the component, once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (State == ComponentState.Disposed || StateChange == ComponentStateChange.Disposing)
                return;

            ComponentState state = State;
            Change(ComponentStateChange.Disposing, () =>
            {
                if (isDisposing && state == ComponentState.Loaded)
                    UnloadComponent(ComponentShutdownReason.IsDisposing);
                if (isDisposing && state != ComponentState.Created)
                    UninitializeComponent(ComponentShutdownReason.IsDisposing);
            });
            SetState(ComponentState.Disposed, null);
        }

        private void Change(ComponentStateChange change, Action action)
        {
            StateChange = change;
            try
            {
                action();
            }
            finally
            {
                StateChange = ComponentStateChange.None;
            }
        }

        private void SetState(ComponentState state, EventHandler handler)
        {
            State = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
            handler?.Invoke(this, EventArgs.Empty);
        }

        private InvalidOperationException InvalidState(ComponentState to)
        {
            return new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The component {0} can not be {1} because its current state is '{2}'.", this, to.ToString().ToLowerInvariant(), State));
        }
    }
}
