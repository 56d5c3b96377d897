/*
 * Executes one report, or a batch of reports in a single request.
 */
namespace update.Crm.Core.Contracts
{
    public interface IReports
    {
        ExecuteReportResult Execute(ExecuteReportRequest request);
        ExecuteReportBatchResponse ExecuteBatch(ExecuteReportBatchRequest request);
    }
}
