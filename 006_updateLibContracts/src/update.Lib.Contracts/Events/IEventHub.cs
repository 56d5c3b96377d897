/*
 * Routes events by string name: senders call RaiseEvent, observers attach and detach typed
 * handlers with StartObserving and StopObserving, and IsObserved asks about a name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Events
{
    public interface IEventHub
    {
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate",
            Justification = "IEventHub is part of a custom event pattern used in Belnevo CRM.")]
        void RaiseEvent<T>(string eventName, object sender, T args) where T : EventArgs;

        bool IsObserved(string eventName);

        /// <summary>
        /// Annotated as possibly null, so check the result before calling Raise on it.
        /// </summary>
        [CanBeNull]
        IEvent<T> TryGetEvent<T>(string eventName) where T : EventArgs;

        void StartObserving<T>(string eventName, EventHandler<T> handler) where T : EventArgs;

        void StopObserving<T>(string eventName, EventHandler<T> handler) where T : EventArgs;
    }
}
