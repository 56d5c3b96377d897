/*
 * Bit flags choosing how a record merge conflict is resolved. They start at 0x01000, so they never
 * overlap the RecordMergeConflictType bits 0x00100–0x00400.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum RecordMergeConflictResolutionType
    {
        None = 0,
        IgnoreRecord = 0x01000,
        Matchup = 0x02000,
        UseDestintionRecord = 0x04000,
        UseSourceRecord = 0x08000,
        UseTimestamp = 0x10000,
        UseFields = 0x20000,
        Relink = 0x40000,
        NotMatch = 0x80000
    }
}
