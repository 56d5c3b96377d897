/*
 * Shared catalog entry request fields; the constructor starts ParentCatalogCode at -1 rather than
 * zero.
 */
using System.Xml.Serialization;

namespace update.Crm.Core.Contracts;
public class ModifyCatalogEntryRequestBase
{
	public int CatalogNo;
	/// <summary>
	/// Internal field.
	/// </summary>
	public int TenantNo;
	public int ParentCatalogCode;
	/// <summary>
	/// In XML, each array element is written as an element named Item.
	/// </summary>
	[XmlArrayItem(ElementName = "Item")]
	public MaintenanceCatalogEntryLanguage[] Languages;

	public ModifyCatalogEntryRequestBase()
	{
		ParentCatalogCode = -1;
	}
}
