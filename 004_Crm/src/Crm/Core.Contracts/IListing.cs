/*
 * Returns a listing tree and the product tree for a given listing node.
 */
namespace update.Crm.Core.Contracts
{
    public interface IListing
    {
        ListingTreeNode GetListingTree();
        ListingProductsTreeNode GetListingProducts(ListingTreeNode listingTreeNode);
    }
}
