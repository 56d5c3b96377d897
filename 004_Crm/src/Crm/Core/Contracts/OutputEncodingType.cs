/*
 * Output encoding choice; only Default, value zero, is defined.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public enum OutputEncodingType
    {
        Default = 0
    }

}
