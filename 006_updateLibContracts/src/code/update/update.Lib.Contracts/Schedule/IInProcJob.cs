using update.Lib.Contracts.Jobs;

namespace update.Lib.Contracts.Schedule
{
    /// <summary>
    /// Marks a scheduled job type that always runs in the job manager's own process.
    /// </summary>
    public interface IInProcJob : IJob
    {
    }
}
