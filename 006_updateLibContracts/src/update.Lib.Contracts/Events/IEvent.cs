/*
 * A named event fired by calling Raise with a sender and args; contravariant in T, so an
 * IEvent<EventArgs> can stand in for any derived args type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Contracts.Events
{
    public interface IEvent<in T> where T : EventArgs
    {
        string Name { get; }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate",
            Justification =
                "IEvent is part of a custom event pattern used in Belnevo CRM.")]
        void Raise(object sender, T args);
    }
}
