using System;


namespace update.Crm.Core.Contracts
{    
    /// <summary>
    /// No member is 0, so default(ExecuteFlag) has no name and prints as "0". Bits 0x01 and 0x04
    /// are unassigned.
    /// </summary>
    [Flags]
    public enum ExecuteFlag
    {
        // flags controlling the execution

        /// <summary>
        /// Execution context shall be extended by a transaction (if not already established).
        /// </summary>
        /// <remarks>
        /// From v16 onwards, all processes of a plan message are being executed within a transaction by default.
        /// </remarks>
        Transaction = 0x02,  // from v15, this flag is no longer supported since all the server processes are always executed within a transaction
        Rollback = 0x08,  // from v15 does not exist anymore since the entire plan message is rolled back as a whole

        // flags controlling the returned data

        ReturnRecords = 0x100,
        ReturnParameters = 0x200,
    }
}
