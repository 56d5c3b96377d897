namespace update.Crm.Core.Contracts
{

    /// <summary>
    /// Represents bulk discount factory.
    /// </summary>
    public interface IBulkDiscountFactory
    {
        /// <summary>
        /// Create bulk discount instance.
        /// </summary>
        /// <param name="infoAreaIndex">Info are index.</param>
        /// <param name="inputFields">Fields to be modified.</param>
        /// <returns>Returns new bulk discount.</returns>
        IBulkDiscount CreateBulkDiscount(int infoAreaIndex, FieldAndValue[] inputFields);
    }
}
