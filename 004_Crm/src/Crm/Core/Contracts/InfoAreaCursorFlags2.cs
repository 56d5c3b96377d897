using System;
using System.Linq;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum InfoAreaCursorFlags2
    {
        /// <summary>
        /// IncludeConfiguredAssociations is written in decimal: 512 is 0x200, which sits between
        /// IncludeAssociations (0x100) and ExcludeAssociations (0x400).
        /// </summary>
        None                        = 0x00,
        ReadLinkDistinct            = 0x01,
        ReadDistinct                = 0x02,
        /// <summary>
        /// Hint off and hint on are separate bits, so the enum does not stop both being set.
        /// </summary>
        ReadHintOff                 = 0x04,
        ReadHintOn                  = 0x08,
        SortCatalogValuesBinary     = 0x10,
        SortRepIdValuesAlpha        = 0x20,
        IncludeAssociations         = 0x100,		// For association info areas, the directed relation must be interpreted forward, i.e. from left to right.
        IncludeConfiguredAssociations = 512,
        ExcludeAssociations         = 0x400,     // For association info areas, the directed relation must be interpreted backwards, i.e. from right to left.
        ActiveProcesses             = 0x1000,
    }
}
