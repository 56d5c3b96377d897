/*
 * Bit flags for telephone field kinds; for example, Telephone | Mobile is 9.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum TelephoneFieldFlags
    {
        None = 0,
        Telephone = 1,
        Fax = 2,
        Modem = 4,
        Mobile = 8,
        Email = 16,
    }
}
