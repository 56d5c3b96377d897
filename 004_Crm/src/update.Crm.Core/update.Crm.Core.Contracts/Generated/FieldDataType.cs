/*
 * Field data types whose values are character codes, so each value equals its letter's code, e.g.
 * Character = 'C' = 67. No member is 0, so default(FieldDataType) matches no name.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("update.FxCop.NamingRules", "NC1009:EnumNaming")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    public enum FieldDataType
    {
        Character = 'C',
        Catalog = 'K',
        Short = 'S',
        Long = 'L',
        Float = 'F',
        Date = 'D',
        Time = 'T',
        Encoded = 'Z',
        FixedCatalog = 'X',
        Boolean = 'B',
    }
}
