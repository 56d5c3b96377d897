/*
 * Manages system locks and process tracking. A pending or current SystemLock can be read, set from
 * NewSystemLock options or by record id, and released. The TrackingProcessTypes overloads get,
 * acquire and release a lock per process type, and that release records a TrackingProcessState and
 * result text.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public interface ITracking
    {
        bool IsLocked { get; }

        SystemLock GetPendingLock();

        SystemLock GetCurrentLock();

        TrackingInfo GetTrackingInfo();

        long SetLock( NewSystemLock options );

        long SetLock( NewSystemLock options, bool execute );

        void SetLock( long recordId );

        void ReleaseLock( long recordId );

        void ReleaseLock();

        Int32 Cleanup();


        long GetLock( TrackingProcessTypes processType );

        long AcquireLock( TrackingProcessTypes processType );

        void ReleaseLock( TrackingProcessTypes processType, long recordId, TrackingProcessState processState, String resultText );

    }
}
