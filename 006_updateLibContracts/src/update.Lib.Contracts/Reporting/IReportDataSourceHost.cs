/*
 * Gives a data source its command, its id, and an output to write to through GetOutput.
 */
using System.Diagnostics.CodeAnalysis;
using update.Lib.Contracts.Export;

namespace update.Lib.Contracts.Reporting {
    public interface IReportDataSourceHost {
        IReportCommand Command { get; }

        string DataSourceId { get; }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        IOutput GetOutput();
    }
}
