using System.Collections.Generic;

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Object for the given export options
    /// </summary>
    public class ExportSettings
    {
        /// <summary>
        /// Standard constructor, for this generic are no parameters needed
        /// </summary>
        public ExportSettings()
        {
        }

        /// <summary>
        /// Constructor which sets all export settings
        /// </summary>
        public ExportSettings(DataSourceSettings dataSourceSettings, string outputFormat, string exportFilePath, 
            ItemsToExport itemsToExport, Languages languages, Xml xml, Designer designer, Options options)
        {
            // Export uses the parameterless constructor and sets properties one by one; this one
            // sets everything at once and leaves Lang at 0.
            OutputFormat = outputFormat;
            ExportFilePath = exportFilePath;
            DataSourceSettings = dataSourceSettings;
            Items = itemsToExport;
            ExportLanguages = languages;
            XmlLanguages = xml;
            DesignerSettings = designer;
            ExportOptions = options;
        }

        /// <summary>
        /// The type of the export format
        /// </summary>
        public string OutputFormat { get; set; }

        /// <summary>
        /// Path of the exported file
        /// </summary>
        public string ExportFilePath { get; set; }

        /// <summary>
        /// Language of the targeted language
        /// </summary>
        public int Lang { get; set; }

        /// <summary>
        /// The data source settings.
        /// </summary>
        public DataSourceSettings DataSourceSettings { get; set; }

        /// <summary>
        /// Export option
        /// </summary>
        public ItemsToExport Items { get; set; }

        /// <summary>
        /// Export option
        /// </summary>
        public Languages ExportLanguages { get; set; }


        /// <summary>
        /// The settings for the native XML option
        /// </summary>
        public Xml XmlLanguages { get; set; }

        /// <summary>
        /// Settings for the designer export
        /// </summary>
        public Designer DesignerSettings { get; set; }

        /// <summary>
        /// Export additional options
        /// </summary>
        public Options ExportOptions { get; set; }

        /// <summary>
        /// Export option
        /// </summary>
        public class ItemsToExport
        {
            /// <summary>
            /// Standard constructor
            /// </summary>
            /// <param name="textTable">Export textTable</param>
            /// <param name="catalogs">Export catalogs</param>
            /// <param name="designer">Export designer configuration</param>
            public ItemsToExport(bool textTable, bool catalogs, bool designer)
            {
                // Export only builds this with at least one flag true.
                TextTable = textTable;
                Catalogs = catalogs;
                DesignerItems = designer;
            }

            /// <summary>
            /// Export textTable
            /// </summary>
            public bool TextTable { get; set; }

            /// <summary>
            /// Export catalogs
            /// </summary>
            public bool Catalogs { get; set; }
            
            /// <summary>
            /// Export designer configuration
            /// </summary>
            public bool DesignerItems { get; set; }
        }

        /// <summary>
        /// Export option
        /// </summary>
        public class Languages
        {
            /// <summary>
            /// Standard constructor where languages will be defined
            /// </summary>
            /// <param name="targetLanguage">Language of the translation</param>
            /// <param name="baseLanguage">Base language of the translation</param>
            /// <param name="additionalLanguages">Some TextTables may hold additional translation</param>
            public Languages(long targetLanguage, long baseLanguage, List<long> additionalLanguages)
            {
                // -1 for target or base means not given, otherwise values are positive; the list
                // reference is stored as passed, and Export never passes null.
                TargetLanguage = targetLanguage;
                BaseLanguage = baseLanguage;
                AdditionalLanguages = additionalLanguages;
            }

            /// <summary>
            /// Language of the translation
            /// </summary>
            public long TargetLanguage { get; private set; }

            /// <summary>
            /// Base language of the translation
            /// </summary>
            public long BaseLanguage { get; private set; }

            /// <summary>
            /// Some TextTables may hold additional translation
            /// </summary>
            public List<long> AdditionalLanguages { get; private set; }
        }

        /// <summary>
        /// Export option
        /// </summary>
        public class Xml
        {
            /// <summary>
            /// Standard constructor where the languages will be defined
            /// </summary>
            /// <param name="sourceLanguage">Source language to create native XML format</param>
            /// <param name="passoloSourceLanguage">Language code for the native Xml po source</param>
            /// <param name="passoloTargetLanguage">Language code for the native Xml po targetLanguage</param>
            public Xml(long sourceLanguage, string passoloSourceLanguage, string passoloTargetLanguage)
            {
                // SourceLanguage -1 means not configured, and 0 or above is accepted. The two
                // *Code properties are not set here and stay null until assigned.
                SourceLanguage = sourceLanguage;
                PassoloSourceLanguage = passoloSourceLanguage;
                PassoloTargetLanguage = passoloTargetLanguage;
            }

            /// <summary>
            /// Source language to create native XML format
            /// </summary>
            public long SourceLanguage { get; private set; }

            /// <summary>
            /// Language code for the native Xml source language
            /// </summary>
            public string PassoloSourceLanguage { get; set; } 

            /// <summary>
            /// Language code for the native Xml source language expanded by Passolo Filter
            /// </summary>
            public string PassoloSourceLanguageCode { get; set; }

            /// <summary>
            /// Language code for the native Xml target language
            /// </summary>
            public string PassoloTargetLanguage { get; set; }

            /// <summary>
            /// Language code for the native Xml target language expanded by Passolo Filter
            /// </summary>
            public string PassoloTargetLanguageCode { get; set; } 
        }

        /// <summary>
        /// Settings for the designer export
        /// </summary>
        public class Designer
        {
            /// <summary>
            /// Standard constructor where the settings for the designer export will be set
            /// </summary>
            /// <param name="verticals">List with Verticals which should be exported</param>
            /// <param name="configurationsNames">List with names of configurations which should be exported</param>
            public Designer(List<int> verticals, List<string> configurationsNames)
            {
                // Export passes empty lists when there is no Designer section; verticals hold
                // VerticalType integer values. LanguageId and SourceLanguageId start at 0, and
                // AdditionalLanguages and Configurations start at null.
                Verticals = verticals;
                ConfigurationsNames = configurationsNames;
            }

            /// <summary>
            /// List with Verticals which should be exported
            /// </summary>
            public List<int> Verticals { get; set; }

            /// <summary>
            /// List with names of configurations which should be exported
            /// </summary>
            public List<string> ConfigurationsNames { get; set; }
            
            /// <summary>
            /// The id of the target language.
            /// </summary>
            public int LanguageId { get; set;  }

            /// <summary>
            /// The id of the source language.
            /// </summary>
            public int SourceLanguageId { get; set; }

            /// <summary>
            /// The list of the additional target languages.
            /// </summary>
            public List<LanguageTable> AdditionalLanguages { get; set; }

            /// <summary>
            /// The dictionary of the configurations.
            /// </summary>
            public Dictionary<int, string> Configurations { get; set; }
        }

        /// <summary>
        /// Export option
        /// </summary>
        public class Options
        {
            /// <summary>
            /// Standard constructor where the options will be set
            /// </summary>
            /// <param name="databaseIndependent">Database independent option</param>
            /// <param name="onlyExportTextsWithTranslations">Only export translations</param>
            /// <param name="onlyExportTextsWithoutTranslations">Only export translations missing</param>
            /// <param name="onlyExportUsedTextTableEntries">Only export textTableEntries which are used</param>
            /// <param name="excludeOnlineFieldHelp">Export all fieldhelp except the online fields</param>
            public Options(bool databaseIndependent, bool onlyExportTextsWithTranslations, bool onlyExportTextsWithoutTranslations, 
                bool onlyExportUsedTextTableEntries, bool excludeOnlineFieldHelp)
            {
                // The setters are private, so the values are fixed after construction; each is
                // false when its node was absent.
                DatabaseIndependent = databaseIndependent;
                OnlyExportTextsWithTranslations = onlyExportTextsWithTranslations;
                OnlyExportTextsWithoutTranslations = onlyExportTextsWithoutTranslations;
                OnlyExportUsedTextTableEntries = onlyExportUsedTextTableEntries;
                ExcludeOnlineFieldHelp = excludeOnlineFieldHelp;
            }

            /// <summary>
            /// Only export database independent texts without TMODULE, TIMAGE, TVALIDATION and TCURSOR 
            /// </summary>
            public bool DatabaseIndependent { get; private set; }

            /// <summary>
            /// Only export texts, which have already been translated
            /// </summary>
            public bool OnlyExportTextsWithTranslations { get; private set; }

            /// <summary>
            /// Only export texts, which have been not translated yet
            /// </summary>
            public bool OnlyExportTextsWithoutTranslations { get; private set; }

            /// <summary>
            /// Only export texts, which are used
            /// </summary>
            public bool OnlyExportUsedTextTableEntries { get; private set; }

            /// <summary>
            /// Export all field helps, excepted the online fields
            /// </summary>
            public bool ExcludeOnlineFieldHelp { get; private set; }
        }
    }
}
