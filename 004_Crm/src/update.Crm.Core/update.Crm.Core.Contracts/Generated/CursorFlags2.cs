using System;


namespace update.Crm.Core.Contracts
{    
    /// <summary>
    /// No member uses the low byte 0x01–0xFF. The lowest defined bit is IncludeAssociations at
    /// 0x100.
    /// </summary>
    [Flags]
    public enum CursorFlags2
    {
        None = 0x00,

        // flags controlling the structure of the returned data (v15 and above)

        IncludeAssociations = 0x100,
        IncludeConfiguredAssociations = 0x200,
        ExcludeAssociations = 0x400,

        ActiveProcesses = 0x1000,

        NoMapping = 0x2000,

        NoCalculations = 0x4000,

        SoftTransaction = 0x8000,

        SkipChildInfoAreasAndFieldRights = 0x10000,
    }
}
