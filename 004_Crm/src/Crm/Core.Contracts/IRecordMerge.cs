/*
 * Record merge: read the conflicts, then execute the merge with a resolution for each.
 */
using System;
using System.Collections.Generic;

namespace update.Crm.Core.Contracts
{
    public interface IRecordMerge : IDisposable
    {
        ICollection<RecordMergeConflict> GetConflicts();
        void Execute(IEnumerable<RecordMergeConflictResolution> resolutions);
    }
}
