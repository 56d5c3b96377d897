/*
 * A transformation step named by a ServiceId, with an XML element of parameters.
 */
using System.Xml;
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Reporting
{
    public interface IReportTransformation
    {
        ServiceId ServiceId { get; }

        XmlElement ParametersElement { get; }
    }
}
