using System.Xml;
using update.Lib.Contracts.Export;
using update.Lib.Contracts.Reporting;

namespace PlugInHost
{
    /// <summary>
    /// What an update.Lib host hands a transformer: the input, the output, the transformation's parameters
    /// element and the report command (none here).
    /// </summary>
    public sealed class TransformationRequest : ITransformationRequest
    {
        public IInput Input { get; set; }

        public IOutput Output { get; set; }

        public XmlElement ParametersElement { get; set; }

        public IReportCommand Command { get; set; }
    }
}
