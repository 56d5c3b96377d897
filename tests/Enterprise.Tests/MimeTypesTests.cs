/*
 * Tests the mime type table built from settings, lookups in both directions, and the helpers that
 * compare content types and read Accept headers. The settings reach BuildMimeTypes through an
 * IXmlSettingsProvider service set on a hosting environment that exists only around the build. The
 * lookups made afterwards still see the table.
 */
using System.Xml;
using update.Lib;
using update.Lib.ComponentModel;
using update.Lib.Contracts.Services;
using update.Lib.Settings;
using Xunit;

namespace Enterprise.Tests
{
    public class MimeTypesTests
    {
        [Fact]
        public void MimeTypesOfTheSettingsAreFoundByExtensionAndBack()
        {
            var document = new XmlDocument();
            document.LoadXml("<settings><update.lib><MimeTypes>" +
                             "<MimeType contentType='application/pdf' extension='.pdf'/>" +
                             "<MimeType contentType='image/svg+xml' extension='.svg'/>" +
                             "</MimeTypes></update.lib></settings>");
            HostingEnvironment.Create();
            try
            {
                // The settings element is registered as the XML settings provider before the build
                // runs.
                Application.Current.Set(new Service { Id = typeof(IXmlSettingsProvider), Instance = new XmlSettings(document.DocumentElement, "settings.xml") });
                MimeTypes.BuildMimeTypes(false, true);
            }
            finally
            {
                HostingEnvironment.Dispose();
            }

            // The extension is taken from a full path containing spaces and matched without regard
            // to case, so .PDF finds the .pdf entry; lookup by content type ignores case as well.
            Assert.Equal("application/pdf", MimeTypes.GetMimeType(@"C:\Reports\Offer 42.PDF"));
            Assert.Equal(".svg", MimeTypes.GetExtension("Image/SVG+xml"));
            // An unknown extension and a name without any extension both give null.
            Assert.Null(MimeTypes.GetMimeType("notes.unknown"));
            Assert.Null(MimeTypes.GetMimeType("README"));
            Assert.Equal(".csv", MimeTypes.GetExtension(".csv text/csv"));
        }

        [Fact]
        public void ContentTypesAreComparedByKindAndAcceptHeadersAreRead()
        {
            // Parameters such as charset are ignored. The JSON types count as one kind, and so do
            // text/xml and the +xml types, while JSON and XML differ; null never matches.
            Assert.True(MimeTypes.AreEquivalent("application/json; charset=utf-8", "text/json"));
            Assert.True(MimeTypes.AreEquivalent("text/xml", "application/atom+xml"));
            Assert.False(MimeTypes.AreEquivalent("application/json", "application/xml"));
            Assert.False(MimeTypes.AreEquivalent(null, "text/html"));
            Assert.True(MimeTypes.IsXml("application/soap+xml; charset=utf-8"));
            Assert.False(MimeTypes.IsPlainXml("application/soap+xml"));
            Assert.True(MimeTypes.Accepts("text/html, application/xhtml+xml", "text/html"));
            Assert.True(MimeTypes.AcceptsEverything("text/html, */*; q=0.8"));
            Assert.Equal("text/html", MimeTypes.AcceptToContentType("Text/HTML; q=0.9, */*"));
            Assert.Null(MimeTypes.AcceptToContentType("*/*"));
            Assert.True(MimeTypes.IsMultipartFormData("multipart/form-data; boundary=x"));
        }
    }
}
