namespace update.Crm.Core.Contracts;
/// <summary>
/// Wraps a complete array of field and value pairs.
/// </summary>
public class RecordFields
{
	/// <summary>
	/// The complete data set.
	/// </summary>
	public FieldAndValue[] InputFields;
}
