namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Holds user settings for database import.
    /// </summary>
    public class DatabaseImportSettings
    {
        /// <summary>
        /// Gets / sets import file path
        /// </summary>
        public string ExportFilePath { get; set; }
        /// <summary>
        /// gets/sets target language id
        /// </summary>
        public string LanguageId { get; set; }
        /// <summary>
        /// gets/sets connection string for target database
        /// </summary>
        public string ConnectionString { get; set; }
        /// <summary>
        /// Gets / sets name of imported language (translation)
        /// </summary>
        public string LanguageName { get; set; }
    }
}
