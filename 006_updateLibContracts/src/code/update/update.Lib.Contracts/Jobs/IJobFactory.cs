/*
 * Builds an IJob from a job description, given a service locator for dependencies.
 */
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Jobs
{
    public interface IJobFactory
    {
        IJob CreateJob(IServiceLocator services, JobDescription jobDescription);
    }
}
