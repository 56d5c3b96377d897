/*
 * Adds schedule entries from a schedule string and a description; Add returns the id that Remove
 * accepts.
 */
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Jobs
{
    public interface IJobSchedule : IJobScheduler
    {
        [NotNull]
        string Add([NotNull] string schedule, [NotNull] JobDescription jobDescription);

        void Remove([NotNull] string id);
    }
}
