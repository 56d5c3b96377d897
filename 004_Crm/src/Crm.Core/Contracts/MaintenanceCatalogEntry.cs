namespace update.Crm.Core.Contracts;
/// <summary>
/// One localized catalog entry.
/// </summary>
public class MaintenanceCatalogEntry
{
	/// <summary>
	/// Internal field.
	/// </summary>
	public int TenantNo;
	public int CatalogNo;
	public int CatalogCode;
	public string Text;
	public MaintenanceCatalogEntry ParentEntry;
	/// <summary>
	/// Languages holds this entry's texts in other languages.
	/// </summary>
	public MaintenanceCatalogEntryLanguage[] Languages;
}
