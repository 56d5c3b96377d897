namespace update.Crm.Core.Contracts;
/// <summary>
/// Internal class.
/// </summary>
public class ListingTreeNode
{
	/// <summary>
	/// Each link in Children holds one child node, which forms the tree.
	/// </summary>
	public ListingTreeLink[] Children;
	/// <summary>
	/// Internal field.
	/// </summary>
	public string CompanyName;
	/// <summary>
	/// Internal field.
	/// </summary>
	public long RecordId;
}
