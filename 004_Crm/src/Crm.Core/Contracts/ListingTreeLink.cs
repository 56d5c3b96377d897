namespace update.Crm.Core.Contracts;
/// <summary>
/// Link within a hierarchically nested structure.
/// </summary>
public class ListingTreeLink
{
	/// <summary>
	/// Child is the node this link leads to; the tree nests through links.
	/// </summary>
	public ListingTreeNode Child;
	/// <summary>
	/// Internal field.
	/// </summary>
	public int LinkCatalogId;
	/// <summary>
	/// Internal field.
	/// </summary>
	public string LinkName;
}
