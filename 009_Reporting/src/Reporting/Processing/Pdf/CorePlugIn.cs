/*
 * Exposes PDF report creation to a plug-in host. InitializePlugIn stores the host and turns the
 * configuration node into font registrations and default parameters. CreateReport then gives these
 * defaults, the host's logging provider and the caller's options to a new ReportCreator on each
 * call. CreateReport dereferences the stored host, so InitializePlugIn must have run and
 * UnintializePlugIn must not have cleared it since.
 */
namespace update.PlugIns.Reporting.Pdf
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;
    using update.Crm.Core.Contracts;
    using update.Lib;
    using update.Lib.Logging;

    public class CorePlugIn : IReportingPlugIn
    {
        private readonly Dictionary<string, object> _defaultParameters = new Dictionary<string, object>();

        public const string PdfMimeType = "application/pdf";
        private IPlugInHost _host;

        public void CreateReport(XmlReader xmlReader, Stream outputStream, CreateReportOptions options)
        {
            new ReportCreator
            {
                // The same dictionary instance is passed on, so the defaults are not copied here.
                DefaultParameters = _defaultParameters,
                LoggingProvider = _host.LoggingProvider,
                Options = options
            }.CreateReport(xmlReader, outputStream);
        }

        public void InitializePlugIn(IPlugInHost host, XmlNode configurationNode)
        {
            lock (this)
            {
                _host = host;
                // Re-initialising discards every default from an earlier configuration before the
                // new one is read.
                _defaultParameters.Clear();
                if (configurationNode != null)
                {
                    foreach (XmlNode configurationChildNode in configurationNode)
                    {
                        if (string.CompareOrdinal(configurationChildNode.LocalName, "Fonts") == 0)
                        {
                            ITextTools.RegisterFonts(configurationChildNode.CreateNavigator());
                        }
                        else
                        {
                            // Every other child becomes a default parameter keyed by its qualified
                            // name, with its inner text as the value; if a name repeats, the last
                            // value wins.
                            _defaultParameters[configurationChildNode.Name] = configurationChildNode.InnerText;
                        }
                    }
                }
            }
        }

        public void UnintializePlugIn()
        {
            _host = null;
        }
    }

    internal static class LogFacilities
    {
        public static readonly LogFacility Default = new LogFacility("update.PlugIns.Reporting.Pdf");
    }
}
