namespace update.Crm.Core.Contracts;
/// <summary>
/// One variable value
/// </summary>
public class VariableValue
{
	/// <summary>
	/// The label of the variable that should be modified.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// DataType tells how Value is to be read, since Value is always stored as a string.
	/// </summary>
	public FieldDataType DataType { get; set; }

    /// <summary>
    /// The value for the Variable
    /// </summary>
    public string Value { get; set; }

    public bool Filter { get; set; }

    public int CatNo { get; set; }

    public int CatNumericValue { get; set; }

    public int InfoAreaIndex { get; set; }

    public int FieldId { get; set; }
}
