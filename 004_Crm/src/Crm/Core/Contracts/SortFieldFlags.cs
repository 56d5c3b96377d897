/*
 * Bit flags for a sort field: case-sensitive, binary or alphanumeric ordering.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum SortFieldFlags
    {
        None = 0,

        CaseSensitive = 0x00000002,
        Binary = 0x00000010,
        AlphaNumeric = 0x00000020,
    }
}
