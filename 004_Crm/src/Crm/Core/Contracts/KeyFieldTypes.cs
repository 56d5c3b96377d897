/*
 * Bit flags for a key field: case sensitivity, ordering and direction, and extra alpha or phonetic
 * columns.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum KeyFieldTypesMask
    {
        None = 0,
        CaseSensitive = 0x001,
        Order = 0x002,
        OrderDescending = 0x004,
        HasAlphaColumn = 0x008,
        HasPhoneticColumn = 0x010,

    }
}
