namespace update.Crm.Core.Contracts.DataModel;
/// <summary>
/// Contains information for editing field labels.
/// </summary>
public class FieldEditorModel
{
	/// <summary>
	/// The numerical id of the info area.
	/// </summary>
	public int InfoAreaIndex;
	/// <summary>
	/// The field id.
	/// </summary>
	public int FieldId;
	/// <summary>
	/// The language-depending label texts of the field.
	/// </summary>
	/// <seealso cref="T:update.Crm.Core.Contracts.LocalizedTexts"/>
	public LocalizedTexts Label;
}
