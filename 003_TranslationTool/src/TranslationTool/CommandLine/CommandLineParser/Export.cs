/*
 * Builds an ExportSettings object from an XML configuration file, letting command-line values from
 * CmdLineProcessor override some of the file's values. Callers must call LoadXmlDocument before
 * Validate or Parse, because both use the navigator it stores. Parse reads the output format and
 * export file path first, with a non-blank command-line value taking precedence, and turns the
 * path into an absolute one. It then hands each remaining section to a private reader for items,
 * languages, XML, designer and options. Each reader returns default values when its section is
 * absent and rethrows any parse failure as a plain Exception that carries only the original
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.Xml.XPath;
using TranslationTool.Enums;

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Used to parse config files of the export, which are defined in Utilizer
    /// </summary>
    public partial class Export : Parser
    {
        #region Private variables

        /// <summary>
        /// Full path to export configuration file
        /// </summary>
        private readonly string _exportXmlConfiguration;

        /// <summary>
        /// Full path to export configuration xsd
        /// </summary>
        private readonly string _exportXsd;

        /// <summary>
        /// Object of export configuration file for processing
        /// </summary>
        private XPathNavigator _configuration;

        /// <summary>
        /// Description of command line options
        /// </summary>
        private readonly CmdLineProcessor _processor;

        #endregion

        /// <summary>
        /// Assigns default paths and objects
        /// </summary>
        /// <param name="processor">Object for command line options description</param>
        public Export(CmdLineProcessor processor)
            : base()
        {
            // The processor supplies both the configuration file path and the command-line
            // overrides that Parse checks later.
            _processor = processor;

            // This path may be relative; LoadConfigurationFile tries it as given first and then
            // tries it again under the application base directory.
            _exportXmlConfiguration = _processor.ConfigFile;
            // The schema is looked up next to the executable, so its location does not depend on
            // the current working directory.
            _exportXsd = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportConfigFile.xsd");
        }

        /// <summary>
        /// Loads config file
        /// </summary>
        public void LoadXmlDocument()
        {
            // Until this runs, _configuration is null, and Validate or Parse would fail on it.
            _configuration = LoadConfigurationFile(_exportXmlConfiguration);
        }

        /// <summary>
        /// Validates config file
        /// </summary>
        public void Validate()
        {
            // LoadSchema throws FileNotFoundException when the XSD is not present in the base
            // directory.
            XmlSchemaSet xsdSchema = LoadSchema(_exportXsd);
            // ValidationEventHandler rethrows any validation exception it receives, so an invalid
            // document surfaces here as a thrown exception rather than only as a false return
            // value.
            _configuration.CheckValidity(xsdSchema, ValidationEventHandler);
        }

        /// <summary>
        /// Reads the given options from the config file
        /// </summary>
        /// <param name="logInfo">Log output</param>
        /// <returns>ExportSettings with read input</returns>
        public ExportSettings Parse(StringBuilder logInfo)
        {
            // The default constructor leaves every part null; the steps below fill in each part in
            // turn.
            var exportSettings = new ExportSettings();

            // The root is checked separately so that a missing root is reported under its own name
            // rather than as a missing Export node.
            if (_configuration.SelectSingleNode("TranslationTool") == null)
            {
                throw new XmlNodeNotFoundException(2, "TranslationTool");
            }

            // Every XPath in this class starts from the document root, so all lookups are absolute
            // paths under TranslationTool/Export.
            XPathNavigator config = _configuration.SelectSingleNode("TranslationTool/Export");
            if (config == null)
            {
                throw new XmlNodeNotFoundException(2, "Export");
            }

            // The raw Export section is logged before any value is parsed, so the log shows the
            // input even when a later step throws.
            logInfo.AppendLine("**Given configuration file for export**");
            logInfo.Append(config.InnerXml);
            logInfo.AppendLine();
            logInfo.AppendLine("***");

            // Output format
            if (string.IsNullOrWhiteSpace(_processor.Output))
            {
                // The Output node is only required when the command line gave no output format.
                XPathNavigator outputNode = _configuration.SelectSingleNode("TranslationTool/Export/Output");
                if (outputNode == null)
                {
                    throw new XmlNodeNotFoundException(2, "Output");
                }

                // The text content is taken as it is, with no trimming or case normalisation; the
                // later comparison with "XML" is exact.
                exportSettings.OutputFormat = outputNode.Value;
            }
            else
            {
                // A non-blank command-line value wins and is not checked against the configuration
                // file.
                exportSettings.OutputFormat = _processor.Output;
            }

            // Export file
            if (string.IsNullOrWhiteSpace(_processor.ExportFile))
            {
                // The ExportFile node follows the same precedence rule and is only required when
                // the command line omits the export file.
                XPathNavigator exportPathNode = _configuration.SelectSingleNode("TranslationTool/Export/ExportFile");
                if (exportPathNode == null)
                {
                    throw new XmlNodeNotFoundException(2, "ExportFile");
                }

                exportSettings.ExportFilePath = exportPathNode.Value;
            }
            else
            {
                exportSettings.ExportFilePath = _processor.ExportFile;
            }

            // The path is resolved whichever source it came from, so a relative path is taken from
            // the application base directory and not from the working directory.
            exportSettings.ExportFilePath = ToAbsoluteExportFilePath(exportSettings.ExportFilePath);
            // The whole document navigator is passed on, so the data source section is located
            // outside this class.
            exportSettings.DataSourceSettings = DataSourceSettings.GetDataSourceSettings(_configuration);

            // GetItemsToExport throws when no item is enabled, which stops parsing before the
            // language sections are read.
            exportSettings.Items = GetItemsToExport();
            exportSettings.ExportLanguages = GetLanguages();
            // The XML section is read for every output format; only the check below depends on the
            // format.
            exportSettings.XmlLanguages = GetXmlLanguages();

            // SourceLanguage stays -1 when the XML section or its SourceLanguage node is missing
            // or empty. A value of 0 is accepted and passes this check.
            if (exportSettings.OutputFormat == "XML"
                && exportSettings.XmlLanguages.SourceLanguage == -1)
            {
                throw new Exception("Source language node missing");
            }

            // The designer settings are read even when DesignerItems is false, so a malformed
            // Designer section still causes an error.
            exportSettings.DesignerSettings = GetDesignerSettings();
            // The options are read last; a missing Options section gives all-false options.
            exportSettings.ExportOptions = GetOptions();
           
            return exportSettings;
        }

        #region Private methods

        /// <summary>
        /// Reads the settings of the items, which should be exported
        /// </summary>
        /// <returns>An object with the settings of the options, which should be exported</returns>
        private ExportSettings.ItemsToExport GetItemsToExport()
        {
            // All three flags start as false, so a missing ItemsToExport section leads to the "No
            // item to export specified" error below.
            bool textTable = false;
            bool catalogs = false;
            bool designerItems = false;

            var itemsNode = _configuration.SelectSingleNode("TranslationTool/Export/ItemsToExport");
            if (itemsNode != null)
            {
                // A missing node yields "false", and the literal "false" skips parsing. Other text
                // goes to bool.Parse, which ignores case and surrounding whitespace, so " True "
                // enables the item, while an empty element throws a FormatException.
                string itemString = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/ItemsToExport/TextTable"), "false");
                if (itemString != "false")
                {
                    try
                    {
                        textTable = bool.Parse(itemString);
                    }
                    catch (Exception ex)
                    {

                        // The caller receives a base Exception that carries only the message of
                        // the parse error.
                        throw new Exception(ex.Message);
                    }

                }

                // This uses the same sentinel-then-parse pattern as TextTable for the Catalogs
                // flag.
                itemString = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/ItemsToExport/Catalogs"), "false");
                if (itemString != "false")
                {
                    try
                    {
                        catalogs = bool.Parse(itemString);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }

                // This uses the same pattern again for the Designer item flag.
                itemString = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/ItemsToExport/Designer"), "false");
                if (itemString != "false")
                {
                    try
                    {
                        designerItems = bool.Parse(itemString);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }
            }

            // At least one item must be true. For example, TextTable "true" with the other two
            // nodes absent passes this check.
            if (!textTable && !catalogs && !designerItems)
            {
                throw new Exception("No item to export specified");
            }

            // The three flags are passed to the constructor in the order text table, catalogs,
            // designer.
            return new ExportSettings.ItemsToExport(textTable, catalogs, designerItems);
        }

        /// <summary>
        /// Reads the available languages and the languages that should be exported 
        /// </summary>
        /// <returns>An object which contains the information about the used languages</returns>
        private ExportSettings.Languages GetLanguages()
        {
            // An empty string marks "not given", so an empty element is treated the same as a
            // missing one.
            string defaultValue = string.Empty;

            // -1 means "not given"; parsed values below 1 are rejected, so a real language can
            // never be -1.
            long targetLanguage = -1;
            long baseLanguage = -1;
            List<long> additionalLanguages = new List<long>();

            // All language reading, including the command-line target language, happens only when
            // the Languages section exists.
            var languagesNode = _configuration.SelectSingleNode("TranslationTool/Export/Languages");
            if (languagesNode != null)
            {
                string tLang;
                // Without a command-line target language, the value comes from the TargetLanguage
                // node, and it may stay -1 when that node is missing.
                if (string.IsNullOrWhiteSpace(_processor.TargetLanguage))
                {
                    // Get the target language from the config.xml file
                    tLang = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Languages/TargetLanguage"), defaultValue);
                    if (tLang != defaultValue)
                    {
                        try
                        {
                            // A value such as "0" throws inside the try block. The catch below
                            // rethrows it with the same message, "Number of target language".
                            targetLanguage = long.Parse(tLang);

                            if (targetLanguage < 1)
                            {
                                throw new Exception("Number of target language");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Format, overflow and range errors all leave here as a plain
                            // Exception.
                            throw new Exception(ex.Message);
                        }
                    }
                }
                else
                {
                    // The target language has been set via the command line.
                    try
                    {
                        // Convert.ToInt32 limits the command-line value to the int range, while
                        // the file value is parsed as a long; "3000000000" overflows here but
                        // would parse from the file.
                        targetLanguage = Convert.ToInt32(_processor.TargetLanguage);

                        if (targetLanguage < 1)
                        {
                            throw new Exception("Number of target language");
                        }
                    }
                    catch (Exception ex)
                    {
                        // This rewraps the command-line parse or range error the same way as the
                        // file path does.
                        throw new Exception(ex.Message);
                    }
                }

                // The base language is optional and stays -1 when its node is missing or empty;
                // when present it must be 1 or greater.
                string bLang = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Languages/BaseLanguage"), defaultValue);
                if (bLang != defaultValue)
                {
                    long val;
                    try
                    {
                        val = long.Parse(bLang);
                        if (val > 0)
                        {
                            baseLanguage = val;
                        }
                        else
                        {
                            // A value of zero or a negative value is rejected with a fixed
                            // message.
                            throw new Exception("Number of base language");
                        }
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }

                // When the AdditionalLanguages node has no Language children, the result is an
                // empty list, not an error.
                XPathNavigator addLang = _configuration.SelectSingleNode("TranslationTool/Export/Languages/AdditionalLanguages");
                if (addLang != null)
                {
                    // Each Language child is parsed in document order, and duplicates are kept. A
                    // single invalid or empty entry throws and discards the entries read so far.
                    var iterator = _configuration.Select("TranslationTool/Export/Languages/AdditionalLanguages/Language");
                    while (iterator.MoveNext())
                    {
                        string value = iterator.Current.Value;
                        try
                        {
                            long val = long.Parse(value);
                            if (val > 0)
                            {
                                additionalLanguages.Add(val);
                            }
                            else
                            {
                                throw new Exception("Number of additional language");
                            }
                        }
                        catch (Exception ex)
                        {

                            throw new Exception(ex.Message);
                        }
                    }
                }
            }

            // The additional-languages list is never null, even when the Languages section is
            // absent.
            return new ExportSettings.Languages(targetLanguage, baseLanguage, additionalLanguages);
        }

        /// <summary>
        /// Reads the settings, to build "native" XML
        /// </summary>
        /// <returns>An object with the settings for the creation of "native" XML</returns>
        private ExportSettings.Xml GetXmlLanguages()
        {
            // Here too an empty string marks "not given", so empty elements count as absent.
            string defaultValue = string.Empty;

            // The -1 sentinel is what Parse tests to reject XML output that has no source
            // language.
            long sourceLanguage = -1;
            string passoloSourceLanguage = string.Empty;
            string passoloTargetLanguage = string.Empty;
            var xmlNodes = _configuration.SelectSingleNode("TranslationTool/Export/XML");
            if (xmlNodes != null)
            {
                string sLang = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/XML/SourceLanguage"), defaultValue);
                if (sLang != defaultValue)
                {
                    try
                    {
                        long val = long.Parse(sLang);
                        // Unlike the target and base languages, a source language of 0 is accepted
                        // here; only negative values are rejected.
                        if (val >= 0)
                        {
                            sourceLanguage = val;
                        }
                        else
                        {
                            throw new Exception("Number of source language ");
                        }
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }

                // The two language-code strings are stored exactly as written, and they are empty
                // when their nodes are missing.
                passoloSourceLanguage = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/XML/PassoloSourceLanguage"), defaultValue);
                passoloTargetLanguage = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/XML/PassoloTargetLanguage"), defaultValue);
            }
            
            // The constructor sets only the source language and the two codes; the two ...Code
            // properties of the result stay null.
            return new ExportSettings.Xml(sourceLanguage, passoloSourceLanguage, passoloTargetLanguage);
        }

        /// <summary>
        /// Reads the settings, which concern the designer items
        /// </summary>
        /// <returns>An object with the settings, which concern the designer items</returns>
        private ExportSettings.Designer GetDesignerSettings()
        {
            // When the Designer section is absent, both lists stay empty.
            List<int> verticals = new List<int>();
            List<string> configurationsNames = new List<string>();

            var designerNodes = _configuration.SelectSingleNode("TranslationTool/Export/Designer");
            if (designerNodes != null) 
            {
                // Inside a Designer section, Verticals is required; without it a parameterless
                // Exception is thrown.
                XPathNavigator vertical = _configuration.SelectSingleNode("TranslationTool/Export/Designer/Verticals");
                if (vertical != null)
                {
                    var iterator = _configuration.Select("TranslationTool/Export/Designer/Verticals/Vertical");
                    while (iterator.MoveNext())
                    {
                        string value = iterator.Current.Value;
                        // CheckGivenVertical returns -1 for a blank entry, which is skipped here,
                        // and throws for a name it cannot parse.
                        int val = CheckGivenVertical(value);
                        if (val != -1)
                        {
                            verticals.Add(val);
                        }
                    }
                }
                else
                {
                    // Designer node doesn't contain vertical node
                    throw new Exception();
                }

                // Configurations is required in the same way as Verticals once the Designer
                // section exists.
                XPathNavigator configuration = _configuration.SelectSingleNode("TranslationTool/Export/Designer/Configurations");
                if (configuration != null)
                {
                    var iterator = _configuration.Select("TranslationTool/Export/Designer/Configurations/Configuration");
                    while (iterator.MoveNext())
                    {
                        string value = iterator.Current.Value;
                        // Blank names are skipped; other names are kept as written, untrimmed, and
                        // duplicates are allowed.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            configurationsNames.Add(value);
                        }
                    }
                }
                else
                {
                    // Designer node doesn't contain configuration node
                    throw new Exception();
                }
            }

            // The constructor sets only the two lists; LanguageId, SourceLanguageId,
            // AdditionalLanguages and Configurations keep their default values.
            return new ExportSettings.Designer(verticals, configurationsNames);
        }

        /// <summary>
        /// Reads the export options
        /// </summary>
        /// <returns>An object with the values of the export options</returns>
        private ExportSettings.Options GetOptions()
        {
            // All five options default to false when the Options section or any single option node
            // is missing.
            bool databaseIndependent = false;
            bool onlyExportTranslations = false;
            bool onlyExportMissingTranslations = false;
            bool onlyExportUsedTextTableEntries = false;
            bool excludeOnlineFieldHelp = false;

            var optionNodes = _configuration.SelectSingleNode("TranslationTool/Export/Options");
            if (optionNodes != null)
            {
                // This uses the same pattern as the items: a missing node yields the literal
                // "false", which skips parsing.
                string dbIndependent = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Options/DatabaseIndependent"), "false");
                if (dbIndependent != "false")
                {
                    try
                    {
                        databaseIndependent = bool.Parse(dbIndependent);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }

                }

                // Each option is read on its own, and any combination of true values is passed
                // through as given.
                string onlyExportTranslationsValue = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Options/OnlyExportTextsWithTranslations"), "false");
                if (onlyExportTranslationsValue != "false")
                {
                    try
                    {
                        onlyExportTranslations = bool.Parse(onlyExportTranslationsValue);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }

                }

                // The same read-and-parse pattern applies to the flag for texts without
                // translations.
                string onlyExportMissingTranslationsValue = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Options/OnlyExportTextsWithoutTranslations"), "false");
                if (onlyExportMissingTranslationsValue != "false")
                {
                    try
                    {
                        onlyExportMissingTranslations = bool.Parse(onlyExportMissingTranslationsValue);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }

                // The same read-and-parse pattern applies to the flag for used text table entries.
                string onlyExportUsedTextTableEntriesValue = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Options/OnlyExportUsedTextTableEntries"), "false");
                if (onlyExportUsedTextTableEntriesValue != "false")
                {
                    try
                    {
                        onlyExportUsedTextTableEntries = bool.Parse(onlyExportUsedTextTableEntriesValue);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }

                // The same read-and-parse pattern applies to the online field help flag.
                string excludeOnlineFieldHelpValue = NodeValue(_configuration.SelectSingleNode("TranslationTool/Export/Options/ExcludeOnlineFieldHelp"), "false");
                if (excludeOnlineFieldHelpValue != "false")
                {
                    try
                    {
                        excludeOnlineFieldHelp = bool.Parse(excludeOnlineFieldHelpValue);
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(ex.Message);
                    }
                }
            }

            // The argument order must match the Options constructor parameters.
            return new ExportSettings.Options(databaseIndependent, onlyExportTranslations, onlyExportMissingTranslations, onlyExportUsedTextTableEntries, excludeOnlineFieldHelp);
        }

        /// <summary>
        /// Return the value of the given node. If the node is null
        /// the given default value will be returned.
        /// </summary>
        /// <param name="node">Node which should be checked</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>Value of the given node otherwise the default value</returns>
        private static string NodeValue(XPathNavigator node, string defaultValue)
        {
            // The caller's default is returned only for a null node; an empty element returns "",
            // which callers can tell apart only when their default is something other than "".
            var value = defaultValue;

            if (node != null)
            {
                // XPathNavigator.Value is the concatenated text of the node and all its
                // descendants.
                value = node.Value;
                return value;
            }

            return value;
        }

        /// <summary>
        /// Used to get the corresponding Vertical-Enum value for the given string
        /// </summary>
        /// <param name="vertical">String with Vertical that should be evaluated</param>
        /// <returns>The integer value of the corresponding vertical Enum value 
        /// or -1 if the given is not defined</returns>
        private int CheckGivenVertical(string vertical)
        {
            // -1 is the "nothing given" result that GetDesignerSettings skips.
            int val = -1;

            // Blank input returns -1 without trying to parse, so an empty Vertical element is
            // ignored rather than treated as an error.
            if (string.IsNullOrWhiteSpace(vertical))
            {
                return val;
            }

            try
            {
                // Enum.Parse is case-sensitive here and also accepts a numeric string, returning
                // that number even if it is not a named VerticalType member.
                val = (int)Enum.Parse(typeof(VerticalType), vertical);
            }
            catch (Exception)
            {
                // Any parse failure is replaced by an exception with the fixed message "Vertical
                // type", and the original message is dropped.
                throw new Exception("Vertical type");
            }

            return val;
        }        

        /// <summary>
        /// Check the export path for invalid characters
        /// </summary>
        /// <param name="exportPath">The export path to check for invalid characters</param>
        /// <returns>True if the given path against contains invalid characters, otherwise false</returns>
        private bool InvalidCharsInExportFilePath(string exportPath)
        {
            // The method returns true as soon as any character from Path.GetInvalidPathChars
            // occurs anywhere in the path.
            return Path.GetInvalidPathChars().Any(
                            invalidPathCharacter => exportPath.Contains(
                                invalidPathCharacter.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Converts a relative path to an absolute path and
        /// ensures that the given path may only contain valid charaters.
        /// </summary>
        /// <param name="path">The path which should be converted</param>
        /// <returns>The absolute path</returns>
        private string ToAbsoluteExportFilePath(string path)
        {
            // Check if the given path is null or empty
            if (string.IsNullOrWhiteSpace(path))
            {
                // A null, empty or whitespace-only path fails here before any path API is called.
                throw new Exception("A path of the export file is not given");
            }

            // If the path is not absolute, construct an absolute path
            if (!Path.IsPathRooted(path))
            {
                // A relative path is anchored at the executable's base directory; for example,
                // "out\\texts.xml" with base "C:\\Tool\\" becomes "C:\\Tool\\out\\texts.xml".
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }

            // Append the given target file path to the current directory
            path = Path.GetFullPath(path);

            // Check if the path is valid, and an exception
            if (!Directory.Exists(Path.GetPathRoot(path)))
            {
                // Only the root of the normalised path, such as a drive, must exist; the target
                // directory itself may still be missing.
                throw new Exception("Root of the given path does not exist");
            }

            // The returned path is absolute and normalised, so "." and ".." segments have been
            // resolved.
            return path;
        }

        #endregion
    }
}
