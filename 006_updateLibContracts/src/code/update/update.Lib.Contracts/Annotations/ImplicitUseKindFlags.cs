/*
 * Bit flags for kinds of implicit use; Default ORs all three into 0x7.
 */
using System;

namespace update.Lib.Contracts.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | Instantiated,
        Access = 0x1,
        Assign = 0x2,
        Instantiated = 0x4
    }
}
