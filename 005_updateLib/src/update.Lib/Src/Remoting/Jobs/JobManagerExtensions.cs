using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Jobs;
using update.Lib.Contracts.Schedule;
using update.Lib.Jobs;

namespace update.Lib.Jobs
{
    /// <summary>Helpers extensions for <see cref="IJobManager"/> interface implementations.</summary>
    public static class JobManagerExtensions
    {
        /// <summary>Enqueues given job for a future execution.</summary>
        /// <param name="jobManager">The job manager.</param>
        /// <param name="job">A job to enqueue.</param>
        /// <param name="externalKey">Optional. The external key for this job.</param>
        /// <returns>Operation result giving information about successfully enqueued job.</returns>
        [NotNull]
        public static IQueuedJob Enqueue(this IJobManager jobManager, [NotNull]IJob job, string externalKey = null)
        {
            // Wrapping the job in InProcJobDescription marks it for in-process execution. The
            // external key is passed as given and may be null.
            return jobManager.Enqueue(new InProcJobDescription
            {
                ExternalKey = externalKey,
                Job = job
            });
        }
    }
}
