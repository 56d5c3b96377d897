/*
 * Holds every option of a text export and builds those options from four wizard pages.
 * GetExportSettings takes the connection strings from page2, the items to export and the target
 * file from page1, and the languages, designer scope and filter options from page3Csv. startPage
 * only chooses the database type. Both truncation limits use -1 to mean no truncation, and
 * AdditionalLanguages is always non-null after GetExportSettings.
 */
using System.Collections.Generic;

namespace TranslationTool.ExportTexts
{
    public class ExportSettings
    {
        public DatabaseSettings DatabaseSettings { get; set; }
        public ItemsToExport ItemsToExport { get; set; }
        public string ExportFile { get; set; }
        public long CatalogBaseLanguageNr { get; set; }
        public List<LanguageTable> AllLanguages { get; set; }
        public List<LanguageTable> TargetLanguages { get; set; }
        public LanguageTable TextTableBaseLanguage { get; set; }
        public int TextBaseLanguageNr { get; set; }
        public List<LanguageTable> AdditionalLanguages { get; set; }
        public LanguageTable SourceLanguageXml { get; set; }
        public bool GenerateGlossary { get; set; }
        public bool ImportDesignerUpdate { get; set; }
        public List<int> DesignerVerticals { get; set; }
        public Dictionary<int, string> DesignerConfigurations { get; set; }
        /// <summary>
        /// -1 when truncation is off; otherwise the maximum number of characters kept for a text.
        /// </summary>
        public int TruncateTextAt { get; set; }
        /// <summary>
        /// Follows the same -1 convention as TruncateTextAt, applied to meanings.
        /// </summary>
        public int TruncateMeaningAt { get; set; }
        public ExportOptions ExportOptions { get; set; }
        public Settings FileSettings { get; set; }

        public static ExportSettings GetExportSettings(StartPage startPage, Page1Export page1, Page2Export page2, Page3ExportToCsv page3Csv)
        {
            // Mss is the default, and only startPage.Oracle switches it to Ora.
            var dType = Enums.DatabaseType.Mss;
            if (startPage.Oracle)
            {
                dType = Enums.DatabaseType.Ora;
            }

            var exportSettings = new ExportSettings
            {
                DatabaseSettings = new DatabaseSettings
                {
                    DatabaseType = dType,
                    CrmConnectionString = page2.StringConnectionToU7,
                    DesignerConnectionString = page2.StringConnectionToDesigner,
                    TablePrefix = page2.TablePrefix,
                    Settings = page2.GetSettings()
                },
                ItemsToExport = new ItemsToExport
                {
                    Texts = page1.TextTable,
                    Catalogs = page1.CatalogsTable,
                    Designer = page1.DesignerTexts
                },
                ExportFile = page1.PathToExportFile,
                ImportDesignerUpdate = page2.ImportDesignerUpdate,
                CatalogBaseLanguageNr = page2.BaseLang,
                AdditionalLanguages = new List<LanguageTable>(),
                AllLanguages = page3Csv.Languages,
                TargetLanguages = page3Csv.SelectedLanguage,
                TextTableBaseLanguage = page3Csv.SelectedBaseLanguage,
                DesignerVerticals = page3Csv.DesignerVerticals,
                DesignerConfigurations = page3Csv.Configurations,
                ExportOptions = new ExportOptions
                {
                    DatabaseIndependent = page3Csv.DatabaseIndependent,
                    ExportTextsWithTranslations = page3Csv.TextsWithTranslations,
                    ExportTextsWithoutTranslations = page3Csv.TextsWithoutTranslations,
                    ExportUsedTexts = page3Csv.UsedTexts,
                    ExcludeTextsUsedForFieldHelp = page3Csv.ExcludeFieldHelp,
                    ExportFieldHelpToUsage = page3Csv.FieldHelpInUsage,
                    ExcludeLockedCatalogs = page3Csv.ExcludeLockedCatalogs
                }
            };

            // The initializer starts this as an empty list, and it is replaced only when page3Csv
            // supplies one, so consumers can iterate without a null check.
            if (page3Csv.AddLanguages != null)
            {
                exportSettings.AdditionalLanguages = page3Csv.AddLanguages;
            }

            // An unchecked box gives -1 whatever TextMaxChar holds. A checked box stores the limit
            // through an explicit int cast; for example, a limit of 200 stays 200.
            if (page3Csv.CheckTxtMaxChar)
            {
                exportSettings.TruncateTextAt = (int)page3Csv.TextMaxChar;
            }
            else
            {
                exportSettings.TruncateTextAt = -1;
            }

            // Same rule as the text limit, applied to TextMeaningMaxChar.
            if (page3Csv.CheckTxtMeaningMaxChar)
            {
                exportSettings.TruncateMeaningAt = (int)page3Csv.TextMeaningMaxChar;
            }
            else
            {
                exportSettings.TruncateMeaningAt = -1;
            }

            return exportSettings;
        }
    }

    /// <summary>
    /// Three independent switches for which sources are exported, filled from page1's TextTable,
    /// CatalogsTable and DesignerTexts.
    /// </summary>
    public class ItemsToExport
    {
        public bool Texts { get; set; }
        public bool Catalogs { get; set; }
        public bool Designer { get; set; }
    }
}
