/*
 * Declares a contract for keeping one service container per session, looked up, created and
 * abandoned by a session id string, with creation announced through an event.
 */
using System;

using update.Lib.Contracts;
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Sessions
{
    /// <summary>
    /// Summary description for ISessionManager.
    /// </summary>
    public interface ISessionManager
    {
        IServiceContainer GetSession(string sessionId);

        IServiceContainer CreateSession(string sessionId);

        void AbandonSession(string sessionId);

        event EventHandler<SessionCreatedEventArgs> SessionCreated;

        int NumberOfSessions { get; }
    }
}
