/*
 * Bit flags selecting users, groups or resources; AllMask, -1, sets every bit.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    [Flags]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
    public enum GetSalesRepsMask
    {
        Users = 0x01,
        Groups = 0x02,
        Resources = 0x04,
        AllMask = -1,
    }
}
