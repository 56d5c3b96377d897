using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    // For values, see RE/Contracts/I_rechte.h
    [Flags]
    public enum RightsFlags
    {
        /// <summary>
        /// The bits are tested individually. A combination such as ViewRight | UpdateRight = 0x0005
        /// is valid.
        /// </summary>
        None                    = 0x0000,
        ViewRight               = 0x0001, // Reading is allowed
        NewRight                = 0x0002, // Creating new records is allowed
        UpdateRight             = 0x0004, // Updating existing records is allowed
        DeleteRight             = 0x0008, // Deleting single records is allowed
        NewCatalogRight         = 0x0010, // New catalog entries are allowed
        ReadOnlyDueToRoles      = 0x0020, // Record can only be read due to role restrictions
        /// <summary>
        /// 0x000E = NewRight 0x2 | UpdateRight 0x4 | DeleteRight 0x8. NewCatalogRight (0x10) is not
        /// included. A nonzero AND with this value means at least one of the three; equality means
        /// all three.
        /// </summary>
        ChangeRight             = 0x000E, // Update, delete and new catalogs rights
        /// <summary>
        /// The conditional bits start at 0x010000, apart from the basic rights in the low byte.
        /// </summary>
        HasConditionalViewRights    = 0x010000, // There are rights defined that might depend on actual record data
        HasConditionalUpdateRights  = 0x020000, // There are rights defined that might depend on actual record data
        HasConditionalDeleteRights  = 0x040000, // There are rights defined that might depend on actual record data
        HasConditionalNewRights     = 0x080000, // There are rights defined that might depend on actual record data
        HideInFilterAndQuery    = 0x100000, // Only for telephone rights: Hide from Query and Filters

    }
}
