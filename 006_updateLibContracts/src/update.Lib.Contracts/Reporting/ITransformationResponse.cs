/*
 * Pairs a report command with an output.
 */
using update.Lib.Contracts.Export;

namespace update.Lib.Contracts.Reporting {
    public interface ITransformationResponse {
        IReportCommand Command { get; }

        IOutput Output { get; }
    }
}
