/*
 * Creates a query result snapshot and exports a query to a file, returning a string.
 */
namespace update.Crm.Core.Contracts
{
    public interface IQueries
    {
        long CreateSnapshot(CreateQueryResultSnapshotRequest request);
        string ExportToFile(ExportQueryToFileRequest request);
    }
}
