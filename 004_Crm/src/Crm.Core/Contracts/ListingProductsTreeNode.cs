/*
 * Tree node that also carries an info area index and a list of record ids.
 */
namespace update.Crm.Core.Contracts;
public class ListingProductsTreeNode : ListingTreeNode
{
    public int InfoAreaIndex;
    public long[] RecordIds;
}
