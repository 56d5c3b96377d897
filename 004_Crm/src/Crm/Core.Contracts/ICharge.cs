/*
 * Exposes the charge information of one charge object through a single getter.
 */
namespace update.Crm.Core.Contracts
{
    public interface ICharge
    {
        ChargeInfos GetChargeInfos();
    }
}
