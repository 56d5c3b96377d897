using update.Lib.Contracts.Jobs;

namespace update.Lib.Jobs
{
    /// <summary>
    /// How and whether a running job stops on Cancel is up to the subclass.
    /// </summary>
    public abstract class CancellableJobBase : JobBase, ICancellableJob
    {
        /// <summary>
        /// Apply cancellation to a running job.
        /// </summary>
        public abstract void Cancel();
    }
}
