#region using


#endregion

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Holds data that are relevant to single import item.
    /// </summary>
    public class DatabaseImportItem
    {
        /// <summary>
        /// Gets/sets text Id.
        /// </summary>
        public int TextId { get; set; }
        /// <summary>
        /// Gets/sets config Id.
        /// </summary>
        public int ConfigId { get; set; }
        /// <summary>
        /// Gets/sets config name.
        /// </summary>
        public string ConfigName { get; set; }
        /// <summary>
        /// Gets/sets custom config name.
        /// </summary>
        public string CustomConfigName { get; set; }
        /// <summary>
        /// Gets / sets vertical Id.
        /// </summary>
        public int VerticalId { get; set; }
        /// <summary>
        /// Gets / sets imported value / translation.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Gets / sets text group name.
        /// </summary>
        public string TextGrpName { get; set; }
        /// <summary>
        /// Gets / sets row number in csv file holding translations.
        /// </summary>
        public int No { get; set; }
    }
}
