/*
 * Plug-in that renders a report from an XML reader into an output stream.
 */
using System.IO;
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IReportingPlugIn : IPlugIn
    {
        void CreateReport(XmlReader xmlReader, Stream outputStream, CreateReportOptions options);
    }
}
