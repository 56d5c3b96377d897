/*
 * Time format bit flags; AmPm, 0x0001, is the only non-zero flag.
 */
using System;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum TimeFormatFlagsType
    {
        None = 0,
        AmPm = 0x0001
    }
}
