/*
 * Builds PDFs from iText XML, XSLT and XFDF input through the reporting plug-in and reads them
 * back to check text, layout, barcodes, form fields, encryption and signature. CreateReport drives
 * CorePlugIn with a Host over a per-test resources folder, where tests place stylesheets and
 * forms, and passes name/value pairs as report parameters. PageText gathers a page's content
 * stream together with every form XObject drawn on it, so text in headers and footers can be found
 * too. The last test instead starts a hosting environment from a plug-ins section and runs the PDF
 * transformer it provides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using PlugInHost;
using SkiaSharp;
using update.Crm.Core.Contracts;
using update.Lib.ComponentModel;
using update.Lib.Contracts.Export;
using update.Lib.Contracts.Reporting;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.PlugIns.Reporting.Pdf;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The PDF reporting plug-in (009) through its two entries: CorePlugIn as the CRM host calls it (resources
    /// from a folder of the test's own), and PdfTransformer as an update.Lib host finds it. The PDFs are read
    /// back with iText's PdfReader.
    /// </summary>
    public class ReportingPdfTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own folder, made in the
        /// constructor and removed with its contents in Dispose.
        /// </summary>
        private readonly string _resources = Path.Combine(Path.GetTempPath(), "ReportingPdfTests-" + Guid.NewGuid().ToString("N"));

        public ReportingPdfTests()
        {
            Directory.CreateDirectory(_resources);
        }

        public void Dispose()
        {
            Directory.Delete(_resources, true);
        }

        [Fact]
        public void ITextXmlGetsHeadersFootersPageNumbersAndBarcodes()
        {
            // show='odd' puts the header on pages 1 and 3 only. The footer, with page count and
            // date, appears on all three pages created by the two newpage elements.
            byte[] pdf = CreateReport(
                "<itext>" +
                "<header show='odd' border='box'><text x='0' y='-20'>Kopf</text><pageno x='400' y='-20'/></header>" +
                "<footer><pagecount x='0' y='-20'/><datetime x='100' y='-20' format='yyyy-MM-dd'/></footer>" +
                "<chapter numberdepth='0'><title>Barcodes</title>" +
                "<barcode type='barcode39'>ART-4711</barcode><barcode type='barcode128' codetype='code128'>Angebot 42</barcode>" +
                "<barcode type='barcodeean' codetype='ean13'>4006381333931</barcode><barcode type='barcodeinter25'>41256789</barcode>" +
                "<barcode type='barcodepostnet' codetype='postnet'>80331</barcode><barcode type='barcodepostnet' codetype='planet'>12345678901</barcode>" +
                "<barcode type='barcodepdf417'>Angebot 42</barcode><barcode type='barcodedatamatrix'>Angebot 42</barcode>" +
                "<barcode type='barcodecodebar'>A4711A</barcode></chapter>" +
                "<barcode type='barcodeeansupp'><ean type='barcodeean' codetype='ean13'>4006381333931</ean><supp type='barcodeean' codetype='supp5'>54321</supp></barcode>" +
                "<newpage/><paragraph>Seite zwei</paragraph><newpage/><paragraph>Seite drei</paragraph>" +
                "</itext>", null);

            var reader = new PdfReader(pdf);
            Assert.Equal(3, reader.NumberOfPages);
            string[] pages = Enumerable.Range(1, 3).Select(page => PageText(reader, page)).ToArray();
            // Text is drawn as literal strings followed by the Tj operator, so "(Kopf)Tj" means
            // the header text was drawn on that page.
            Assert.Contains("(Kopf)Tj", pages[0]);
            // pageno prints the current page's number, so page 1 shows "(1)Tj".
            Assert.Contains("(1)Tj", pages[0]);
            Assert.DoesNotContain("(Kopf)Tj", pages[1]);
            Assert.Contains("(Kopf)Tj", pages[2]);
            Assert.Contains("(3)Tj", pages[1]); // the page count, in the footer of every page
            // The datetime element's yyyy-MM-dd format is compared with today's date on this
            // machine.
            Assert.Contains("(" + DateTime.Now.ToString("yyyy-MM-dd") + ")Tj", pages[1]);
            Assert.Contains("(Seite zwei)Tj", pages[1]);

            // ten barcodes, the header and the footer on page 1; PDF417 (a JPEG) has light modules
            PdfDictionary xObjects = reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
            // Nine barcodes in the chapter plus the EAN with supplement after it make ten; the
            // header and footer forms bring the count to twelve.
            Assert.Equal(12, xObjects.Keys.Count);
            // The PDF417 is the only XObject filtered with DCTDecode, that is, stored as JPEG;
            // Single fails if there are none or several.
            var pdf417 = xObjects.Keys.Select(name => (PrStream)PdfReader.GetPdfObject(xObjects.Get(name)))
                .Single(stream => PdfName.Dctdecode.Equals(stream.Get(PdfName.Filter)));
            // The raw stream bytes are the JPEG file itself, so SkiaSharp decodes them directly; a
            // pixel with red above 128 shows the image is not all dark.
            SKBitmap bitmap = SKBitmap.Decode(PdfReader.GetStreamBytesRaw(pdf417));
            Assert.Contains(bitmap.Pixels, pixel => pixel.Red > 128);
        }

        [Fact]
        public void ITextXmlGetsThePageCountAndDateInTheBodyAndAnIndentedSupplementBarcode()
        {
            // Here pagecount and datetime sit inside a paragraph instead of a header.
            // Whitespace-only text nodes also lie between the barcode's ean and supp children, and
            // the report must still be built.
            byte[] pdf = CreateReport(
                "<itext><paragraph>Seiten: <pagecount/> Datum: <datetime font='Helvetica' format='yyyy-MM-dd'/></paragraph>\n" +
                "<barcode type='barcodeeansupp'>\n  <ean type='barcodeean' codetype='ean13'>4006381333931</ean>\n" +
                "  <supp type='barcodeean' codetype='supp5'>54321</supp>\n</barcode>\n" +
                "<newpage/><paragraph>Seite zwei</paragraph></itext>", null);

            var reader = new PdfReader(pdf);
            Assert.Equal(2, reader.NumberOfPages);
            string page = PageText(reader, 1);
            // Page 1 already shows 2, the count of all pages, although the second page follows it.
            Assert.Contains("(2)Tj", page);
            Assert.Contains("(" + DateTime.Now.ToString("yyyy-MM-dd") + ")Tj", page);
        }

        [Theory]
        [InlineData("<!-- Angebot 42 --><itext><paragraph>Angebot 42</paragraph></itext>")]
        [InlineData("<?xml version='1.0'?>\n<!-- Angebot 42 -->\n<itext><paragraph>Angebot 42</paragraph></itext>")]
        public void ITextXmlMayStartWithACommentOrADeclaration(string xml)
        {
            // The input reaches CorePlugIn as an XmlReader; a leading comment, or a declaration
            // followed by a comment, must still leave itext as the root that is read.
            Assert.Contains("(Angebot 42)Tj", PageText(new PdfReader(CreateReport(xml, null)), 1));
        }

        [Fact]
        public void ReportNameIsAnXsltFromTheResourcesWithTheParametersAsArguments()
        {
            // The stylesheet declares Company as a parameter and matches /offer; the report
            // parameter of the same name fills $Company.
            File.WriteAllText(Path.Combine(_resources, "offer.xslt"),
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:param name='Company'/>" +
                "<xsl:template match='/offer'><itext><paragraph>Angebot von <xsl:value-of select='$Company'/> an <xsl:value-of select='customer'/></paragraph></itext></xsl:template>" +
                "</xsl:stylesheet>");

            // With a report name, the input XML is data for the named stylesheet, and the
            // stylesheet's output is what becomes the PDF.
            byte[] pdf = CreateReport("<offer><customer>Muster GmbH</customer></offer>", "offer.xslt", "Company", "Contoso");

            Assert.Contains("(Angebot von Contoso an Muster GmbH)Tj", PageText(new PdfReader(pdf), 1));
        }

        [Fact]
        public void XfdfFillsTheFormThatReportNameNames()
        {
            // An A5 form with one text field named Customer is written into the resources folder,
            // where the report name finds it.
            var form = new Document(PageSize.A5);
            using (var stream = File.Create(Path.Combine(_resources, "form.pdf")))
            {
                PdfWriter writer = PdfWriter.GetInstance(form, stream);
                form.Open();
                form.Add(new Paragraph("Kunde:"));
                writer.AddAnnotation(new TextField(writer, new Rectangle(100, 500, 350, 520), "Customer").GetTextField());
                form.Close();
            }

            // UpdateReportXfdfIds.xslt, shipped beside the plug-in, comes through the host
            byte[] pdf = CreateReport(
                "<?xml version='1.0' encoding='utf-8'?><xfdf xmlns='http://ns.adobe.com/xfdf/'><fields>" +
                "<field name='Customer'><value>Müller GmbH, München</value></field></fields></xfdf>",
                "form.pdf", "TransformationType", "Xfdf");

            // The value with non-ASCII letters comes back unchanged from the filled field.
            Assert.Equal("Müller GmbH, München", new PdfReader(pdf).AcroFields.GetField("Customer"));
        }

        [Fact]
        public void EncryptsAndSignsInPlace()
        {
            // A freshly generated PKCS#12 with its own password, passed to the report as raw
            // bytes.
            byte[] certificate = CreatePkcs12("p12-secret");
            byte[] pdf = CreateReport("<itext><paragraph>Vertraulich</paragraph></itext>", null,
                "EncryptionPassword", "geheim", "EncryptionPermissions", PdfWriter.ALLOW_PRINTING, "EncryptionStrength", true,
                "CertificateRaw", certificate, "CertificatePassword", "p12-secret");

            // one PDF, the stamped one, not the plain one with the stamped one behind it
            Assert.Equal(1, CountOf(pdf, "%PDF-"));
            // Opening without a password fails, so the document needs a password even to be read.
            Assert.Throws<BadPasswordException>(() => new PdfReader(pdf));
            var reader = new PdfReader(pdf, Encoding.ASCII.GetBytes("geheim"));
            Assert.True(reader.IsEncrypted());
            // Masking to the print and copy bits shows that printing is allowed and copying is
            // not.
            Assert.Equal(PdfWriter.ALLOW_PRINTING, reader.Permissions & (PdfWriter.ALLOW_PRINTING | PdfWriter.ALLOW_COPY));
            Assert.Contains("(Vertraulich)Tj", PageText(reader, 1));
            string signature = reader.AcroFields.GetSignatureNames().Cast<string>().Single();
            // The signature covers the whole file, so nothing was appended after signing, and it
            // verifies with the certificate embedded in it.
            Assert.True(reader.AcroFields.SignatureCoversWholeDocument(signature));
            Assert.True(reader.AcroFields.VerifySignature(signature).Verify());

            // A certificate without its password is refused with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => CreateReport("<itext/>", null, "CertificateRaw", certificate));
        }

        [Fact]
        public void PdfTransformerFromThePlugInsCollectionWritesApplicationPdf()
        {
            var section = new XmlDocument();
            // The PlugIn element's children are the plug-in's settings, here EncryptionPassword.
            // The Parameters element beside it becomes the transform's parameters element.
            section.LoadXml("<PlugIns><PlugIn type='update.PlugIns.Reporting.Pdf.PlugIn, update.PlugIns.Reporting.Pdf'>" +
                            "<EncryptionPassword>geheim</EncryptionPassword></PlugIn>" +
                            "<Parameters><EncryptionPermissions>4</EncryptionPermissions></Parameters></PlugIns>");
            var environment = new DefaultHostingEnvironment();
            ((PlugInsCollection)environment.PlugIns).Add(section.DocumentElement.CreateNavigator());
            environment.Init(null);
            try
            {
                // The transformer is created from the service id string "Transformers/Pdf" through
                // the environment's service factory.
                var transformer = (ITransformer)environment.Services.Get<IServiceFactory>().CreateInstance("Transformers/Pdf");
                var pdf = new MemoryStream();
                var output = new StreamOutput(pdf);
                transformer.Transform(new TransformationRequest
                {
                    Input = new StreamInput("application/xml", new MemoryStream(Encoding.UTF8.GetBytes("<itext><paragraph>Angebot 42</paragraph></itext>"))),
                    Output = output,
                    ParametersElement = (XmlElement)section.DocumentElement.LastChild,
                    Command = new ReportCommand() // without $IsAsianFontEnabled
                });

                // The transformer sets the content type on the output it was given.
                Assert.Equal("application/pdf", output.ContentType);
                var reader = new PdfReader(pdf.ToArray(), Encoding.ASCII.GetBytes("geheim")); // the plug-in's setting
                Assert.Equal(4, reader.Permissions & (PdfWriter.ALLOW_PRINTING | PdfWriter.ALLOW_COPY)); // the parameters element's
                Assert.Contains("(Angebot 42)Tj", PageText(reader, 1));
            }
            finally
            {
                environment.Dispose();
            }
        }

        /// <summary>
        /// Each call builds a fresh Host over the resources folder and a fresh CorePlugIn, so no
        /// state carries over between reports. Parameters come as name, value, name, value:
        /// ("TransformationType", "Xfdf") gives Parameters["TransformationType"] = "Xfdf". An odd
        /// count throws IndexOutOfRangeException on the missing value.
        /// </summary>
        private byte[] CreateReport(string xml, string reportName, params object[] parameters)
        {
            var host = new Host(_resources);
            var plugIn = new CorePlugIn();
            plugIn.InitializePlugIn(host, null);
            // The host serves both as the plug-in's host and as its resource provider, so report
            // names are looked up in the resources folder.
            var options = new CreateReportOptions { ReportName = reportName, ResourceProvider = host, TargetMimeType = CorePlugIn.PdfMimeType };
            for (int i = 0; i < parameters.Length; i += 2)
                options.Parameters[(string)parameters[i]] = parameters[i + 1];

            var output = new MemoryStream();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                plugIn.CreateReport(reader, output, options);
            return output.ToArray();
        }

        /// <summary>The content of a page and of the forms (header, footer, page count) drawn on it.</summary>
        private static string PageText(PdfReader reader, int page)
        {
            // ASCII decoding keeps operators and plain text readable, while any byte above 127
            // becomes '?'.
            var text = new StringBuilder(Encoding.ASCII.GetString(reader.GetPageContent(page)));
            AppendForms(reader.GetPageN(page).GetAsDict(PdfName.Resources), text);
            return text.ToString();
        }

        /// <summary>
        /// Walks a resources dictionary's XObjects and appends only those whose Subtype is Form, so
        /// images such as barcodes are skipped. Forms can hold forms of their own, so the method
        /// recurses into each form's resources. A null resources or XObject dictionary ends that
        /// branch.
        /// </summary>
        private static void AppendForms(PdfDictionary resources, StringBuilder text)
        {
            PdfDictionary xObjects = resources?.GetAsDict(PdfName.Xobject);
            foreach (PdfName name in xObjects?.Keys ?? Enumerable.Empty<PdfName>())
            {
                var form = PdfReader.GetPdfObject(xObjects.Get(name)) as PrStream;
                if (form != null && PdfName.Form.Equals(form.Get(PdfName.Subtype)))
                {
                    text.Append(Encoding.ASCII.GetString(PdfReader.GetStreamBytes(form)));
                    AppendForms(form.GetAsDict(PdfName.Resources), text);
                }
            }
        }

        private static int CountOf(byte[] data, string value)
        {
            string text = Encoding.ASCII.GetString(data);
            int count = 0;
            // The search resumes one character after each match, so overlapping matches count too;
            // for "%PDF-" this makes no difference.
            for (int i = text.IndexOf(value, StringComparison.Ordinal); i >= 0; i = text.IndexOf(value, i + 1, StringComparison.Ordinal))
                count++;
            return count;
        }

        /// <summary>A self-signed certificate with its key, as PKCS#12.</summary>
        private static byte[] CreatePkcs12(string password)
        {
            var random = new SecureRandom();
            var keyPairGenerator = new RsaKeyPairGenerator();
            // A 1024-bit RSA key pair; its private key both signs the certificate, whose issuer
            // and subject are the same name, and later signs the PDF.
            keyPairGenerator.Init(new KeyGenerationParameters(random, 1024));
            AsymmetricCipherKeyPair keyPair = keyPairGenerator.GenerateKeyPair();
            var name = new X509Name("CN=Report Signer");
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.One);
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // Valid from a day before to a day after now, in UTC, so the signing time falls inside
            // the validity period.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(keyPair.Public);
            X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            // The key and a chain of just this one certificate are stored under the alias
            // "signer"; the password protects the saved store.
            store.SetKeyEntry("signer", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, password.ToCharArray(), random);
                return stream.ToArray();
            }
        }

        /// <summary>A report command whose report has no arguments.</summary>
        private sealed class ReportCommand : IReportCommand, IReport
        {
            /// <summary>
            /// Report returns this same object, so the command doubles as its report; its
            /// dictionaries are empty and its other collections null.
            /// </summary>
            public IReport Report => this;
            public IDictionary<string, object> ArgumentValues { get; } = new Dictionary<string, object>();
            public IDictionary<string, object> DefaultArgumentValues { get; } = new Dictionary<string, object>();
            public IDictionary<string, IReportArgument> Arguments { get; } = new Dictionary<string, IReportArgument>();
            public IOutput Output { get; set; }
            public IServiceLocator Services => null;
            public string ContentType { get; set; }
            public Encoding Encoding { get; set; }
            public IDictionary<string, IReportDataSource> DataSources => null;
            public IDictionary<string, XmlElement> DataSourceParameters => null;
            public IList<IReportDataSourceOutput> DataSourceOutputs => null;
            public IList<IReportTransformation> Transformations => null;
            public XmlElement OutputTemplateElement { get; set; }
            public event EventHandler<ReportCommandEventArgs> PreExecute { add { } remove { } }
            public event EventHandler<ReportCommandEventArgs> PostExecute { add { } remove { } }
            /// <summary>
            /// Execute and the factory methods throw NotSupportedException, so a transform that
            /// called them would fail the test.
            /// </summary>
            public void Execute() => throw new NotSupportedException();
            public void Dispose() { }
            public IReportCommand CreateCommand(IServiceLocator services) => throw new NotSupportedException();
            public IReportArgument CreateArgument(string name, object defaultValue) => throw new NotSupportedException();
            public IReportTransformation CreateTransformation(ServiceId serviceId, XmlElement parametersElement) => throw new NotSupportedException();
            public IReportDataSourceOutput CreateDataSourceOutput(string dataSourceId, string id) => throw new NotSupportedException();
        }
    }
}
