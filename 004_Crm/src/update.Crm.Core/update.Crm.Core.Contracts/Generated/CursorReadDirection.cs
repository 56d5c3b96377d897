namespace update.Crm.Core.Contracts
{    
    /// <summary>
    /// Specifies what record to read, as identified by the Search ID, relatively to the current record.
    /// </summary>
    public enum CursorReadDirection
    {
        /// <summary>
        /// Values are character codes, e.g. First = 'f' = 102. None is 0, the enum default.
        /// </summary>
        None     = '\0',  // automatically selects Equal or Greater

        First    = 'f',   // first record of the result set
        Last     = 'l',   // last record of the result set
        Next     = 'n',   // next record following the current read position
        Previous = 'p',   // previous record preceding the current read position

        Greater  = 'g',   // record with the next greater Search ID value
        /// <summary>
        /// 'l' already belongs to Last, and the codes must stay distinct.
        /// </summary>
        Less     = 'k',   // record with the next lower Search ID value

        Equal    = 'e',   // record with the same Search ID value as identified by the current read position
    }
}
