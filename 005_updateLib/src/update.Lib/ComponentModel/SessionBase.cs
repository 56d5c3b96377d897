/*
 * Base for application sessions that plug into the ComponentBase lifecycle through sealed
 * overrides that forward to virtual session hooks. On init it registers itself under TSession, so
 * Current can find it, plus ILocalizer and IErrorMessagesService entries sharing its ServiceScope.
 * On uninitialize it runs UninitializeSession at most once per initialization and then removes its
 * TSession entry unless the shutdown is fatal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using update.Lib.Contracts;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;

namespace update.Lib.ComponentModel
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class SessionBase<TApplication, TSession> : ComponentBase, IApplicationSession<TApplication>
        where TApplication : class, IApplication
        where TSession : class, IApplicationSession<TApplication>
    {
        /// <summary>
        /// Reset by InitSession; an override of InitSession that skips base leaves it set, so
        /// UninitializeSession would not run after a reinitialization.
        /// </summary>
        private bool _uninitializeCalled;

        private readonly TApplication _application;

        protected SessionBase(TApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            _application = application;
        }

        protected sealed override void InitComponent()
        {
            var serviceLocator = Services;

            serviceLocator.TryAdd(typeof(TSession), this);

            // These entries carry only an id and the component's scope, no instance.
            serviceLocator.TryAdd(new Service
                {
                    Id = typeof(ILocalizer),
                    Scope = ServiceScope
                });

            serviceLocator.TryAdd(new Service
            {
                Id = typeof(IErrorMessagesService),
                Scope = ServiceScope
            });

            // Runs after the registrations above, so InitSession overrides can already resolve
            // these services.
            InitSession();
        }

        protected virtual void InitSession()
        {
            _uninitializeCalled = false;
        }

        protected sealed override void LoadComponent()
        {
            LoadSession();
        }

        protected virtual void LoadSession()
        {
        }

        protected virtual void UnloadSession(ComponentShutdownReason reason)
        {
        }

        protected sealed override void UnloadComponent(ComponentShutdownReason reason)
        {
            UnloadSession(reason);
        }

        protected virtual void UninitializeSession(ComponentShutdownReason reason)
        {
        }

        protected sealed override void UninitializeComponent(ComponentShutdownReason reason)
        {
            // Guards against calling UninitializeSession twice when uninitialization repeats
            // without a new InitSession.
            if (!_uninitializeCalled)
            {
                _uninitializeCalled = true;
                UninitializeSession(reason);
            }

            // On a fatal error the container is left untouched.
            if (reason != ComponentShutdownReason.FatalError)
            {
                try
                {
                    // A ServiceContainer that is already disposed is skipped; other containers are
                    // tried, and any ObjectDisposedException they raise is swallowed.
                    if (!(Services is ServiceContainer) || !((ServiceContainer) Services).IsDisposed)
                    {
                        Services.Remove(typeof(TSession));
                    }
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Routing through the typed property applies its disposed check to this interface too.
        /// </summary>
        IApplication ISession.Application => Application;

        public TApplication Application
        {
            get
            {
                if (State == ComponentState.Disposed) throw new ObjectDisposedException(ToString());
                return _application;
            }
        }

        protected static TSession Current
        {
            get
            {
                // Session.Current itself throws if Session is not initialized or is disposed; a
                // null result means no session scope exists.
                var services = Session.Current;

                if (services == null)
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to get current session '{0}' of application '{1}'! No session scope has been created.", typeof(TSession).Name, typeof(TApplication).Name));

                var session = services.TryGet<TSession>();

                // The scope exists, but no TSession was registered in it, which points to
                // configuration rather than a missing scope.
                if (session == null)
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to get current session '{0}' of application '{1}'! Please check your configuration.", typeof(TSession).Name, typeof(TApplication).Name));

                return session;
            }
        }
    }
}
