/*
 * Pairs an output id with its data source id and the transformations listed for it.
 */
using System.Collections.Generic;

namespace update.Lib.Contracts.Reporting
{
    public interface IReportDataSourceOutput
    {
        string Id { get; }

        string DataSourceId { get; }

        IList<IReportTransformation> Transformations { get; }
    }
}
