using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace update.Lib.Contracts.Reporting {
    /// <summary>
    /// The report command is not an IDisposable, but it is recommended that users dispose any disposable
    /// services resolved from the service and/or arguments dictionaries.
    /// </summary>
    public interface IReport {
        string ContentType { get; set; }

        Encoding Encoding { get; set; }

        /// <summary>
        /// DataSources and DataSourceParameters are both keyed by string id; CreateDataSourceOutput
        /// takes such an id.
        /// </summary>
        IDictionary<string, IReportArgument> Arguments { get; }
        IDictionary<string, IReportDataSource> DataSources { get; }
        IDictionary<string, XmlElement> DataSourceParameters { get; }
        IList<IReportDataSourceOutput> DataSourceOutputs { get; }
        IList<IReportTransformation> Transformations { get; }
        XmlElement OutputTemplateElement { get; set; }
        IReportCommand CreateCommand(Services.IServiceLocator services);

        IReportArgument CreateArgument(string name, object defaultValue);
        /// <summary>
        /// ServiceId is written with its Services prefix because this file has no using for that
        /// namespace.
        /// </summary>
        IReportTransformation CreateTransformation(Services.ServiceId serviceId, XmlElement parametersElement);
        IReportDataSourceOutput CreateDataSourceOutput(string dataSourceId, string id);
    }
}
