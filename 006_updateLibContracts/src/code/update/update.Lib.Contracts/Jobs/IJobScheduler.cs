/*
 * Single entry point that schedules work against a given job manager.
 */
namespace update.Lib.Contracts.Jobs
{
    public interface IJobScheduler
    {
        void Schedule(IJobManager jobManager);
    }
}
