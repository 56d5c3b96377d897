/*
 * Updates stock inventory from a single UpdateInventoryRequest object.
 */
namespace update.Crm.Core.Contracts
{
    public interface IStockManagement
    {
        void UpdateInventory( UpdateInventoryRequest request );
    }
}
