/*
 * Bit flags for info area cursors, combined with bitwise OR. The values leave gaps: 0x01, 0x02 and
 * 0x10 are unused, and PrimarySort sits high at 0x02000000.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum InfoAreaCursorFlags
    {
        None = 0x00,
        ReadReverse = 0x04,
        PlusLinkTypeIndicator = 0x08,
        IgnoreRights = 0x20,
        CreateSummedRecord = 0x80,
        SubRecordMustExist = 0x100,
        CheckSubRecordExistenceOnly = 0x200,
        CheckNonExistenceSubRecord = 0x400,
        SubRecordIsOptional = 0x800,
        ReadDeletedRecords = 0x4000,
        PrimarySort = 0x02000000,
    }
}
