using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Update the scheduler.
    /// </summary>
    public class UpdateEscalationRequest
    {
        /// <summary>
        /// Timeout is a TimeSpan, so callers pass a duration without a unit convention.
        /// </summary>
        public TimeSpan Timeout { set; get; }
    }
}
