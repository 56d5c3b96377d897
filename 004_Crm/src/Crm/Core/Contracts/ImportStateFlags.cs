using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// A single import result can combine bits, e.g. Matchup | Updated = 0x0005. None is 0, and
    /// HasFlag(None) is always true, so test None by equality.
    /// </summary>
    [Flags ]
    public enum ImportStateFlags
    {
        None = 0,
        /// <summary>
        /// Records were matched up
        /// </summary>
        Matchup = 0x0001,
        /// <summary>
        /// New records were inserted
        /// </summary>
        New = 0x0002,
        /// <summary>
        /// Existing records were updated
        /// </summary>
        Updated = 0x0004,
        /// <summary>
        /// Existing records were deleted
        /// </summary>
        Deleted = 0x0008,
        /// <summary>
        /// Records could not be matched up
        /// </summary>
        False = 0x0010,
        /// <summary>
        /// Similar records, choice by user required 
        /// </summary>
        Similar = 0x0020,
        /// <summary>
        /// HIT-Matchup not possible
        /// </summary>
        NoMatchupPossible = 0x0040,
        /// <summary>
        /// the update control fields have prevented the update
        /// </summary>
        UpdateControl = 0x0080,
        /// <summary>
        /// Match-up by external key
        /// </summary>
        MatchupByExternalKey = 0x0100,
    }
}
