/*
 * Seven plain boolean flags for an export run, with no logic. None has an initializer, so every
 * flag starts false until a caller sets it.
 */
namespace TranslationTool.ExportTexts
{
    public class ExportOptions
    {
        public bool DatabaseIndependent { get; set; }
        public bool ExportTextsWithTranslations { get; set; }
        public bool ExportTextsWithoutTranslations { get; set; }
        public bool ExportUsedTexts { get; set; }
        public bool ExcludeTextsUsedForFieldHelp { get; set; }
        public bool ExportFieldHelpToUsage { get; set; }
        public bool ExcludeLockedCatalogs { get; set; }
    }
}
