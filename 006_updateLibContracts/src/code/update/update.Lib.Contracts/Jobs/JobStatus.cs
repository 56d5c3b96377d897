namespace update.Lib.Contracts.Jobs
{
    /// <summary>
    /// Aliases repeat values, so Busy == Queued is true and ToString may print either name.
    /// </summary>
    public enum JobStatus
    {
        Void,
        Queued,
        Executing,
        Complete,
        Failed,
        // The names that update.Lib's jobs use: Scheduled and Busy for a job that waits in the queue for its time
        // (a schedule does not queue the next run while the last one is busy so), Running and Completed.
        Scheduled = Queued,
        Busy = Queued,
        Running = Executing,
        Completed = Complete
    }
}
