/*
 * Bit flags naming a merge conflict kind: delete, relink or ignore.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum RecordMergeConflictType
    {
        None = 0,
        Delete = 0x00100,
        Relink = 0x00200,
        Ignore = 0x00400
    }
}
