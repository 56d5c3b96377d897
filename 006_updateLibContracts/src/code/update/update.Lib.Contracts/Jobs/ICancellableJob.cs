/*
 * A job that adds Cancel on top of IJob's Execute and Progress.
 */
namespace update.Lib.Contracts.Jobs
{
    public interface ICancellableJob : IJob
    {
        void Cancel();
    }
}
