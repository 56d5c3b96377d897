/*
 * Creates a new report or loads one from a file name or an XML element.
 */
using System.Xml;

namespace update.Lib.Contracts.Reporting
{
    public interface IReportingService
    {
        IReport CreateReport();

        IReport LoadReport(string fileName);

        IReport LoadReport(XmlElement reportXmlElement);
    }
}
