namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    ///     The known command-line parameters, each with its long and short names (separated by semicolon (;))
    /// </summary>
    public enum CmdLineParamIds
    {
        /// <summary>Export texts (text table, designer, catalogs)</summary>
        [CmdLineOption("--export;-e")]
        Export,

        /// <summary>Export resource file texts (StringTable, Dialogs, Menus)</summary>
        [CmdLineOption("--exportResources")]
        ExportResources,

        /// <summary>Import the translated texts into a resource dll</summary>
        [CmdLineOption("--resourceImport;-ri")]
        ResourceImport,

        /// <summary>Import the translated texts into the database</summary>
        [CmdLineOption("--import;-i")]
        Import,

        /// <summary>Convert an xml file</summary>
        [CmdLineOption("-xmlConvert")]
        XmlConvert,

        /// <summary>Seal the translated strings in the designer database</summary>
        [CmdLineOption("--initdb")]
        InitDb,

        /// <summary>Replace the invalid control ids of a resource dll</summary>
        [CmdLineOption("--fixResourceDll")]
        FixResourceIds,

        /// <summary>Create the xml files of all translations</summary>
        [CmdLineOption("--createGeneratedXml")]
        CreateGeneratedXml,

        /// <summary>Create the xml files of all translations with missing ids</summary>
        [CmdLineOption("--createGeneratedAllXml")]
        CreateGeneratedAllXml,

        /// <summary>List the ids of an xml file missing in the database</summary>
        [CmdLineOption("--missingIds")]
        MissingIds,

        /// <summary>Database connection string</summary>
        [CmdLineOption("--connectionString")]
        ConnectionString,

        /// <summary>Path to an XML file specifying export options</summary>
        [CmdLineOption("--configFile")]
        ConfigFile,

        /// <summary>The number of language to export</summary>
        [CmdLineOption("--targetLanguage;-l")]
        TargetLanguage,

        /// <summary>The output of the command</summary>
        [CmdLineOption("--output;-o")]
        Output,

        /// <summary>Path to export to</summary>
        [CmdLineOption("--exportFile")]
        ExportFile,

        /// <summary>The source file</summary>
        [CmdLineOption("--source")]
        Source,

        /// <summary>The xml file</summary>
        [CmdLineOption("--xml")]
        XmlFile,

        /// <summary>The dialogs xml directory</summary>
        [CmdLineOption("--xmlDir")]
        XmlDirectory,

        /// <summary>The source language xml path</summary>
        [CmdLineOption("--sourceLangXML")]
        SourceLanguageXMLPath,

        /// <summary>The languages to ignore</summary>
        [CmdLineOption("--ignoreLangs")]
        IgnoredLanguages,

        /// <summary>The HTML report file path</summary>
        [CmdLineOption("--htmlReport")]
        HTMLReport,

        /// <summary>The database independent flag</summary>
        [CmdLineOption("--databaseIndependent")]
        DatabaseIndependent,

        /// <summary>The version</summary>
        [CmdLineOption("--version")]
        Version,

        /// <summary>Displays the help</summary>
        [CmdLineOption("--help;-h;-?")]
        Help
    }
}
