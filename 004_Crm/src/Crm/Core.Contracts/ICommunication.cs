/*
 * Creates communication jobs, with one overload each for input and output options.
 */
using update.Lib.Contracts.Jobs;

namespace update.Crm.Core.Contracts
{
    public interface ICommunication
    {
        IJob CreateJob(CommunicationInputOptions options);
        IJob CreateJob(CommunicationOutputOptions options);
    }
}
