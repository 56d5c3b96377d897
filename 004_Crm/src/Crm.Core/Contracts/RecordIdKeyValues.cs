namespace update.Crm.Core.Contracts;
/// <summary>
/// Pairs a key id with the field values that form that key.
/// </summary>
public class RecordIdKeyValues
{
	/// <summary>
	/// The record key.
	/// </summary>
	public int KeyId;
	/// <summary>
	/// The fields controlling the key.
	/// </summary>
	public FieldAndValue[] Values;
}
