/*
 * Bit flags describing a key: record-id roles, duplicate handling, not-null and suppressed index
 * directions. Obsolete sits apart at 0x08000.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum KeyTypesMask
    {
        None = 0x00000,
        RecordId = 0x00001,
        ReplacementRecordId = 0x00002,
        AllowsDuplicates = 0x00004,
        AllowsDuplicatesDoNotAddId = 0x00008,
        NotNull = 0x00010,
        Key = 0x00020,
        NoAscendingIndex = 0x00040,
        NoDescendingIndex = 0x00080,
        Obsolete = 0x08000,
    }
}
