namespace update.Lib.Contracts.Jobs
{
    public enum JobStatus
    {
        Void,
        Queued,
        Executing,
        Complete,
        Failed
    }
}
