namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Settings for importing resource items from passolo po to dll.
    /// </summary>
    public class ResourceImportSettings
    {
        /// <summary>
        /// The dll resource file to modify
        /// </summary>
        public string SourceDll { get; set; }

        /// <summary>
        /// The Passolo po file as translation source
        /// </summary>
        public string TranslationsFile { get; set; }

        /// <summary>
        /// Target path where the modified file should be placed
        /// </summary>
        public string TargetFile { get; set; }

        /// <summary>
        /// Root path of the xml containing already existing translations
        /// </summary>
        public string ExistingTranslationsXmlFile { get; set; }

        /// <summary>
        /// All four paths stay null until set by the caller.
        /// </summary>
        public ResourceImportSettings() { }
    }
}
