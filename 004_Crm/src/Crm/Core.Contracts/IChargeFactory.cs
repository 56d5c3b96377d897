/*
 * Builds an ICharge from an info area index and the input field values it is given.
 */
namespace update.Crm.Core.Contracts
{
    public interface IChargeFactory
    {
        ICharge CreateCharge(int infoAreaIndex, FieldAndValue[] inputFields);
    }
}
