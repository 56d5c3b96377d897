/*
 * Creates an IListing for one record of an info area.
 */
namespace update.Crm.Core.Contracts
{
    public interface IListingFactory
    {
        IListing CreateListing(int infoAreaIndex, long recordId);
    }
}
