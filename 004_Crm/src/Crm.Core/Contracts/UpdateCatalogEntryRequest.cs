namespace update.Crm.Core.Contracts;
/// <summary>
/// Modifies the known entity data record.
/// </summary>
public class UpdateCatalogEntryRequest : ModifyCatalogEntryRequestBase
{
}
