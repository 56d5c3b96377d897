/*
 * Lifecycle state of a tracked process, passed to ITracking.ReleaseLock together with a result
 * text.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public enum TrackingProcessState
    {
        Empty = 0,

        Running = 1,

        Closed = 2,

        Aborted = 3,

        Error = 4,

        Exception = 5
    }
}
