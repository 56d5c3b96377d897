/*
 * A report data source that can also load its settings from a parameters XML element.
 */
using System.Xml;

namespace update.Lib.Contracts.Reporting
{
    public interface ILoadableReportDataSource : IReportDataSource
    {
        void Load(XmlElement parametersElement);
    }
}
