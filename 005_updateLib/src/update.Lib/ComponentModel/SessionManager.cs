namespace update.Lib.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using update.Lib.Contracts.Services;
    using update.Lib.Contracts.Sessions;

    /// <summary>
    /// Keeps the sessions of the application by their id: each a service container below the application's, in
    /// the session scope, that holds its <see cref="ISessionId"/>.
    /// </summary>
    public class SessionManager : ISessionManager
    {
        private readonly IServiceLocator _services;
        private readonly Dictionary<string, IServiceContainer> _sessions = new Dictionary<string, IServiceContainer>(StringComparer.Ordinal);

        public SessionManager(IServiceLocator services)
        {
            _services = services;
        }

        public event EventHandler<SessionCreatedEventArgs> SessionCreated;

        public int NumberOfSessions
        {
            get
            {
                lock (_sessions)
                {
                    return _sessions.Count;
                }
            }
        }

        /// <summary>
        /// Gets the session of the id; a session that does not exist yet is created.
        /// </summary>
        public IServiceContainer GetSession(string sessionId)
        {
            lock (_sessions)
            {
                IServiceContainer session;
                return _sessions.TryGetValue(sessionId, out session) ? session : CreateSession(sessionId);
            }
        }

        public IServiceContainer CreateSession(string sessionId)
        {
            if (sessionId == null)
                throw new ArgumentNullException(nameof(sessionId));

            var session = new ServiceContainer(_services as IServiceContainer);
            session.BeginScope(ServiceContainerFactory.SessionScope);
            session.Add(new Service { Id = typeof(ISessionId), Instance = new SessionId(sessionId) });
            lock (_sessions)
            {
                _sessions.Add(sessionId, session);
            }

            SessionCreated?.Invoke(this, new SessionCreatedEventArgs { SessionId = sessionId, Services = session });
            return session;
        }

        /// <summary>
        /// Removes the session and disposes its services.
        /// </summary>
        public void AbandonSession(string sessionId)
        {
            IServiceContainer session;
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(sessionId, out session))
                    return;

                _sessions.Remove(sessionId);
            }
            session.Dispose();
        }

        private sealed class SessionId : ISessionId
        {
            public SessionId(string id)
            {
                Id = id;
            }

            public string Id { get; }
        }
    }
}
