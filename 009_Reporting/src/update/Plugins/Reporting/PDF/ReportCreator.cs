using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;

using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

using update.Crm.Core.Contracts;
using update.Lib.Extensions;
using update.Lib.Xml;

namespace update.PlugIns.Reporting.Pdf
{
    /// <summary>
    /// Creates PDF documents.
    /// </summary>
    internal class ReportCreator
    {
        /// <summary>
        /// Gets or sets the default (extra) parameters.
        /// Parameters added through <see cref="CreateReportOptions"/> will override these defaults.
        /// </summary>
        public IDictionary<string, object> DefaultParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a signature is required.
        /// </summary>
        private bool _sign;

        /// <summary>
        /// The certificate to sign the document with.
        /// </summary>
        private byte[] _certificateBytes;

        /// <summary>
        /// The password for the certificate private key.
        /// </summary>
        private string _certificatePassword;

        /// <summary>
        /// Gets or sets a value indicating whether encryption is required.
        /// </summary>
        private bool _encrypt;

        /// <summary>
        /// By default, printing and copying are permitted. This can be replaced through
        /// EncryptionPermissions.
        /// </summary>
        private int _encryptionPermissions = PdfWriter.ALLOW_PRINTING | PdfWriter.ALLOW_COPY;

        /// <summary>
        /// This is passed to SetEncryption as the strength flag. It can be replaced through
        /// EncryptionStrength.
        /// </summary>
        private bool _encryptionStrength = PdfWriter.STRENGTH128BITS;

        /// <summary>
        /// The encryption password.
        /// </summary>
        private string _encryptionPassword;

        /// <summary>
        /// Is the font embedded?
        /// </summary>
        private bool _fontEmbedded = true;

        /// <summary>
        /// The font encoding.
        /// </summary>
        private string _fontEncoding = "Identity-H";

        /// <summary>
        /// The font file.
        /// </summary>
        private string _fontFile;

        /// <summary>
        /// Gets or sets the logging provider.
        /// </summary>
        public ILoggingProvider LoggingProvider { get; set; }

        /// <summary>
        /// This is the appearance passed to SetCrypto. A string parameter is turned into a PdfName.
        /// </summary>
        private PdfName _pdfSignatureAppearance = PdfSignatureAppearance.WincerSigned;

        /// <summary>
        /// The report options.
        /// </summary>
        public CreateReportOptions Options { get; set; }

        /// <summary>
        /// The file name of the xfdf transformation.
        /// </summary>
        private string _xfdfTransformationFile = "UpdateReportXfdfIds.xslt";

        /// <summary>
        /// The XSLT settings to use.
        /// </summary>
        private XsltSettings _xsltSettings = XsltSettings.TrustedXslt;

        /// <summary>
        /// The installation directory of the plugin.
        /// </summary>
        private string _installDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The type of transformation to perform
        /// </summary>
        private TransformationType _transformationType;

        /// <summary>
        /// Does this PDF need a temporary stream?
        /// </summary>
        private bool _tempStreamRequired;

        /// <summary>
        /// The collection of all extra parameters.
        /// </summary>
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// The compiled transformations.
        /// </summary>
        private static readonly Dictionary<byte[], XslCompiledTransform> _transforms = new Dictionary<byte[], XslCompiledTransform>(new ByteComparer());

        /// <summary>
        /// The resource prefix (namespace) for the asian fonts.
        /// </summary>
        private string _asianFontsResourcePrefix = "update.PlugIns.Reporting.Pdf.AsianFonts";

        /// <summary>
        /// Guards the one-time registration of the asian fonts.
        /// </summary>
        private static readonly object _asianFontsLock = new object();

        /// <summary>
        /// Have the asian fonts been added to the resource search?
        /// </summary>
        private static bool _asianFontsLoaded;

