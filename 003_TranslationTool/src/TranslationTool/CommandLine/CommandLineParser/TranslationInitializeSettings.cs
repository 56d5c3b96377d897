namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Store information needed to initialize translations, such as the database credentials, and languages to ignore
    /// </summary>
    public class TranslationInitializeSettings
    {
        /// <summary>
        /// The connection string used to connect to the database
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// The language ids to exclude
        /// </summary>
        public int[] IgnoreLanguageIds { get; set; }


        /// <summary>
        /// The array reference is stored as given, so later changes by the caller show through
        /// IgnoreLanguageIds; null is kept as null.
        /// </summary>
        public TranslationInitializeSettings(string connStr, int[] ignoreLangs)
        {
            ConnectionString = connStr;
            IgnoreLanguageIds = ignoreLangs;
        }

        /// <summary>
        /// ConnectionString and IgnoreLanguageIds stay null until set.
        /// </summary>
        public TranslationInitializeSettings()
        {
            
        }
    }
}
