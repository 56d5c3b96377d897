/*
 * Turns an XML transformation request into a PDF. Parameter elements from the request become a
 * typed parameter dictionary, and an Asian-font flag is read from the command arguments. Both go,
 * together with the plug-in's static default parameters, into a ReportCreator that reads the XML
 * input and writes to the request's output stream. Report log messages are routed through a nested
 * adapter into the plug-in's log facility. The output's content type is set to PDF before the
 * report is created.
 */
namespace update.PlugIns.Reporting.Pdf
{
    using System;
    using System.Collections.Generic;
    using iTextSharp.text.pdf;
    using System.Xml;
    using System.Xml.Xsl;
    using System.Xml.XPath;
    using update.Crm.Core.Contracts;
    using update.Lib;
    using update.Lib.Contracts;
    using update.Lib.Contracts.Export;
    using update.Lib.Extensions;
    using update.Lib.Contracts.Reporting;
    using update.Lib.IO;
    using update.Lib.Logging;
    using update.Lib.Xml;

    [Export(Name = "Transformers/Pdf")]
    internal class PdfTransformer : ITransformer
    {
#pragma warning disable S3885 // Streams being processed should be disposed
        public void Transform(ITransformationRequest request)
        {
            var transformationParameters = new Dictionary<string, object>();

            if (request.ParametersElement != null)
            {
                foreach (XmlNode paramNode in request.ParametersElement)
                {
                    // Each child node is cast to XmlElement, so the parameters element is expected
                    // to hold only elements; any other node type throws here.
                    var paramElement = (XmlElement)paramNode;

                    // Names are matched exactly. A repeated name overwrites the earlier value, and
                    // any name not listed is kept as its inner text string.
                    switch (paramElement.Name)
                    {
                        case "CertificateRaw":
                            // The certificate arrives Base64-encoded and is stored as bytes;
                            // malformed Base64 throws a FormatException.
                            transformationParameters[paramElement.Name] = Convert.FromBase64String(paramElement.InnerText); break;
                        case "XsltSettings":
                            var xsltSettings = new XsltSettings();
                            // XmlConvert.ToBoolean accepts only true, false, 1 or 0 (with
                            // surrounding whitespace), so any other text throws here.
                            xsltSettings.EnableDocumentFunction = XmlConvert.ToBoolean(paramElement.GetElementText("EnableDocumentFunction"));
                            xsltSettings.EnableScript = XmlConvert.ToBoolean(paramElement.GetElementText("EnableScript"));
                            transformationParameters[paramElement.Name] = xsltSettings; break;
                        case "EncryptionPermissions":
                            transformationParameters[paramElement.Name] = paramElement.GetAs<int>(); break;
                        case "FontEmbedded":
                        case "EncryptionStrength":
                            transformationParameters[paramElement.Name] = paramElement.GetAs<bool>(); break;
                        case "PdfSignatureAppearance":
                            // Stored as a PdfName built from the raw text, not as a string.
                            transformationParameters[paramElement.Name] = new PdfName(paramElement.InnerText); break;
                        case "FontFile":
                            // Stored as an absolute path made by PathTools, with no base path
                            // given.
                            transformationParameters[paramElement.Name] = PathTools.MakeAbsolute(paramElement.InnerText, null);
                            break;
                        default:
                            transformationParameters[paramElement.Name] = paramElement.InnerText;
                            break;
                    }
                }
            }

            var isAsianFontEnabled = false;
            string isAsianFontEnabledValue;
            if (request.Command != null && request.Command.TryGetArgumentValue("$IsAsianFontEnabled", out isAsianFontEnabledValue))
            {
                // TryParse leaves the flag false for anything other than true or false in any
                // letter case; for example, "yes" or "1" gives false.
                bool.TryParse(isAsianFontEnabledValue, out isAsianFontEnabled);
            }

            var reportCreatorOptions = new CreateReportOptions
            {
                ReportName = null,
                ResourceProvider = null,
                TargetMimeType = CorePlugIn.PdfMimeType,
                Parameters = transformationParameters,
                EnableAsianFont = isAsianFontEnabled
            };

            var reportCreator = new ReportCreator
            {
                DefaultParameters = PlugIn.DefaultParameters,
                Options = reportCreatorOptions,
                LoggingProvider = new ReportLoggingAdapter()
            };

            var output = request.Output;
            output.ContentType = CorePlugIn.PdfMimeType;
            output.UpdateContentDispositionFileNameExtension();

            var input = request.Input;
            // Only XML input is accepted, and the check runs before any reading.
            Assumes.IsTrue(MimeTypes.AreEquivalent(input.ContentType, "application/xml"));
            // Only the XmlReader is disposed here; the output stream is not.
            using (var xmlReader = XmlReader.Create(input.Stream))
            {
                reportCreator.CreateReport(xmlReader, output.GetOutputStream());
            }
        }
#pragma warning restore S3885 // Streams being processed should be disposed

        private class ReportLoggingAdapter : ILoggingProvider
        {
            /// <summary>
            /// The facility argument is ignored; every message goes to this plug-in's default
            /// facility at the mapped level.
            /// </summary>
            public void Write(string facility, LogMessageSeverity severity, string message)
            {
                var logLevel = ToLogLevel(severity);
                Log.Current.Write(LogFacilities.Default, logLevel, message);
            }

            /// <summary>
            /// Maps each listed severity to one log level; any severity not listed becomes Info.
            /// </summary>
            private static LogLevel ToLogLevel(LogMessageSeverity severity)
            {
                switch (severity)
                {
                    case LogMessageSeverity.Debug: return LogLevel.Fine;
                    case LogMessageSeverity.Error: return LogLevel.EntryError;
                    case LogMessageSeverity.Warning: return LogLevel.Warning;
                    case LogMessageSeverity.Critical: return LogLevel.OutputFinalized;
                    case LogMessageSeverity.Fatal: return LogLevel.PlugInException;
                    case LogMessageSeverity.None: return LogLevel.ApplicationDefault;
                    case LogMessageSeverity.Exception: return LogLevel.UnhandledException;
                    default: return LogLevel.Info;
                }
            }
        }
    }
}
