/*
 * Attaches sales groups and updates territory management.
 */
namespace update.Crm.Core.Contracts
{
    public interface ISales
    {
        void AttachSalesGroups();
        void UpdateTerritoryManagement(UpdateTerritoryManagementRequest request);
    }
}
