namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Carries the rep to act for and the info area ids to process.
    /// </summary>
    public class ExecuteAutoSelectionRequest
    {
        /// <summary>
        /// The sales rep that should be used.
        /// </summary>
        public int OnBehalfOfRepId { set; get; }

        /// <summary>
        /// The infoareaids to touch.
        /// </summary>
        public string[] InfoAreaIds { set; get; }
    }
}
