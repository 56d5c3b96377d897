using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Instructs the server to update the inventory.
    /// </summary>
    public class UpdateInventoryRequest
    {
        /// <summary>
        /// From is a CRMDate and To a CRMDateTime, both inclusive, unlike
        /// CalculateSupportCostsRequest, whose To is exclusive. RepId -1 books for the current rep.
        /// </summary>
        public long FormatRecordId { set; get; }

        /// <summary>
        /// CRMDate, Inclusive.
        /// </summary>
        public DateTime From { set; get; }

        /// <summary>
        /// CRMDateTime, Inclusive.
        /// </summary>
        public DateTime To { set; get; }

        /// <summary>
        /// Inventory text. Can be empty.
        /// </summary>
        public string Text { set; get; }

        /// <summary>
        /// The sales rep for which the activity should be booked. -1 for the current one.
        /// </summary>
        public int RepId { set; get; }
    }
}
