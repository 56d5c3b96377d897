namespace update.Lib.Contracts.Jobs
{
    /// <summary>
    /// This is one entry of ProgressEventArgs.Tasks. Data is untyped, so consumers must cast it to
    /// whatever the producer stored.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// The human-readable name of the task.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The progress/completion status of the job.
        /// </summary>
        public TaskStatus Status { get; set; }

        /// <summary>
        /// Additional data object that further describes
        /// circumstances or causes of the task.
        /// </summary>
        public object Data { get; set; }
    }
}
