namespace update.Crm.Core.Contracts.DataModel;
/// <summary>
/// Contains information for editing all fields and languages for one infoarea
/// </summary>
public class InfoAreaEditorModel
{
	/// <summary>
	/// The identifier of the infoarea, if used as a limiter.
	/// -1 for all info areas.
	/// </summary>
	public int InfoAreaIndex;
	/// <summary>
	/// The number of texts in each of the culture-depending tables.
	/// </summary>
	public int NumberOfTexts;
}