        /// <summary>
        /// Creates the report.
        /// </summary>
        /// <param name="inputXmlReader">The XML to transform.</param>
        /// <param name="outputStream">The output stream.</param>        
        public void CreateReport(XmlReader inputXmlReader, Stream outputStream)
        {
            try
            {
                // The defaults are stored in Options, so later calls on this instance reuse them.
                if (Options == null)
                {
                    // NOTE: just use default options if none are provided
                    // if no report template is provided the provider will just glue the XML declaration
                    // and the input XML together
                    Options = CreateDefaultOptions();
                }

                // This must come first, because the transformation type, the temporary-stream
                // decision and the sign and encrypt flags are all set here.
                AddAndCheckParameters(outputStream);

                Log(LogMessageSeverity.Information, string.Format("Creating PDF report {0}.", _transformationType));

                // Close on a WorkerStream does nothing, so the buffer stays readable for
                // CopyStream after the stamper has been closed.
                var internalOutput =
                    _tempStreamRequired
                        ? new WorkerStream() // allows outputStream to be closed without closing the internalOutput 
                        : outputStream;

                switch (_transformationType)
                    {
                        case TransformationType.Xslt:
                            ITextXsltTransformation(inputXmlReader, internalOutput);
                            break;
                        case TransformationType.Xfdf:
                            XfdfTransformation(inputXmlReader, internalOutput);
                            break;
                        default:
                            throw new NotSupportedException($"{typeof(TransformationType).Name} {_transformationType}");
                    }

                // This runs after the transformation has written the whole PDF and before the
                // buffer is copied out, because the stamper has to read the finished document.
                OptionalSignAndEncrypt(internalOutput);
                
                if (_tempStreamRequired)
                {
                    CopyStream(internalOutput, outputStream);
                }

            }
            catch (Exception ex)
            {
                // The error is logged, then rethrown with its original stack trace.
                Log(LogMessageSeverity.Error, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Performs an XSLT transformation of the input XML using the itext XslWorker/ITextHandler combination
        /// </summary>
        /// <param name="inputXmlReader">The input XML reader.</param>
        /// <param name="outputStream">The output stream.</param>
        [SuppressMessage("update.FxCop.NamingRules", "NC1005:MethodNaming")]
        private void ITextXsltTransformation(XmlReader inputXmlReader, Stream outputStream)
        {
            // A null or empty name means the input XML is used as iText XML without a stylesheet.
            var reportName = Options.ReportName;
            using (var xml = CreateITextXml(inputXmlReader, reportName))
            {
                var doc = new Document();

                var writer = PdfWriter.GetInstance(doc, outputStream);
                // This keeps the target stream open when the document closes, so it can be reread
                // for signing or encryption and the caller still owns it.
                writer.CloseStream = false;

                var handler = new ReportTextHandler(doc, writer);

                if (Options.EnableAsianFont)
                {                
                    // Adding to the resource search affects the whole process, so the assemblies
                    // are loaded and registered once across all instances, guarded by the static
                    // flag.
                    lock (_asianFontsLock)
                    {
                        if (!_asianFontsLoaded)
                        {
                            var asianFontsDLL = LoadAsianFontsAssembly("iTextAsian.dll");
                            var asianFontsCMapDLL = LoadAsianFontsAssembly("iTextAsianCmaps.dll");

                            BaseFont.AddToResourceSearch(asianFontsDLL);
                            BaseFont.AddToResourceSearch(asianFontsCMapDLL);
                            _asianFontsLoaded = true;
                        }
                    }
                }

                // When no font file is set, File.Exists is false and the handler keeps its own
                // default font.
                if (File.Exists(_fontFile))
                {
                    handler.DefaultFont = BaseFont.CreateFont(_fontFile, _fontEncoding, _fontEmbedded);
                }

                handler.Parse(xml);
            }
        }

        private Assembly LoadAsianFontsAssembly(string assemblyName)
        {
            if (string.IsNullOrWhiteSpace(assemblyName))
            {
                throw new ArgumentNullException("Assembly name cannot be null.");
            }

        
            var currentAssembly = Assembly.GetExecutingAssembly();

            // For example, "iTextAsian.dll" is looked up as
            // "update.PlugIns.Reporting.Pdf.AsianFonts.iTextAsian.dll".
            var resourceName = $"{_asianFontsResourcePrefix}.{assemblyName}";

            var assemblyResource = currentAssembly.GetManifestResourceNames()
                .Where(name => name == resourceName)
                .FirstOrDefault();

            if (assemblyResource == null)
            {
                throw new InvalidOperationException($"Assembly {assemblyName} not found. Unable to load asian font.");
            }

            using (Stream stream = currentAssembly.GetManifestResourceStream(assemblyResource))
            {
                try
                {
                    byte[] assemblyData = new byte[stream.Length];

                    stream.Read(assemblyData, 0, assemblyData.Length);

                    // The assembly is loaded from a byte image of the embedded resource, not from
                    // a file.
                    return Assembly.Load(assemblyData);

                }
                catch (Exception ex)
                {
                    Log(LogMessageSeverity.Error, ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform an XFDF transformation
        /// https://www.adobe.com/content/dam/Adobe/en/devnet/acrobat/pdfs/fdf_data_exchange_spec_v2.0.pdf
        /// To perform this transformation the XFDF standard file has to be present
        /// </summary>
        /// <param name="inputXmlReader">The input XML reader.</param>
        /// <param name="outputStream">The output stream.</param>        
        private void XfdfTransformation(XmlReader inputXmlReader, Stream outputStream)
        {
            if (inputXmlReader == null)
            {
                throw new ArgumentNullException("inputXmlReader");
            }

            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            string reportName = Options.ReportName;

            // Only null is rejected here. An empty name is passed on to OpenResource.
            if (reportName == null)
            {
                throw new ArgumentNullException(
                    string.Empty,
                    "The report name must not be null or empty for XFDF reports. Please specify the PDF template name.");
            }            

            var resourceProvider = Options.ResourceProvider;

            if (resourceProvider == null)
            {
                throw new InvalidOperationException("No resource provider has been specified for creating the XFDF report.");
            }
                        
            PdfStamper stamper = null;
            try
            {
                Log(LogMessageSeverity.Debug, string.Format("Opening PDF template '{0}' from plugin host.", reportName));

                using (var stream = resourceProvider.OpenResource(reportName))
                {
                    stamper = new PdfStamper(new PdfReader(stream), outputStream);

                    // create the xfdf data
                    var xml = ReadXmlPlusXmlDeclaration(CreateXfdfXml(inputXmlReader));

                    // The text is encoded as UTF-16 for the XFDF reader.
                    var xfdf = new XfdfReader(Encoding.Unicode.GetBytes(xml.ToString()));

                    stamper.AcroFields.SetFields(xfdf);
                    // This is set before the stamper is closed in the finally block, so the output
                    // stays open for OptionalSignAndEncrypt.
                    stamper.Writer.CloseStream = false;
                }
            }
            finally
            {
                if (stamper != null)
                {
                    stamper.Close();                
                }
            }
        }

        /// <summary>
        /// Checks the extra parameters.
        /// </summary>
        /// <param name="outputStream">The output stream.</param>
        private void AddAndCheckParameters(Stream outputStream)
        {
            // Defaults are copied first so that entries from Options.Parameters with the same key
            // overwrite them. _parameters is never cleared, so keys from an earlier call on the
            // same instance remain.
            if (DefaultParameters != null)
            {
                foreach (var parameter in DefaultParameters)
                {
                    _parameters[parameter.Key] = parameter.Value;
                }
            }

            if (Options.Parameters != null)
            {
                foreach (var parameter in Options.Parameters)
                {
                    _parameters[parameter.Key] = parameter.Value;
                }
            }

            if (Options.TargetMimeType != "application/pdf")
            {
                throw new NotSupportedException(string.Format("TargetMimeType '{0}' is not supported. Only TargetMimeType '{1}' is supported", Options.TargetMimeType, "application/pdf"));
            }

            // A certificate and its password must be given together. Either one on its own is
            // rejected, and giving neither is allowed.
            if (_parameters.ContainsKey(PlugInParameter.CertificateRaw.ToString())
                 != _parameters.ContainsKey(PlugInParameter.CertificatePassword.ToString()))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Both {0} *AND* {1} have to be specified.", PlugInParameter.CertificateRaw, PlugInParameter.CertificatePassword));
            }

            // Each field is passed as its own default, so a missing parameter keeps the field's
            // current value (its initializer on the first call).
            _transformationType = GetParameter(PlugInParameter.TransformationType, _transformationType);
            _fontFile = GetParameter(PlugInParameter.FontFile, _fontFile);
            // An empty or null font file is allowed and means no custom font. A name that is given
            // must exist.
            if (!string.IsNullOrEmpty(_fontFile) && !File.Exists(_fontFile))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Given font file {0} does not exist", PlugInParameter.FontFile),
                                            PlugInParameter.FontFile.ToString());
            }

            _certificatePassword = GetParameter(PlugInParameter.CertificatePassword, _certificatePassword);
            _encryptionPassword = GetParameter(PlugInParameter.EncryptionPassword, _encryptionPassword);
            _certificateBytes = GetParameter(PlugInParameter.CertificateRaw, _certificateBytes);
            _xsltSettings = GetParameter(PlugInParameter.XsltSettings, _xsltSettings);
            _encryptionPermissions = GetParameter(PlugInParameter.EncryptionPermissions, _encryptionPermissions);
            _encryptionStrength = GetParameter(PlugInParameter.EncryptionStrength, _encryptionStrength);
            _pdfSignatureAppearance = GetParameter(PlugInParameter.PdfSignatureAppearance, _pdfSignatureAppearance);
            _fontEncoding = GetParameter(PlugInParameter.FontEncoding, _fontEncoding);
            _fontEmbedded = GetParameter(PlugInParameter.FontEmbedded, _fontEmbedded);
            _xfdfTransformationFile = GetParameter(PlugInParameter.XfdfTransformationFile, _xfdfTransformationFile);
            _sign = _parameters.ContainsKey(PlugInParameter.CertificateRaw.ToString());
            _encrypt = _parameters.ContainsKey(PlugInParameter.EncryptionPassword.ToString());
            // Signing and encryption rewind and truncate the stream they work on, which needs
            // seeking, so a non-seekable target gets an in-memory buffer first. Without signing or
            // encryption nothing is reread, so any stream will do.
            _tempStreamRequired = !outputStream.CanSeek && (_sign || _encrypt);

            // special handling for installDir
            if (_installDir.EndsWith("exe\\"))
            {
                _installDir = _installDir.Remove(_installDir.Length - ("system\\exe\\".Length));
            }

            // This is added after the parameters have been read, so it is always present as a
            // stylesheet argument.
            _parameters["InstallDir"] = _installDir;
            Log(LogMessageSeverity.Debug, "Parameter 'InstallDir' == '{0}'", _installDir);

            // This must run before the transformation, because ITextXsltTransformation reads
            // EnableAsianFont from Options.
            Options.EnableAsianFont = GetParameter(PlugInParameter.EnableAsianFont, Options.EnableAsianFont);
        }

        /// <summary>
        /// Creates the iText XML.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="reportName">The report name.</param>
        /// <returns>
        /// The iText XML
        /// </returns>
        private XmlTextReader CreateITextXml(XmlReader xmlReader, string reportName)
        {
            XmlTextReader result;
            if (!string.IsNullOrEmpty(reportName))
            {
                Log(LogMessageSeverity.Debug, string.Format("Creating iText XML using XSLT transformation '{0}'.", reportName));
                result = Transform(xmlReader, reportName);
            }
            else
            {
                result = new XmlTextReader(new StringReader(ReadXmlPlusXmlDeclaration(xmlReader).ToString()));
            }
            return result;
        }

        /// <summary>
        /// Creates the XFDF xml.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <returns>The XFDF iText XML.</returns>        
        private XmlReader CreateXfdfXml(XmlReader xmlReader)
        {
            Log(LogMessageSeverity.Debug, string.Format("Creating XFDF XML using XSLT transformation '{0}'.", _xfdfTransformationFile));

            return Transform(xmlReader, _xfdfTransformationFile);
        }

        /// <summary>
        /// Optionally perform a signature and encryption operation on the input stream
        /// </summary>
        /// <param name="stream">A stream with the PDF bits.</param>
        private void OptionalSignAndEncrypt(Stream stream)
        {            
            if (!_sign && !_encrypt)
            {
                return;
            }

            PdfStamper stamper = null;
            try
            {
                // rewind the stream, in order to read from the beginning
                stream.Position = 0;             

                PdfReader pdfReader = new PdfReader(stream);
                // The stream can only be truncated here because the reader has already been built
                // from its contents. The stamper then writes the new PDF from offset zero.
                stream.SetLength(0); // the stamped PDF replaces the one just read
                stamper = _sign ?
                    PdfStamper.CreateSignature(pdfReader, stream, '\0') :
                    new PdfStamper(pdfReader, stream);
                 
                // Encryption and signing are only configured on the stamper at this point. The
                // file is written when the stamper is closed in the finally block.
                if (_encrypt)
                {
                    Encrypt(stamper);
                }

                if (_sign)
                {
                    Sign(stamper);
                }
            }
            finally
            {
                if (stamper != null)
                {
                    stamper.Close();
                }
            }         
        }

        /// <summary>
        ///  // sign (pdf) - see http://itextpdf.com/themes/keyword.php?id=212
        /// </summary>
        /// <param name="stamper">The pdfStamper.</param>
        private void Sign(PdfStamper stamper)
        {            
            Pkcs12Store pk12;
            using (MemoryStream stream = new MemoryStream(_certificateBytes))
            {
                pk12 = new Pkcs12StoreBuilder().Build();
                pk12.Load(stream, _certificatePassword.ToCharArray());
            }

            Log(LogMessageSeverity.Debug, "Signing PDF.");

            // first key entry is the signature, the others are the private key and the public key
            string alias = null;
            // If no alias is a key entry, alias is left at the last alias enumerated, or null if
            // the store is empty.
            var items = pk12.Aliases.GetEnumerator();
            while (items.MoveNext())
            {
                alias = (string)items.Current;
                if (pk12.IsKeyEntry(alias))
                {
                    break;
                }
            }

            var keyEntry = pk12.GetKey(alias);
            var chain = pk12.GetCertificateChain(alias);
            // The chain is copied from BouncyCastle store entries into the plain certificate array
            // that SetCrypto takes, keeping the store's order.
            var chainCerts = new X509Certificate[chain.Length];
            for (var i = 0; i < chain.Length; i++)
            {
                chainCerts[i] = chain[i].Certificate;
            }

            // No CRLs are passed.
            stamper.SignatureAppearance.SetCrypto(keyEntry.Key, chainCerts, null, _pdfSignatureAppearance);
        }

        /// <summary>
        /// Encrypts the document.
        /// </summary>
        /// <param name="stamper">The pdfStamper.</param>
        private void Encrypt(PdfStamper stamper)
        {
            Log(LogMessageSeverity.Debug, "Encrypting PDF.");
            
            var data = Encoding.ASCII.GetBytes(_encryptionPassword);
            // The same bytes serve as both the user password and the owner password.
            stamper.SetEncryption(data, data, _encryptionPermissions, _encryptionStrength);
        }

        /// <summary>
        /// Performs an XSLT transformation on the XML.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="reportName">Name of the report (xslt).</param>
        /// <returns>
        /// A transformed XML.
        /// </returns>
        private XmlTextReader Transform(XmlReader xmlReader, string reportName)
        {
            var resourceProvider = Options.ResourceProvider;

            if (resourceProvider == null)
            {
                throw new InvalidOperationException("No resource provider has been specified for creating the report.");
            }

            Log(LogMessageSeverity.Debug, string.Format("Retrieving XSLT transformation '{0}' from plugin host.", reportName));
            
            using (var stream = resourceProvider.OpenResource(reportName))
            {
                // The cache is keyed by the template's content, not its name. Identical content
                // under two names shares one compiled transform, and changed content under the
                // same name is compiled again. The static cache has no removal, so each distinct
                // template stays loaded for the life of the process.
                var hash = new MD5CryptoServiceProvider().ComputeHash(stream);

                XslCompiledTransform transform;

                // The cache is static and shared by all instances, so lookup, compilation and
                // insertion happen under one lock.
                lock (_transforms)
                {
                    if (!_transforms.TryGetValue(hash, out transform))
                    {
                        transform = new XslCompiledTransform();
                        // Hashing read the stream to its end, so it must be rewound before
                        // compiling. The resource stream therefore has to be seekable.
                        stream.Seek(0, SeekOrigin.Begin);

                        using (var reader = XmlReader.Create(stream))
                        {
                            // The settings and resolver take effect only when a template is first
                            // compiled. A cached transform keeps the settings of the call that
                            // compiled it, even if a later call passes different XsltSettings.
                            transform.Load(reader, _xsltSettings, new XmlUrlResolver());
                            _transforms.Add(hash, transform);
                        }
                    }
                }
                
                var args = new XsltArgumentList();
                foreach (var p in _parameters)
                {
                    // add extra parmaters (that are not "system" parameters)
                    if (!Enum.IsDefined(typeof(PlugInParameter), p.Key))
                    {
                        Log(LogMessageSeverity.Debug, "Add XsltArgument '{0}'='{1}'", p.Key, p.Value);
                        args.AddParam(p.Key, string.Empty, p.Value);
                    }
                }

                var output = new MemoryStream();
                var writer = new XmlTextWriter(output, null);
                if (transform != null)
                {
                    transform.Transform(xmlReader, args, writer);
                }

                output.Position = 0;
                return new XmlTextReader(output);
            }
        }

        /// <summary>
        /// Gets the parameter from the collection of parameters.
        /// </summary>
        /// <typeparam name="T"> Expected type of the parameter</typeparam>
        /// <param name="parameter">The parameter that should be retrieved.</param>
        /// <param name="defaultValue">The default value to return in case the parameter does not exist.</param>
        /// <returns> The value of the parameter if found, defaultValue otherwise. </returns>
        private T GetParameter<T>(PlugInParameter parameter, T defaultValue)
        {
            var parameterName = parameter.ToString();
            T value;
            object obj;
            if (_parameters.TryGetValue(parameterName, out obj))
            {
                // A stored null yields default(T), not defaultValue. For example, a null
                // FontEmbedded gives false, not true.
                if (obj == null)
                {
                    value = default(T);
                }
                else if (obj.GetType() == typeof(T))
                {
                    value = (T)obj;
                }
                else
                {
                    // Strings are converted: PdfName through its constructor, other types through
                    // XmlTools.ChangeType, for example "true" to a bool.
                    if (obj is string)
                    {
                        if (typeof(T) == typeof(PdfName))
                        {
                            obj = new PdfName((string)obj);
                            value = (T)obj;
                        }
                        else
                        {
                            value = (T)XmlTools.ChangeType((string)obj, typeof(T));        
                        }                        
                    }
                    else
                    {
                        value = obj.ConvertTo<T>();
                    }
                }
            }
            else
            {
                value = defaultValue;
            }

            // The two passwords are logged masked. All other values are logged as they are.
            var isSecret = parameter == PlugInParameter.CertificatePassword || parameter == PlugInParameter.EncryptionPassword;
            Log(LogMessageSeverity.Debug, "Parameter '{0}' == '{1}'", parameterName, isSecret ? (object)"***" : value);
            return value;
        }

        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        /// <param name="parameters">Parameters to replace in the message.</param>
        private void Log(LogMessageSeverity level, string message, params object[] parameters)
        {
            if (LoggingProvider != null)
            {
                LoggingProvider.Write(
                    GetType().FullName,
                    level,
                    string.Format(message, parameters));
            }
        }

        /// <summary>Copies all bytes from one stream into another</summary>
        /// <param name="tempStream">The temporary stream.</param>
        /// <param name="outputStream">The output stream.</param>
        private static void CopyStream(Stream tempStream, Stream outputStream)
        { 
            tempStream.Position = 0;
            // The whole buffer is read into one array after rewinding, so the output gets every
            // byte, including any written before the current position.
            var output = new byte[tempStream.Length];
            tempStream.Read(output, 0, output.Length);                

            outputStream.Write(output, 0, output.Length);
        }

        /// <summary>
        /// Reads directly from the XML reader and creates an XML string with adjusted XML declaration
        /// </summary>
        /// <param name="xmlReader">XMl reader</param>
        /// <returns>XML including xml declaration</returns>    
        private static StringBuilder ReadXmlPlusXmlDeclaration(XmlReader xmlReader)
        {
            var xmlInput = new StringBuilder();
            if (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    // An existing declaration is copied verbatim. MoveToContent then skips any
                    // nodes before the root, and only the root element is read.
                    xmlInput.AppendFormat("<?xml {0}?>\n", xmlReader.Value);

                    // skip the first node, since it is the declaration
                    xmlReader.MoveToContent();
                    xmlInput.Append(xmlReader.ReadOuterXml());
                }
                else
                {
                    // Without a declaration, a version 1.0 declaration is made up using the
                    // reader's quote character. Then every remaining top-level node is copied
                    // until EOF. An empty input returns an empty builder.
                    xmlInput.AppendFormat("<?xml version={0}1.0{0}?>\n", xmlReader.QuoteChar);

                    // write the first read node
                    do
                    {
                        xmlInput.Append(xmlReader.ReadOuterXml());
                    } 
                    while (!xmlReader.EOF);
                }
            }            
            return xmlInput;
        }


        /// <summary>
        /// Creates the options with default parameters.
        /// </summary>
        /// <returns>Create report options. </returns>
        private static CreateReportOptions CreateDefaultOptions()
        {
            return new CreateReportOptions();
        }
        
        /// <summary>
        /// Byte comparer.
        /// </summary>
        private class ByteComparer : IEqualityComparer<byte[]>
        {
            /// <summary>
            /// Determines whether the specified objects are equal.
            /// </summary>
            /// <param name="x">The first byte array to compare.</param>
            /// <param name="y">The second byte array to compare.</param>
            /// <returns>
            /// true if the specified objects are equal; otherwise, false.
            /// </returns>            
            public bool Equals(byte[] x, byte[] y)
            {
                // Two null arrays are equal. A null array and a non-null array are not.
                if (x == null || y == null) { return x == y; }
                if (x.Length != y.Length) return false;

                for (int i = 0; i < x.Length; i++)
                {
                    if (x[i] != y[i]) return false;
                }
                return true;
            }

            /// <summary>
            /// The hashing algorithm.
            /// </summary>
            /// <param name="obj"> The byte array to hash </param>
            /// <param name="length"> The length of the array </param>
            /// <returns>The hash of the byte array. </returns>
            private static int Hash(byte[] obj, int length)
            {
                int result = 0;
                for (int i = 0; i < length; i++)
                {
                    // Each byte shifts the earlier bits left by 6 before the XOR. For example, {1,
                    // 2} hashes to (1 << 6) ^ 2 = 66.
                    result = (result << 6) ^ obj[i];
                }

                return result;
            }

            /// <summary>
            /// Gets the hash code.
            /// </summary>
            /// <param name="obj">The byte array.</param>
            /// <returns>The hash code.</returns>            
            public int GetHashCode(byte[] obj)
            {
                return Hash(obj, obj.Length);
            }
        }

        /// <summary>
        /// A memory stream that cannot be closed.
        /// </summary>
        private class WorkerStream : MemoryStream
        {
            /// <summary>
            /// Closes the memory stream.
            /// </summary>
            public override void Close()
            {
                // don't close
            }
        }
    }
}
