/*
 * A job's queue entry: its integer id, optional external key, due time, status, timing, percent
 * done, tasks, result and any error, plus Wait overloads.
 */
using System;
using System.Collections.Generic;

namespace update.Lib.Contracts.Jobs
{
    public interface IQueuedJob
    {
        Exception Error { get; }
        int Id { get; }

        string ExternalKey { get; }

        string Name { get; }

        /// <summary>
        /// Due and Job are the only settable members here.
        /// </summary>
        DateTime Due { get; set; }

        IJob Job { get; set; }

        JobStatus Status { get; }
        DateTime DateStarted { get; }
        DateTime DateEnded { get; }
        TimeSpan Duration { get; }

        int PercentComplete { get; }

        IList<Task> Tasks { get; }

        object Result { get; }

        JobDescription JobDescription { get; }

        void Wait();

        bool Wait(TimeSpan timeout);
    }
}
