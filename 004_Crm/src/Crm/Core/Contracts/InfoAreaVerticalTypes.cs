/*
 * Bit flags marking the verticals an info area belongs to; for example, BB | FS gives 0x05.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [Flags]
    public enum InfoAreaVerticalTypes
    {
        None = 0,
        BB = 0x01,
        BC = 0x02,
        FS = 0x04,
        Base = 0x08,
    }
}
