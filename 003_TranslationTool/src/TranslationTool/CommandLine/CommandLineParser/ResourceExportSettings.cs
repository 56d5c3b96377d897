namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Settings for exporting resource items from dll instead of database
    /// </summary>
    public class ResourceExportSettings
    {
        /// <summary>
        /// Resource export option: Path of the exported file
        /// </summary>
        public string ExportFilePath { get; set; }

        /// <summary>
        /// Resource export option: Path of the file to export translations from
        /// </summary>
        public string SourceFilePath { get; set; }

        /// <summary>
        /// Resource export option: Path of the language xml to use as source language
        /// </summary>
        public string SourceLanguageXMLPath { get; set; }

        /// <summary>
        /// Resource export option: Path of the directory containing language XML files with additional languages
        /// </summary>
        public string XMLDirectoryPath { get; set; }

        /// <summary>
        /// Every path stays null until the caller sets the properties it needs.
        /// </summary>
        public ResourceExportSettings() { }
    }
}
