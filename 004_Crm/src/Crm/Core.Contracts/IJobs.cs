/*
 * Looks up a job by id and lists the currently active jobs.
 */
using System.Collections.Generic;

namespace update.Crm.Core.Contracts
{
    public interface IJobs
    {
        IJobBase GetJob(long jobId);
        IEnumerable<IJobBase> ActiveJobs { get; }
    }
}
