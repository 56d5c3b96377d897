namespace update.Crm.Core.Contracts
{

    /// <summary>
    /// Represents bulk discount instance.
    /// </summary>
    public interface IBulkDiscount
    {
        /// <summary>
        /// Return bulk discount infos.
        /// </summary>
        /// <returns>Resturns bulk discount infos.</returns>
        BulkDiscountInfos GetBulkDiscountInfos();
    }
}
