namespace update.Crm.Core.Contracts;
/// <summary>
/// Implemits a meant to be written element of a record within a cursor.
/// </summary>
public class WriteCursorField
{
	/// <summary>
    /// Contains the CRM Field id of the record that needs to be written
    /// </summary>
    public int FieldId { get; set; }

    /// <summary>
    /// Contains the full value of the record that needs to be written
    /// </summary>
    public string Value { get; set; }
}
