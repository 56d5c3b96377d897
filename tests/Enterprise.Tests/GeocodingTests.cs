/*
 * Runs the geocoding plug-in end to end. The constructor starts a Python HTTP server, reads the
 * address it prints and points the plug-in's BaseUrl at it before initialising it. Dispose
 * uninitialises the plug-in and kills the server. FindLocation loads the example request, sets its
 * batch flag and license, and returns the plug-in's response. Row flattens each location to
 * recId|score|latitude|longitude for comparison.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using PlugInHost;
using update.PlugIns.Geocoding.Azure;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The geocoding plug-in (007) as the CRM host calls it, on the example request (two known addresses,
    /// one unknown), against the Azure Maps stand-in (stubs/azure-maps) on a free port of 127.0.0.1.
    /// </summary>
    public class GeocodingTests : IDisposable
    {
        private const string Key = "test-key";
        /// <summary>
        /// Walks up from the test binaries' folder to the first one holding a stubs folder, where
        /// both the script and the example request are found.
        /// </summary>
        private static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        private readonly Process _standIn;
        private readonly PlugIn _plugIn = new PlugIn();

        public GeocodingTests()
        {
            // The script gets 0 and Key; as the wrong-key tests show, only requests carrying Key
            // as their license are located.
            var start = new ProcessStartInfo("python3", string.Format("\"{0}\" 0 {1}", Path.Combine(Root, "stubs", "azure-maps", "azure_maps.py"), Key))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            _standIn = Process.Start(start);
            _standIn.ErrorDataReceived += (sender, e) => { }; // its request log
            // Standard error is read asynchronously and discarded, so the server never blocks on a
            // full pipe.
            _standIn.BeginErrorReadLine();
            // Blocks until the server prints its first line, whose last space-separated word is
            // host:port.
            string listening = _standIn.StandardOutput.ReadLine(); // "listening on 127.0.0.1:PORT"

            var configuration = new XmlDocument();
            configuration.LoadXml("<configuration><BaseUrl>http://" + listening.Split(' ').Last() + "</BaseUrl></configuration>");
            // The plug-in is initialised only once BaseUrl is known, since the configuration
            // element is handed over in this call.
            _plugIn.InitializePlugIn(new Host("."), configuration.DocumentElement);
        }

        public void Dispose()
        {
            _plugIn.UnintializePlugIn();
            _standIn.Kill();
            _standIn.WaitForExit();
            _standIn.Dispose();
        }

        private static string FindRoot(string folder)
        {
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            return folder;
        }

        private XmlDocument FindLocation(string batch, string license)
        {
            var request = new XmlDocument();
            request.Load(Path.Combine(Root, "examples", "PlugInHost", "geocode-request.xml"));
            var settings = (XmlElement)request.SelectSingleNode("/FindLocationRequest/settings");
            settings.SetAttribute("batch", batch);
            XmlNode licenseNode = settings.SelectSingleNode("license");
            // A null license removes the license element entirely, which the plug-in rejects
            // before any call to the service.
            if (license == null)
                settings.RemoveChild(licenseNode);
            else
                licenseNode.InnerText = license;
            return _plugIn.FindLocation(request);
        }

        private static string Row(XmlNode location)
        {
            // Missing coordinates give empty text, so an address that was not located reads as
            // id|0||.
            return string.Join("|", location.Attributes["recId"].Value, location.Attributes["score"].Value,
                location.SelectSingleNode("latitude").InnerText, location.SelectSingleNode("longitude").InnerText);
        }

        [Theory]
        [InlineData("false", "/FindLocationResponse/location")]           // one search call an address
        [InlineData("true", "/FindLocationResponse/locations/location")]  // one batch call
        public void FindLocationLocatesTheKnownAddressesAndScoresTheUnknownZero(string batch, string path)
        {
            XmlNodeList locations = FindLocation(batch, Key).SelectNodes(path);

            // Both modes give the same rows: addresses 1 and 2 located with score 3, and address 3
            // unknown, with score 0 and no coordinates.
            Assert.Equal(new[] { "1|3|48.1374|11.5755", "2|3|48.2085|16.3731", "3|0||" },
                locations.Cast<XmlNode>().Select(Row).ToArray());
        }

        [Fact]
        public void CoordinatesHaveADecimalPointUnderAGermanCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, so the expected dot shows that the
            // coordinates are not written with the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XmlNode location = FindLocation("true", Key).SelectSingleNode("/FindLocationResponse/locations/location");
                Assert.Equal("1|3|48.1374|11.5755", Row(location));
            }
            finally
            {
                // Restored in finally, so the culture does not leak into later tests on this
                // thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ABatchThatTheServiceRefusesScoresEveryAddressZero()
        {
            // A refused batch still returns one location per address, each with score 0.
            Assert.Equal(new[] { "1|0||", "2|0||", "3|0||" },
                FindLocation("true", "wrong-key").SelectNodes("//location").Cast<XmlNode>().Select(Row).ToArray());
        }

        [Fact]
        public void TheSubscriptionKeyIsTheRequestsLicense()
        {
            // none: refused before any call; a wrong one: the service refuses it and nothing is located
            Assert.Equal("License key not found in XML.", Assert.Throws<Exception>(() => FindLocation("false", null)).Message);
            Assert.All(FindLocation("false", "wrong-key").SelectNodes("//location").Cast<XmlNode>(),
                location => Assert.Equal("0", location.Attributes["score"].Value));
        }
    }
}
