namespace update.Lib.Contracts.Services
{
    /// <summary>
    /// Container to customize the strategy of 
    /// selecting help contents.
    /// </summary>
    public class GetHelpOptions
    {
        /// <summary>
        /// The help language to search for.
        /// </summary>
        public LanguageUid Language { get; set; }

        /// <summary>
        /// An alternative language to fall back to
        /// in context of best match strategies.
        /// </summary>
        public LanguageUid FallbackLanguage { get; set; }

        /// <summary>
        /// A flag indicating the DEBUG-mode, 
        /// in which HTML pages are included.
        /// </summary>
        public bool Debug { get; set; }

        /// <summary>
        /// This plain flag is false by default and, like Debug, only carries the caller's choice to
        /// the code that selects help content.
        /// </summary>
        public bool ShowAdminHelp { get; set; }
    }
}
