namespace update.Crm.Core.Contracts;
/// <summary>
/// An field (key/value pair) containing Mail Merge data:
/// Either Record Data, Table Data or Custom Data.
/// </summary>
/// <remarks>
/// If IsHTML is true, the field contains a description of
/// interlaced records to render an interlaced table in the template.
/// For implementation details see class MailMergeHTMLTables.
/// </remarks>
public class MailMergeField
{
	/// <summary>
	/// Identifier of the current field.
	/// </summary>
	public string Label;
	/// <summary>
	/// Value of the current field.
	/// </summary>
	public string Value;
	/// <summary>
	/// If IsHTML is true, the field contains a description of
	/// interlaced records to render an interlaced table in the template.
	/// For implementation details see class MailMergeHTMLTables.
	/// </summary>
	public bool IsHTML;
}
