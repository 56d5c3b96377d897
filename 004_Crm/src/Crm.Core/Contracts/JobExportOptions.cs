namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Options for exporting records using jobs and interlacing data.
    /// </summary>
    public class JobExportOptions : ExportOptions
    {
        /// <summary>
        /// The sales rep that executes the job, passed to the trigger when it will be executed
        /// </summary>
        public int OnBehalfOfRepId { set; get; }
    }
}
