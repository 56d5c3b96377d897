/*
 * Collects everything an import needs from the wizard pages into one object. The static factory
 * reads the start page for the database type, and the second import page for connection strings,
 * table prefix and saved settings. It reads the first import page for the selected texts, catalogs
 * and designer items, and the CSV language page for station number, target languages and
 * translated texts. It reads page properties at the moment it is called, so it must run after the
 * user has filled those pages.
 */
using System.Collections.Generic;
using TranslationTool.ExportTexts;

namespace TranslationTool.ImportTexts
{
    public class ImportSettings
    {
        /// <summary>
        /// Fixed list of 25 column names kept in a static field, so it is shared by every caller
        /// rather than held per instance.
        /// </summary>
        public static readonly List<string> ColumnsNames = new List<string>
                                 {
                                     "Type", 
                                     "DefaultText", 
                                     "LanguageNo", 
                                     "Text", 
                                     "Context",
                                     "Usage",
                                     "TextId",
                                     "Textgroupname",
                                     "No",
                                     "Customconfigname",
                                     "CustomconfigId",
                                     "Configname",
                                     "ConfigId",
                                     "CatBaseLangNo",
                                     "CatNo",
                                     "Code",
                                     "Ucode",
                                     "ExtKeyBaseLang",
                                     "ExtKey",
                                     "TenantNo",
                                     "TextStNo",
                                     "TextINo", 
                                     "UsageWebInstallation", 
                                     "Textgroupid",
                                     "VerticalId"
                                 };
        public DatabaseSettings DatabaseSettings { get; set; }
        public ItemsToExport ItemsToExport { get; set; }
        public List<LanguageTable> TargetLanguages { get; set; }
        public bool DatabaseIndependent { get; set; }
        public int StationNumber { get; set; }
        public Translation TranslatedTexts { get; set; }

        public static ImportSettings GetImportSettings(StartPage startPage, Page1Import page1, Page2Import page2,
                                                         Page3ImportFromCsv page3Csv)
        {
            // SQL Server is the default; only the Oracle choice on the start page switches the
            // type to Ora.
            var dbType = Enums.DatabaseType.Mss;
            if (startPage.Oracle) dbType = Enums.DatabaseType.Ora;

            // ItemsToExport is reused here to carry the items picked on the first import page, so
            // import and export share one selection type.
            return new ImportSettings
                       {
                           DatabaseSettings = new DatabaseSettings
                                                  {
                                                      DatabaseType = dbType,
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
                           DatabaseIndependent = page1.DatabaseIndependent,
                           StationNumber = page3Csv.StationNumber,
                           TargetLanguages = page3Csv.SelectedLanguages,
                           TranslatedTexts = page3Csv.TranslatedTexts
                       };
        }
    }
}
