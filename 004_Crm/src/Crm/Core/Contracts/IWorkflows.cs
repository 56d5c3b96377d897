/*
 * Runs a workflow from a request or a to-do record id, or wraps a request in an IJob yielding the
 * result.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public interface IWorkflows
    {
        ExecuteWorkflowResult Execute( ExecuteWorkflowRequest request );

        ExecuteWorkflowResult Execute(
            long todoRecordId
        );

        IJob<ExecuteWorkflowResult> CreateJob( ExecuteWorkflowRequest request );
    }
}
