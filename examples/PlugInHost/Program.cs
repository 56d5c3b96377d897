using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using update.Crm.Core.Contracts;
using update.Lib.ComponentModel;
using update.Lib.Contracts.Reporting;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.miratra;
using update.PlugIns.Geocoding.Azure;
using update.PlugIns.MailSender;
using update.PlugIns.Reporting.Pdf;

namespace PlugInHost
{
    /// <summary>
    /// Does the CRM server's part for one plug-in job: creates the plug-in, initializes it with the
    /// configuration node, runs the job that the verb names, prints what came back, uninitializes it.
    /// </summary>
    public static class Program
    {
        private const string Usage =
            "usage: PlugInHost <verb> [--config=<file.xml>] [--resources=<folder>] ...\n" +
            "  trigger [--event=On<Event>] <url> [name=value ...]   update.miratra.mmHttpClient (002)\n" +
            "  geocode <request.xml>                                 update.PlugIns.Geocoding.Azure (007)\n" +
            "  lib [value ...]                                       update.Lib (005): log and Csv\n" +
            "  mail --host= --port= --authority= --tenant= --client= --secret= --from= [--charset=] [--headers=]\n" +
            "       <to> <subject> <body> [file ...]                 update.PlugIns.MailSender (008)\n" +
            "  report [--report=<name>] <input.xml> <output.pdf> [name=value ...]\n" +
            "                                                        update.PlugIns.Reporting.Pdf (009), CorePlugIn\n" +
            "  transform <input.xml> <output.pdf> [name=value ...]   the same through update.Lib: PdfTransformer";

        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var arguments = new List<string>();
            foreach (string arg in args)
            {
                int pos = arg.IndexOf('=');
                if (arg.StartsWith("--") && pos > 2)
                    options[arg.Substring(2, pos - 2)] = arg.Substring(pos + 1);
                else
                    arguments.Add(arg);
            }

            string value;
            var host = new Host(options.TryGetValue("resources", out value) ? value : Environment.CurrentDirectory);
            XmlNode configuration = null;
            if (options.TryGetValue("config", out value))
            {
                var document = new XmlDocument();
                document.Load(value);
                configuration = document.DocumentElement;
            }

            switch (arguments.Count > 0 ? arguments[0] : null)
            {
                case "trigger":
                    return Trigger(host, configuration, options, arguments.GetRange(1, arguments.Count - 1));
                case "geocode":
                    return Geocode(host, configuration, arguments.GetRange(1, arguments.Count - 1));
                case "lib":
                    return LibExample.Run(arguments.GetRange(1, arguments.Count - 1).ToArray());
                case "mail":
                    return Mail(options, arguments.GetRange(1, arguments.Count - 1));
                case "report":
                    return Report(host, configuration, options, arguments.GetRange(1, arguments.Count - 1));
                case "transform":
                    return Transform(configuration, arguments.GetRange(1, arguments.Count - 1));
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }

        /// <summary>
        /// A trigger event: parameter 2 is the url, 3 and on the name=value pairs (the plug-in's own
        /// options __async, __timeout, __encoding, __use_legacy_impl, __internal among them).
        /// </summary>
        private static int Trigger(Host host, XmlNode configuration, IDictionary<string, string> options, IList<string> parameters)
        {
            string eventName;
            if (!options.TryGetValue("event", out eventName))
                eventName = "OnExecute";

            var plugIn = new mmHttpClient();
            plugIn.InitializePlugIn(host, configuration);
            var args = new mmTriggerEventArgs();
            args.Trigger.Parameters = new Dictionary<int, string>();
            for (int i = 0; i < parameters.Count; i++)
                args.Trigger.Parameters[i + 2] = parameters[i];

            var handler = (Func<mmTriggerEventArgs, int>)Delegate.CreateDelegate(typeof(Func<mmTriggerEventArgs, int>), plugIn, eventName);
            int result = handler(args);
            Console.WriteLine("{0} returned {1}", eventName, result);
            plugIn.UnintializePlugIn();
            return result == 0 ? 0 : 1;
        }

