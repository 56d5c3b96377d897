namespace update.Lib.Contracts.Jobs
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Event arguments for use with the ProgressChanged event.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The percent completion of the job.
        /// </summary>
        /// <value>A percentage between 0 and 100.</value>
        public int PercentComplete { get; set; }

        /// <summary>
        /// The progress structure of the job.
        /// </summary>
        /// <value>An enumerable of <see cref="Task"/> objects.</value>
        /// <remarks>
        /// Tasks are associated with their respective task IDs, and their
        /// sequential order can reflect their order of execution.
        /// </remarks>
        public IList<Task> Tasks { get; set; }
    }
}
