/*
 * Base for applications that must exist once per TApplication type. The constructor stores the new
 * instance in a static slot; every instance of the same closed generic type shares that slot. When
 * the slot is empty, Current instead resolves the application from the initialized Application
 * container. The sealed Init, Load, Unload and Uninitialize overrides forward to virtual hooks.
 * InitComponent first registers the application plus localizer and error-message service entries.
 * Uninitializing or disposing clears the slot, so a new instance can be constructed afterwards.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using update.Lib.Setup;
using update.Lib.Contracts;
using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;

namespace update.Lib.ComponentModel
{
    public abstract class ApplicationBase<TApplication> : ComponentBase, IApplication
        where TApplication : class, IApplication
    {
        private static TApplication _current;

        protected ApplicationBase()
            : this(null)
        {
        }

        protected ApplicationBase(string name)
        {
            // A null name falls back to the runtime type name, so a subclass named MyApp is named
            // "MyApp".
            Name = name ?? GetType().Name;

            // The assert only fires in debug builds, so the check below enforces the singleton
            // rule in every build.
            Debug.Assert(_current == null);
            if (_current != null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The {0} is a singleton. Additional instances must not be created!", this));
            }
            // The cast goes through object because the compiler cannot convert this to
            // TApplication directly; it throws InvalidCastException if the subclass is not itself
            // a TApplication.
            _current = (TApplication)(object)this;
        }

        #region IInitable Members

        protected sealed override void InitComponent()
        {
            // These registrations happen before InitApplication runs, so an override of that hook
            // can already resolve the application and the two service entries.
            Services.TryAdd(typeof(TApplication), this);
            Services.TryAdd(new Service { Id = typeof(ILocalizer), Scope = ServiceScope });
            Services.TryAdd(new Service { Id = typeof(IErrorMessagesService), Scope = ServiceScope });
            
            InitApplication();
        }

        protected virtual void InitApplication()
        {
        }

        #endregion

        #region ILoadable Members

        protected sealed override void LoadComponent()
        {
            LoadApplication();
        }

        protected virtual void LoadApplication()
        {
        }

        protected virtual void UnloadApplication(ComponentShutdownReason reason)
        {
        }

        protected sealed override void UnloadComponent(ComponentShutdownReason reason)
        {
            UnloadApplication(reason);
        }

        #endregion

        #region IUninitable Members

        protected virtual void UninitializeApplication(ComponentShutdownReason reason)
        {
        }

		protected sealed override void UninitializeComponent(ComponentShutdownReason reason)
        {
			// A cleared slot means uninitialization already ran or the instance was disposed, so
			// the hook is not run again.
			if (_current == null)
			{
				return;
			}

            try
            {
                UninitializeApplication(reason);
            }
            finally
            {
                // The slot is cleared even if the hook throws; in that case the exception
                // propagates and the service removal below is skipped.
                _current = null;
            }

            // On an application restart the TApplication registration stays in Services; every
            // other reason removes it.
            if (reason != ComponentShutdownReason.ApplicationRestart)
            {
                Services.Remove(typeof(TApplication));
            }
        }

        #endregion

        protected override void Dispose(bool isDisposing)
        {
            // This guard stops re-entry when disposal is already in progress and calls back into
            // this method.
            if (StateChange == ComponentStateChange.Disposing)
            {
                return;
            }

            base.Dispose(isDisposing);
            _current = null;
        }

        #region Static members

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static bool HasCurrent
        {
            get { return _current != null; }
        }

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static TApplication Current
        {
            get
            {
                if (_current == null)
                {
                    // Double-checked locking on the type object ensures only one thread resolves
                    // the instance, while later reads skip the lock.
                    lock (typeof(TApplication))
                    {
                        if (_current == null)
                        {
                            if (!Application.IsInitialized)
                            {
                                throw new InvalidOperationException("Failed to create application! No hosting environment has been initialized.");
                            }
                            // This lazy path needs an initialized Application; otherwise the throw
                            // above fires.
                            _current = Application.Current.Get<TApplication>();
                        }
                    }
                }

                return _current;
            }
        }

        /// <summary>
        /// The first check skips locking when nothing is current; the Dispose override also clears
        /// the slot, and the assignment below clears it again.
        /// </summary>
        internal static void DisposeCurrent()
        {
            if (_current == null)
            {
                return;
            }

            lock (typeof(TApplication))
            {
                _current.Dispose();
                _current = null;
            }
        }

        #endregion

        #region ISessionFactory Members

        /// <summary>
        /// By default no session is produced; derived applications override this to supply one.
        /// </summary>
        public virtual ISession CreateSession(IServiceContainer serviceContainer, string userType)
        {
            return null;
        }

        public virtual void CreateConfigurationSession(ISession session, string userType)
        {
        }

        #endregion
    }
}
