using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Request to distribute event timeframes based on registered event shifts.
    /// </summary>
    public class CalculateEventRequest
    {
        /// <summary>
        /// The sales rep that shall get the distributed timeframe.
        /// </summary>
        public int OnBehalfOfRepId { set; get; }

        /// <summary>
        /// The UTC start date and time of the event.
        /// </summary>
        /// <remarks>
        /// If a shift could not be created, an previously created
        /// activity will be marked as canceled.
        /// </remarks>
        public DateTime Start { set; get; }
    }
}
