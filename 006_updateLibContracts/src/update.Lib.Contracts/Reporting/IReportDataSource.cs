/*
 * A report data source writes its data through the host it is given.
 */
namespace update.Lib.Contracts.Reporting
{
    public interface IReportDataSource
    {
        void Export(IReportDataSourceHost host);
    }
}
