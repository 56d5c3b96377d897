using System;
using System.Diagnostics;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Services;
using update.Lib.Contracts.Sessions;
using update.Lib.Extensions;

namespace update.Lib.ComponentModel
{
    public static class Session
    {
        private const string ContextItemName = "u8.session";

        private static ISessionManager _manager;
        private static IServiceContextProvider _provider;
        private static bool _isDisposed;

        public static bool IsInitialized => _provider != null && _manager != null;
        public static bool IsDisposed => _isDisposed;

        /// <summary>
        /// Throws when Session is disposed or not initialized. Returns null when no session scope
        /// is active on the call context.
        /// </summary>
        [CanBeNull]
        public static IServiceContainer Current
        {
            get
            {
                if (_isDisposed) throw new ObjectDisposedException(typeof(Session).FullName);
                if (!IsInitialized)
                    throw new InvalidOperationException(
                        "Property 'Current' must not be accessed before the session service has been initialized by a call to Session.Init(...).");

                return _provider.GetServices(ContextItemName);
            }
        }

        public static bool TryGetCurrent(out IServiceContainer current)
        {
            // The field is copied to a local so that a concurrent Dispose cannot null it between
            // the check and the use. Unlike Current, this never throws.
            var provider = _provider;
            if (provider == null)
            {
                current = null;
                return false;
            }

            current = provider.GetServices(ContextItemName);
            return current != null;
        }

        /// <summary>
        /// Clearing _isDisposed lets Session be used again after Dispose. Either service falls back
        /// to a default when the locator does not provide it.
        /// </summary>
        public static void Init(IServiceLocator services)
        {
            // ReSharper disable ConstantConditionalAccessQualifier
            _provider = services.TryGet<IServiceContextProvider>() ?? new CallContextServiceContextProvider();
            _manager = services.TryGet<ISessionManager>() ?? new SessionManager(services);
            // ReSharper restore ConstantConditionalAccessQualifier

            _isDisposed = false;
        }

        public static void Dispose()
        {
            if (_isDisposed) return;

            // The fields are cleared before the current session is disposed, so code running
            // during that disposal already sees Session as disposed.
            var provider = _provider;

            _provider = null;
            _manager = null;
            _isDisposed = true;
            Debug.Assert(!IsInitialized);

            // ReSharper disable once ConstantConditionalAccessQualifier
            var session = provider?.GetServices(ContextItemName);
            // ReSharper disable once ConstantConditionalAccessQualifier
            session?.Dispose();
        }

        /// <summary>
        ///     Creates a session scope based on an existing session in the session manager.
        /// </summary>
        /// <param name="sessionId">Id of the session which will be used for the session scope</param>
        /// <returns></returns>
        public static IDisposable CreateScope(string sessionId)
        {
            return CreateScope(sessionId, ServiceOwnership.Global);
        }

        /// <summary>
        ///     Creates a session scope based on an existing session in the session manager.
        /// </summary>
        /// <param name="sessionId">Id of the session which will be used for the session scope</param>
        /// <param name="ownership"></param>
        /// <returns></returns>
        public static IDisposable CreateScope(string sessionId, ServiceOwnership ownership)
        {
            if (_isDisposed) throw new ObjectDisposedException(typeof(Session).FullName);
            Debug.Assert(IsInitialized);
            if (!IsInitialized)
                throw new InvalidOperationException(
                    "CreateScope must not be called before the session service has been initialized by a call to Session.Init(...).");

            var services = _manager.GetSession(sessionId);
            return new ContextScope(_provider, ContextItemName, services) {ServiceOwnership = ownership};
        }

        /// <summary>
        ///     Creates a session scope based on a new session in the session manager
        /// </summary>
        /// <remarks>
        ///     Generates a new session because sessions are thrown away before the session scope is disposed.
        ///     All components are invalid in this case! This method therefore should be not used
        ///     unless you really know what you are doing!
        /// </remarks>
        /// <returns></returns>
        public static IDisposable CreateScope()
        {
            var sessionId = Guid.NewGuid().ToString();

            var scope = CreateScope(sessionId, ServiceOwnership.None);
            return new DelegateDisposable(() =>
            {
                // The scope is disposed before its session is abandoned in the manager.
                scope.Dispose();
                _manager.AbandonSession(sessionId);
            });
        }

        public static IDisposable EnsureScope(string sessionId)
        {
            if (_isDisposed) throw new ObjectDisposedException(typeof(Session).FullName);
            Debug.Assert(IsInitialized);
            if (!IsInitialized)
                throw new InvalidOperationException(
                    "EnsureScope must not be called before the session service has been initialized by a call to Session.Init(...).");

            // If the requested session is already active, a no-op disposable is returned so that
            // disposing it leaves the outer scope in place. Ids must match exactly, because the
            // comparison is ordinal.
            var currentScope = _provider.GetServices(ContextItemName);
            if (currentScope != null)
            {
                var activeSessionId = currentScope.TryGet<ISessionId>();
                if (activeSessionId != null && String.CompareOrdinal(activeSessionId.Id, sessionId) == 0)
                {
                    return new DelegateDisposable(null);
                }
            }

            return CreateScope(sessionId);
        }

        /// <summary>
        /// The copy gets a new GUID id, so it never collides with the source session. The copy is
        /// abandoned when the returned disposable is disposed.
        /// </summary>
        public static IDisposable ClonedScope(IServiceContainer session)
        {
            var sessionId = Guid.NewGuid().ToString();
            var newSession = _manager.CreateSession(sessionId);
            session.CloneTo(newSession);

            // This overload uses Global ownership, while the parameterless CreateScope uses None.
            var scope = CreateScope(sessionId);
            return new DelegateDisposable(() =>
            {
                scope.Dispose();
                _manager.AbandonSession(sessionId);
            });
        }
    }
}
