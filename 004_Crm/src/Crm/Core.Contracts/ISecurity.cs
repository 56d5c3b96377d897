/*
 * Returns the current rights and checks whether an application type may be used.
 */
namespace update.Crm.Core.Contracts
{
    public interface ISecurity
    {
        IRight[] GetCurrentRights();
        bool IsAllowedToUse(ApplicationType applicationType);
    }
}
