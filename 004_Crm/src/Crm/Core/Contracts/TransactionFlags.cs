/*
 * Transaction options; SoftMode is the only flag besides None.
 */
using System;

namespace update.Crm.Core.Contracts
{
    [Flags]
    public enum TransactionFlags
    {
        None = 0x00,
        SoftMode = 0x01
    }
}