        /// <summary>
        /// A FindLocation request: parameter 1 is the request XML's file; prints the response XML.
        /// </summary>
        private static int Geocode(Host host, XmlNode configuration, IList<string> parameters)
        {
            var request = new XmlDocument();
            request.Load(parameters[0]);

            var plugIn = new PlugIn();
            plugIn.InitializePlugIn(host, configuration);
            XmlDocument response = plugIn.FindLocation(request);
            using (var writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                response.Save(writer);
            Console.WriteLine();
            plugIn.UnintializePlugIn();
            return 0;
        }

        /// <summary>
        /// One mail through the mail sender (008): parameters to, subject, body and the files to attach; the
        /// options name the SMTP server, the OAuth2 authority and the client. Checks the client's credentials
        /// (the token request alone), sends, and prints each SendResult.
        /// </summary>
        private static int Mail(IDictionary<string, string> options, IList<string> parameters)
        {
            string value;
            var credentials = new OAuthCredentials
            {
                Authority = options["authority"],
                TenantId = options["tenant"],
                ClientId = options["client"],
                ClientSecret = options["secret"],
                Scope = "https://outlook.office365.com/.default"
            };
            var request = new MailSendRequest
            {
                Host = options["host"],
                Port = int.Parse(options["port"]),
                Credentials = credentials,
                SenderAddress = options["from"],
                To = new List<EmailRecipient> { new EmailRecipient { Address = parameters[0] } },
                Subject = parameters[1],
                Body = parameters[2],
                Charset = options.TryGetValue("charset", out value) ? value : "utf-8",
                CustomHeadersRaw = options.TryGetValue("headers", out value) ? value : null,
                Attachments = parameters.Skip(3).Select(file => new AttachmentInfo { FilePath = file, ContentType = MimeKit.MimeTypes.GetMimeType(file) }).ToList()
            };

            var sender = (ExchangeMailSender)MailSenderFactory.CreateMailSender();
            Console.WriteLine("ValidateOAuthCredentialsAsync: {0}", sender.ValidateOAuthCredentialsAsync(credentials).Result);
            Print("ValidateCredentials", sender.ValidateCredentials(credentials).Result);
            SendResult result = sender.Send(request);
            Print("Send", result);
            return result.Success ? 0 : 1;
        }

        /// <summary>
        /// A report through the PDF reporting plug-in's CRM entry, CorePlugIn (009): parameter 1 is the input XML,
        /// 2 the PDF to write, 3 and on the report's name=value parameters; --report= names the XSLT among the
        /// resources (for TransformationType=Xfdf: the PDF form), which the plug-in opens through the host.
        /// </summary>
        private static int Report(Host host, XmlNode configuration, IDictionary<string, string> options, IList<string> parameters)
        {
            string reportName;
            options.TryGetValue("report", out reportName);
            var reportOptions = new CreateReportOptions { ReportName = reportName, ResourceProvider = host, TargetMimeType = CorePlugIn.PdfMimeType };
            foreach (string pair in parameters.Skip(2))
                reportOptions.Parameters[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);

            var plugIn = new CorePlugIn();
            plugIn.InitializePlugIn(host, configuration);
            using (XmlReader input = XmlReader.Create(parameters[0]))
            using (Stream output = File.Create(parameters[1]))
                plugIn.CreateReport(input, output, reportOptions);
            plugIn.UnintializePlugIn();
            Console.WriteLine("{0}: {1} bytes", parameters[1], new FileInfo(parameters[1]).Length);
            return 0;
        }

        /// <summary>
        /// The same report through update.Lib (005): a hosting environment's PlugInsCollection loads the PDF plug-in
        /// (its settings: the configuration node's children) and registers its exports with the service factory,
        /// which creates the transformer "Transformers/Pdf". Parameter 1 is the iText XML, 2 the PDF to write,
        /// 3 and on the transformation's name=value parameters.
        /// </summary>
        private static int Transform(XmlNode configuration, IList<string> parameters)
        {
            var section = new XmlDocument();
            section.LoadXml("<PlugIns><PlugIn type='update.PlugIns.Reporting.Pdf.PlugIn, update.PlugIns.Reporting.Pdf'/></PlugIns>");
            foreach (XmlNode setting in configuration?.ChildNodes.Cast<XmlNode>() ?? Enumerable.Empty<XmlNode>())
                section.DocumentElement.FirstChild.AppendChild(section.ImportNode(setting, true));
            XmlElement parametersElement = section.CreateElement("Parameters");
            foreach (string pair in parameters.Skip(2))
                parametersElement.AppendChild(section.CreateElement(pair.Substring(0, pair.IndexOf('=')))).InnerText = pair.Substring(pair.IndexOf('=') + 1);

            var environment = new DefaultHostingEnvironment { Name = "transform" };
            ((PlugInsCollection)environment.PlugIns).Add(section.DocumentElement.CreateNavigator());
            environment.Init(null);
            var transformer = (ITransformer)environment.Services.Get<IServiceFactory>().CreateInstance("Transformers/Pdf");
            using (var input = new StreamInput("application/xml", File.OpenRead(parameters[0])))
            using (var output = new StreamOutput(File.Create(parameters[1])))
            {
                transformer.Transform(new TransformationRequest { Input = input, Output = output, ParametersElement = parametersElement });
                Console.WriteLine("{0}: {1}", parameters[1], output.ContentType);
            }
            environment.Dispose();
            return 0;
        }

        private static void Print(string job, SendResult result)
        {
            Console.WriteLine("{0}: Success={1} ErrorCode={2} ServerResponse={3} ErrorMessage={4}",
                job, result.Success, result.ErrorCode, result.ServerResponse, result.ErrorMessage);
        }
    }
}
