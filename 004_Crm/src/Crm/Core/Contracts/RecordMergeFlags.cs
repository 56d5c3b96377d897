/*
 * Flags for record merges; only None, zero, is defined.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum RecordMergeFlags
    {
        None = 0x00,
    }
}
