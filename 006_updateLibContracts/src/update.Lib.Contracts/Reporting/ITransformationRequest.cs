/*
 * What a transformer receives: an input, an output, its XML parameters and the running report
 * command.
 */
using System.Xml;
using update.Lib.Contracts.Export;

namespace update.Lib.Contracts.Reporting {
    public interface ITransformationRequest {
        IInput Input { get; }

        IOutput Output { get; }

        XmlElement ParametersElement { get; }

        IReportCommand Command { get; }
    }
}
