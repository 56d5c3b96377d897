/*
 * Locates, loads and prepares the application's XML settings file. Candidate paths come first from
 * settingsFile child nodes of the configured section and then from the settingsFile app setting;
 * each has environment variables expanded and, if relative, is rooted at the application
 * configuration file's directory. TryLoad either resolves an explicit location against
 * BaseDirectory or falls back to the first existing candidate. LoadSettings then parses the file,
 * applies XInclude, decrypts it in place and wraps the root element and path in XmlSettings. A
 * missing explicit file yields null, while invalid XML, failed decryption, or candidates that all
 * point at missing files raise BusinessLogicException.
 */
namespace update.Lib.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using update.Lib.Contracts;
    using update.Lib.Contracts.Annotations;
    using update.Lib.Contracts.Exceptions;
    using update.Lib.Contracts.Services;
    using update.Lib.Cryptography;
    using update.Lib.Extensions;
    using update.Lib.Logging;
    using update.Lib.Xml;

    public class DefaultXmlFileSettingsManager : IXmlFileSettingsManager
    {
        /// <summary>
        /// Cached result of BaseDirectory; null until the getter first runs.
        /// </summary>
        private string _baseDirectory;

        public DefaultXmlFileSettingsManager()
        {
            // Names the configuration section read by BuildSettingsFilePaths and
            // LoadDefaultSettings; it can be reassigned, but BaseDirectory keeps whatever it
            // computed first.
            Section = "update.net";
        }

        public string Section { get; set; }

        public string BaseDirectory
        {
            // Computed once and cached: the directory of the first candidate settings file that
            // exists, or else of the application configuration file; later file changes do not
            // refresh it.
            get
            {
                // baseDirectory not yet retrieved?
                if (_baseDirectory == null)
                {
                    // parse settings file paths from config and get file
                    var path = BuildSettingsFilePaths().FirstOrDefault(File.Exists) ?? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    _baseDirectory = Path.GetDirectoryName(path);
                }

                return _baseDirectory;
            }
        }

        public XmlSettings TryLoad(string location)
        {
            // With no location, only default settings that have a root node are returned,
            // otherwise null; LoadDefaultSettings can still throw when candidates exist but none
            // is on disk.
            if (string.IsNullOrEmpty(location))
            {
                var settings = LoadDefaultSettings();
                if (settings != null && settings.XmlRootNode != null)
                    return settings;

                return null;
            }

            // Example: "conf\settings.xml" with BaseDirectory "C:\app" becomes
            // "C:\app\conf\settings.xml"; rooted paths are used as given, and a null BaseDirectory
            // leaves the path relative to the working directory.
            var validLocation = Environment.ExpandEnvironmentVariables(location);
            if (Path.IsPathRooted(validLocation) == false)
            {
                var baseDirectory = BaseDirectory;
                if (baseDirectory != null)
                {
                    validLocation = Path.Combine(baseDirectory, validLocation);
                }
            }

            // Returns null rather than throwing when the resolved file does not exist.
            return LoadSettings(validLocation);
        }

        /// <summary>
        /// Lazy iterator: configuration is read again on every enumeration, and entries come in
        /// document order with the appSettings value last, so earlier entries win wherever callers
        /// take the first existing file.
        /// </summary>
        protected virtual IEnumerable<string> BuildSettingsFilePaths()
        {
            // get path from config
            var nodeSettings = ConfigurationManager.GetSection(Section) as XmlNode;
            if (nodeSettings != null)
            {
                var nodes = nodeSettings.SelectNodes("settingsFile");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        var path = node.InnerText;
                        // Empty settingsFile nodes are skipped instead of resolving to the base
                        // directory itself.
                        if (string.IsNullOrEmpty(path))
                            continue;

                        yield return ComplementSettingsFilePath(path);
                    }
                }
            }

            // compatibility: try old style: appSettings in configuration node
            // get path from config
            var settingsFile = ConfigurationManager.AppSettings.Get("settingsFile");
            if (!string.IsNullOrEmpty(settingsFile))
            {
                yield return ComplementSettingsFilePath(settingsFile);
            }
        }

        /// <summary>
        /// Three outcomes: the first existing candidate is loaded; if candidates exist but none is
        /// on disk, it throws and lists every path tried; with no candidates at all, the
        /// configuration section node itself becomes the settings, paired with the configuration
        /// file path.
        /// </summary>
        [CanBeNull]
        protected virtual XmlSettings LoadDefaultSettings()
        {
            // Materialized so one list serves both the existence check and the error message.
            var filePaths = BuildSettingsFilePaths().ToList();
            var filePath = filePaths.FirstOrDefault(File.Exists);
            if (filePath != null)
                return LoadSettings(filePath);

            if (filePaths.Count > 0)
            {
                // no file found -> throw exception
                throw new BusinessLogicException(
                    ErrorUids.Settings.Unspecified,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Missing file settings.xml!\r\n\r\nTried the following locations:\r\n{0}",
                        filePaths.Join("\r\n")));
            }

            // The cast yields null when the section is absent or its handler does not return an
            // XmlNode.
            return new XmlSettings(
                ConfigurationManager.GetSection(Section) as XmlNode,
                AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        }

        /// <summary>
        /// Order matters: the file is parsed, XInclude runs only on a document with a root element,
        /// and decryption runs last on the document as the include step left it.
        /// </summary>
        [CanBeNull]
        protected virtual XmlSettings LoadSettings(string location)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));

            // A missing file is not an error here; callers get null.
            if (!File.Exists(location))
                return null;

            var document = new XmlDocument();

            try
            {
                LoadXmlDocument(location, document);
            }
            catch (XmlException ex)
            {
                // XML syntax errors become a BusinessLogicException naming the file; other
                // exceptions from loading, such as I/O failures, pass through unchanged.
                throw new BusinessLogicException(
                    ErrorUids.Settings.Unspecified,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The settings file located at '{0}' is not a valid XML file.\nPlease make sure this file is a valid XML document!",
                        location),
                    ex);
            }

            if (document.DocumentElement != null)
                document.XInclude();

            var decryptDocumentCommand = new DecryptXmlCommand
            {
                Document = document
            };

            try
            {
                decryptDocumentCommand.Execute();
            }
            catch (Exception ex)
            {
                // Any exception from decryption is wrapped with the Cryptography error uid,
                // keeping the original as inner exception.
                throw new BusinessLogicException(
                    ErrorUids.Settings.Cryptography,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to decrypt settings file '{0}'.",
                        location),
                    ex);
            }

            return new XmlSettings(document.DocumentElement, location);
        }

        /// <summary>
        /// First tries a reader that parses DTDs and resolves external references; if that throws
        /// for any reason, it logs a warning and reloads with XmlDocument's default loading, whose
        /// exceptions propagate to LoadSettings.
        /// </summary>
        private static void LoadXmlDocument(string location, XmlDocument document)
        {
            try
            {
                var settings = new XmlReaderSettings
                {
                    XmlResolver = new XmlUrlResolver(),
                    DtdProcessing = DtdProcessing.Parse
                };

                using (var reader = XmlReader.Create(location, settings))
                {
                    document.Load(reader);
                }
            }
            catch (Exception ex)
            {
                Log.Current.Warning(LogFacilities.Default, @"Reading xml with DtdProcessing failed", ex);
                document.Load(location);
            }
        }

        /// <summary>
        /// Roots relative paths at the configuration file's directory rather than BaseDirectory,
        /// because BaseDirectory itself enumerates these paths and using it here would recurse;
        /// Assumes.NotNull fails if that directory is null.
        /// </summary>
        private static string ComplementSettingsFilePath(string path)
        {
            path = Environment.ExpandEnvironmentVariables(path);
            if (Path.IsPathRooted(path) == false)
            {
                string baseDirectory = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                Assumes.NotNull(baseDirectory);

                path = Path.Combine(baseDirectory, path);
            }

            return path;
        }
    }
}
