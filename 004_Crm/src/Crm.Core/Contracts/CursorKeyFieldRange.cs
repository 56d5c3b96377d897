namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// This class describes the range of a key field that is to be considered in conjunction with a
    /// filter property of the InfoAreaCursorInfo class. Only ADDITIONAL fields and their min/max-values
    /// for a record containing MasterFields (InfoAreaCursorInfo) and ALSO the following information are
    /// considered.
    /// 
    /// Remember that there might be ADDITIONAL field values in a record that are not relevant whether
    /// the record is being considered or not. Simply do not specify their FieldIds in the key field
    /// range list. Empty string MaxValue or MinValue parameters mean that the value actually might become
    /// empty. If the FieldId is not being specified in the list, the field will not be part of the
    /// filter. On the other hand MaxValue = null or MinValue = null mean, that the CRM server shall
    /// substitute the values with the current values for login-data, like login-date, login-time,
    /// sales rep-id (login) etcetera (no change).
    /// </summary>
    public class CursorKeyFieldRange
    {
        /// <summary>
        /// Field id of the key field that is being considered.
        /// </summary>
        public int FieldId { set; get; }

        /// <summary>
        /// Maximum value for the field that is being considered.
        /// </summary>
        public string MaxValue { set; get; }

        /// <summary>
        /// Minimum value for the field that is being considered.
        /// </summary>
        public string MinValue { set; get; }
    }
}
