/*
 * Bit flags for a data model link, combined with |; no name here uses bits 0x10 to 0x40.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    [Flags]
    public enum DataModelLinkFlags
    {
        None = 0x0,
        CascadeUpdates = 0x1,
        CascadeDeletes = 0x2,
        SecondaryKey = 0x4,
        Mandatory = 0x8,
        Hidden = 0x80,
        DestinationAllowsDuplicates = 0x100,
    }
}
