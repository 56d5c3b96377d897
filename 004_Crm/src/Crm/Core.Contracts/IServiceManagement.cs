/*
 * Returns the rep ids for a ticket and calculates support costs.
 */
namespace update.Crm.Core.Contracts
{
    public interface IServiceManagement
    {
        int[] GetTicketRepIds(long ticketRecordId);
        void CalculateSupportCosts(CalculateSupportCostsRequest request);
    }
}
