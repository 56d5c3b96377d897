namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// InfoAreaSettings per multidimensional cursor phase to be used in the initialization process
    /// </summary>
    public class ReadCursorMDInfoAreaResult
    {
        /// <summary>
        /// The phase specific settings
        /// </summary>
        public IReadCursorMDInfoAreaSettings InfoAreaSettings;
        /// <summary>
        /// The RecordId of the matching record in the info area
        /// </summary>
        public long RecordId;
        /// <summary>
        /// The list of the field values
        /// </summary>
        public string[] Values;
    }
}
