/*
 * Kind of version text requested, such as numeric, complete or patch history; values run from 0.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public enum VersionStringType
    {
        Numeric,
        LocalSubversion,
        Complete,
        Vertical,
        Database,
        PatchHistory,
    }
}
