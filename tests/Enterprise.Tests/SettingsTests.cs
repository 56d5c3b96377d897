using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using update.Lib.ComponentModel;
using update.Lib.Contracts;
using update.Lib.Contracts.Exceptions;
using update.Lib.Contracts.Services;
using update.Lib.Cryptography;
using update.Lib.Settings;
using Xunit;

namespace Enterprise.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own empty folder
        /// under the temp path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Deletes recursively because the tests leave files behind in the folder.
            Directory.Delete(_folder, true);
        }

        private string Write(string name, string content)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void GlobalSettingsReadTheApplicationsSettingsFileWithItsIncludes()
        {
            Write("localization.xml", "<Localization><Culture>de-DE</Culture></Localization>");
            // The XInclude href is relative, so localization.xml must sit in the same folder as
            // settings.xml.
            string path = Write("settings.xml",
                "<settings xmlns:xi='http://www.w3.org/2001/XInclude'><update.lib>" +
                "<xi:include href='localization.xml'/>" +
                "<XslTransformation><EnableScript>true</EnableScript></XslTransformation>" +
                "<ExceptionSettings><EnableStackTrace>TRUE</EnableStackTrace></ExceptionSettings>" +
                "<WebSecuritySettings><DisableHSTS>true</DisableHSTS><DisableCookieSameSiteFlag>no</DisableCookieSameSiteFlag></WebSecuritySettings>" +
                "</update.lib></settings>");

            XmlSettings settings = new DefaultXmlFileSettingsManager().TryLoad(path);
            Assert.Equal(path, settings.Location);
            // The environment has to exist before Application.Current can take the settings
            // provider.
            HostingEnvironment.Create();
            try
            {
                // GlobalSettings is expected to read every value below through this registered
                // IXmlSettingsProvider.
                Application.Current.Set(new Service { Id = typeof(IXmlSettingsProvider), Instance = settings });

                Assert.Equal("de-DE", GlobalSettings.CultureInfo.Name);
                Assert.Equal("de-DE", GlobalSettings.CultureInfoInvariantFallback.Name);
                Assert.True(GlobalSettings.XslTransformationSettings.EnableScript);
                // EnableDocumentFunction is not in the file, so it keeps its default of false.
                Assert.False(GlobalSettings.XslTransformationSettings.EnableDocumentFunction);
                // Upper-case "TRUE" still reads as true, and "no" for the SameSite flag reads as
                // false.
                Assert.True(GlobalSettings.ExceptionSettings.EnableStackTrace);
                Assert.True(GlobalSettings.WebSecuritySettings.DisableHsts);
                Assert.False(GlobalSettings.WebSecuritySettings.DisableCookieSameSiteFlag);
            }
            finally
            {
                // In finally so a failed assertion does not leave the environment set for later
                // tests.
                HostingEnvironment.Dispose();
            }
        }

        [Fact]
        public void SettingsManagerReturnsNoSettingsForAMissingFileAndFailsOnABrokenOne()
        {
            var manager = new DefaultXmlFileSettingsManager();

            // A missing file yields null, while a malformed one throws a BusinessLogicException
            // wrapping the XmlException.
            Assert.Null(manager.TryLoad(Path.Combine(_folder, "missing.xml")));
            var error = Assert.Throws<BusinessLogicException>(() => manager.TryLoad(Write("broken.xml", "<settings>")));
            Assert.Equal(ErrorUids.Settings.Unspecified, error.ErrorUid);
            Assert.IsType<XmlException>(error.InnerException);
        }

        [Fact]
        public void DecryptXmlCommandDecryptsTheElementsEncryptedForItsKey()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<settings><Database><Password>s3cret</Password></Database></settings>");
            var element = (XmlElement)doc.SelectSingleNode("//Password");
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                // Encrypts under the key name "settings"; the command decrypts with the same RSA
                // instance.
                XmlEncryption.EncryptElement(element, rsa, "settings");
                Assert.DoesNotContain("s3cret", doc.OuterXml);

                // Runs inside the using block because the RSA key is disposed after it.
                new DecryptXmlCommand { Document = doc, Algorithm = rsa }.Execute();
            }

            // The decrypted document must match the original markup exactly.
            Assert.Equal("<settings><Database><Password>s3cret</Password></Database></settings>", doc.OuterXml);
        }
    }
}
