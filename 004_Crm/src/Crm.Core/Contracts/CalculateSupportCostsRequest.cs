using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Calculates support costs based on support cost models.
    /// </summary>
    public class CalculateSupportCostsRequest
    {
        /// <summary>
        /// Reference to a company, where the costs should be updated.
        /// </summary>
        public long CompanyRecordId { set; get; }

        /// <summary>
        /// Storage format CRMDate, inclusive.
        /// </summary>
        public DateTime From { set; get; }

        /// <summary>
        /// Storage format CRMDate, exclusive.
        /// </summary>
        public DateTime To { set; get; }

        /// <summary>
        /// Target currency to use, 0 to use the base currency
        /// </summary>
        public int Currency { set; get; }

        /// <summary>
        /// The sales rep the calculation runs for. From is inclusive and To is exclusive, so
        /// consecutive ranges can share a boundary date without overlapping.
        /// </summary>
        public int OnBehalfOfRepId { set; get;}
    }
}
