/*
 * Job queue contract: jobs enter through Enqueue with a description, are found by integer id or
 * external key, and are listed as queued, running or completed; Start and Stop switch processing,
 * and a schedule is exposed alongside.
 */
using System;
using System.Collections.Generic;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Jobs
{
    public interface IJobManager
    {
        bool IsStarted { get; }

        TimeSpan HeartbeatInterval { get; set; }

        TimeSpan ExpireCompletedJobsAfter { get; set; }

        /// <summary>
        /// The id indexer may return null, as may Dequeue, Cancel and FindJobByExternalKey, so
        /// callers must check the result.
        /// </summary>
        [CanBeNull]
        IQueuedJob this[int id] { get; }

        [NotNull]
        IJobSchedule Schedule { get; }

        [NotNull]
        IEnumerable<IQueuedJob> QueuedJobs { get; }

        [NotNull]
        IEnumerable<IQueuedJob> CompletedJobs { get; }

        [NotNull]
        IEnumerable<IQueuedJob> RunningJobs { get; }

        int MaxNumberOfConcurentJobs { get; set; }

        void Start();

        void Stop();

        void Wait();

        bool Wait(TimeSpan timeout);

        /// <summary>
        /// Overloads take a description with or without a prebuilt job; the description is required
        /// in both.
        /// </summary>
        IQueuedJob Enqueue([NotNull] JobDescription jobDescription, IJob job);

        IQueuedJob Enqueue([NotNull] JobDescription jobDescription);

        [CanBeNull]
        IQueuedJob Dequeue(int id);

        [CanBeNull]
        IQueuedJob Cancel(int id);

        [CanBeNull]
        IQueuedJob FindJobByExternalKey(string externalKey);

        bool ExecuteNow();

        object GlobalJobManagerLockObject { get; }
    }
}
