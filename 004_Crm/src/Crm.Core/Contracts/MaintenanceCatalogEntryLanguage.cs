using System;

namespace update.Crm.Core.Contracts;
/// <summary>
/// A Catalog entry in a culture/language other than "Non-culture-specific",
/// complete with validity and access rights for the current tenant. 
/// </summary>
public class MaintenanceCatalogEntryLanguage
{
	public int CatalogLanguage;
	public int CatalogCode;
	public string Text;
	public string ExternalKey;
	public int SortNumber;
	public bool Locked;
	public int AccessRights;
	public string Description;
	/// <summary>
	/// ValidFrom and ValidUntil bound the entry's validity for the current tenant.
	/// </summary>
	public DateTime ValidFrom;
	public DateTime ValidUntil;
}
