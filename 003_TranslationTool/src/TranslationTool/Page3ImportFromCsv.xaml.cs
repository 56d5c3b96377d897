/*
 * Reads a tab-separated translation file when the page becomes visible, but only when the path,
 * database-independence or database kind changed since the last successful read. After reading, it
 * collects the distinct language numbers of all rows and names them from the CRM and designer
 * databases. It lists them for the user, whose selection becomes SelectedLanguages. A failure
 * anywhere in reading or in the language lookup clears TranslatedTexts and the cache key.
 * CanContinue then needs a successful read, at least one selected language and, for text or
 * catalog imports, a positive station number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TranslationTool.ImportTexts;

namespace TranslationTool
{
    /// <summary>
    /// Import from CSV (Excel), third page: reads the translated file, lets the user choose which of its
    /// languages are imported and asks for the station number of the new texts
    /// </summary>
    public partial class Page3ImportFromCsv : DependantPage
    {
        private const int MaxTextLength = 2000; // longer texts go to LongText, as the field help import does
        private string _fileRead = string.Empty; // the file read, with the options that it was read with
        /// <summary>
        /// Kept in the same order as the items of the language list, whose texts are rebuilt from
        /// these entries to find the selection.
        /// </summary>
        private List<LanguageTable> _fileLanguages = new List<LanguageTable>();

        public Page3ImportFromCsv()
        {
            InitializeComponent();
            // Starts empty so CanContinue can count it before any selection.
            SelectedLanguages = new List<LanguageTable>();
        }

        public List<LanguageTable> SelectedLanguages { get; private set; }
        public int StationNumber { get; private set; }
        public Translation TranslatedTexts { get; private set; }

        private void Page3ImportFromCsvIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                return;
            }

            var page1 = GetPage<Page1Import>();
            _stationNr.IsEnabled = page1.TextTable || page1.CatalogsTable;
            // Same cache key as the XML import, e.g. "path|True|False".
            var fileRead = string.Join("|", page1.PathToImportFile, page1.DatabaseIndependent, GetPage<StartPage>().Mss);
            if (fileRead != _fileRead)
            {
                try
                {
                    TranslatedTexts = ReadTranslation(page1.PathToImportFile, page1.DatabaseIndependent, GetPage<StartPage>().Mss);
                    // GetFileLanguages needs TranslatedTexts and runs after the key is stored; if
                    // it throws, the catch below also clears the key, so the file is read again
                    // next time.
                    _fileRead = fileRead;
                    _fileLanguages = GetFileLanguages();
                }
                catch (Exception ex)
                {
                    // A null TranslatedTexts blocks CanContinue and empties the info line.
                    TranslatedTexts = null;
                    _fileRead = string.Empty;
                    _fileLanguages = new List<LanguageTable>();
                    MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                _languages.Items.Clear();
                foreach (var language in _fileLanguages)
                {
                    // The item text "Name (Nr)" is unique because the numbers are distinct, and
                    // LanguagesSelectionChanged rebuilds it to map items back.
                    _languages.Items.Add(language.LanguageName + " (" + language.LanguageNr + ")");
                }
                _fileInfo.Text = TranslatedTexts == null ? string.Empty : string.Format(
                    "Translations in the file: {0} texts, {1} catalog values ({2} without external key in base language), {3} designer texts",
                    TranslatedTexts.Texts.Count, TranslatedTexts.Catalogs.Count, TranslatedTexts.SkippedCatalogs.Count, TranslatedTexts.Designer.Count);
            }
            // Runs even when the file is unchanged, so the wizard re-checks CanContinue on every
            // visit.
            CallStateChangedMethod();
        }

        private void LanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the languages whose rebuilt item text is among the selected items, in
            // file-language order.
            SelectedLanguages = _fileLanguages.Where(language => _languages.SelectedItems.Contains(language.LanguageName + " (" + language.LanguageNr + ")")).ToList();
            CallStateChangedMethod();
        }

        private void StationNrTextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-numeric text leaves the number at 0, which counts as missing.
            int.TryParse(_stationNr.Text, out var stationNumber);
            StationNumber = stationNumber;
            CallStateChangedMethod();
        }

        public override bool CanContinue()
        {
            var page1 = GetPage<Page1Import>();
            // Station number is required only when the text or catalog table is imported.
            return TranslatedTexts != null && SelectedLanguages.Count > 0 && (StationNumber > 0 || !(page1.TextTable || page1.CatalogsTable));
        }

        /// <summary>
        /// The languages of the file's translations, named from the CRM database and given their designer
        /// language id (PORTAL_LANGUAGE.mmsublanguage) where the designer database has them
        /// </summary>
        private List<LanguageTable> GetFileLanguages()
        {
            var page2 = GetPage<Page2Import>();
            var crmLanguages = new List<LanguageTable>();
            // With an empty connection string that source is skipped and gives no names.
            if (page2.StringConnectionToU7 != string.Empty)
            {
                var query = "SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + page2.TablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
                crmLanguages = GetPage<StartPage>().Mss
                    ? LanguageTable.GetLanguagesFromMss(page2.StringConnectionToU7, query)
                    : LanguageTable.GetLanguagesFromOra(page2.StringConnectionToU7, query);
            }
            var designerLanguages = new List<LanguageTable>();
            if (page2.StringConnectionToDesigner != string.Empty)
            {
                // Only designer languages with an mmsublanguage are read, so others get LangId 0.
                designerLanguages = LanguageTable.GetLanguages(page2.StringConnectionToDesigner,
                    "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE WHERE mmsublanguage IS NOT NULL ORDER BY name ASC");
            }

            // Skipped catalog rows count too, so a language used only by them is still offered.
            var languageNrs = TranslatedTexts.Texts.Select(text => (long)text.LanguageNr)
                .Concat(TranslatedTexts.Catalogs.Select(catalog => (long)catalog.LanguageNr))
                .Concat(TranslatedTexts.SkippedCatalogs.Select(catalog => (long)catalog.LanguageNr))
                .Concat(TranslatedTexts.Designer.Select(designer => (long)designer.LanguageNr))
                .Distinct();
            var languages = new List<LanguageTable>();
            foreach (var languageNr in languageNrs)
            {
                var crmLanguage = crmLanguages.FirstOrDefault(language => language.LanguageNr == languageNr);
                var designerLanguage = designerLanguages.FirstOrDefault(language => language.LanguageNr == languageNr);
                languages.Add(new LanguageTable
                {
                    LanguageNr = languageNr,
                    LanguageName = crmLanguage?.LanguageName ?? designerLanguage?.LanguageName ?? string.Empty,
                    LangId = designerLanguage?.LangId ?? 0
                });
            }
            return languages;
        }

        /// <summary>
        /// Reads the translations of a CSV (Excel) export (tab-separated, the columns named by its first line,
        /// ImportSettings.ColumnsNames): the rows of type Core (text table), Catalog and Designer that carry a
        /// translation. Catalog values without an external key in the base language cannot be found
        /// database-independently: they are skipped.
        /// </summary>
        private static Translation ReadTranslation(string path, bool databaseIndependent, bool mss)
        {
            var translation = new Translation
            {
                Texts = new List<TextTable>(),
                Catalogs = new List<CatalogTable>(),
                Designer = new List<Designer>(),
                SkippedCatalogs = new List<CatalogTable>(),
                Configurations = new Dictionary<int, string>()
            };
            // An empty file has no lines[0] and throws, which the caller reports as an open file
            // error.
            var lines = File.ReadAllLines(path);
            var header = lines[0].Split('\t').Select(Cell).ToList();
            // Maps each known column name found in the header to its first position; columns not
            // in ColumnsNames are ignored.
            var columns = ImportSettings.ColumnsNames.Where(header.Contains).ToDictionary(name => name, name => header.IndexOf(name));

            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split('\t').Select(Cell).ToList();
                // A missing column or a short row gives an empty string.
                Func<string, string> value = name => columns.TryGetValue(name, out var index) && index < cells.Count ? cells[index] : string.Empty;
                // An empty or non-numeric cell gives 0.
                Func<string, int> number = name => int.TryParse(value(name), out var result) ? result : 0;
                var text = value("Text");
                // Rows without a translation are skipped whatever their type.
                if (text == string.Empty)
                {
                    continue;
                }

                // Type is matched exactly; rows of any other type are ignored.
                switch (value("Type"))
                {
                    case "Core":
                        var textTable = new TextTable
                        {
                            LanguageNr = number("LanguageNo"),
                            TextInBaseLang = value("DefaultText"),
                            TenantNr = number("TenantNo"),
                            TextStNo = number("TextStNo"),
                            TextINo = number("TextINo")
                        };
                        // Same key as the XML import: station 3, number 7 gives 12884901895.
                        textTable.Id04 = (textTable.TextStNo << 32) + textTable.TextINo;
                        // Length is taken before quotes are doubled: 2000 characters or more go to
                        // LongText.
                        if (text.Length < MaxTextLength)
                        {
                            textTable.Text = mss ? text.Replace("'", "''") : text;
                        }
                        else
                        {
                            textTable.LongText = mss ? text.Replace("'", "''") : text;
                        }
                        translation.Texts.Add(textTable);
                        break;
                    case "Catalog":
                        var catalog = new CatalogTable
                        {
                            LanguageNr = number("LanguageNo"),
                            Text = mss ? text.Replace("'", "''") : text,
                            TextInBaseLanguage = value("DefaultText"),
                            Description = value("Context"),
                            CatNo = number("CatNo"),
                            Code = number("Code"),
                            ParentCode = number("Ucode"),
                            ExtKeyBaseLang = value("ExtKeyBaseLang"),
                            ExtKey = value("ExtKey"),
                            TenantNr = number("TenantNo")
                        };
                        // Without a base-language external key a value cannot be matched
                        // database-independently, so it is set aside and only counted.
                        if (databaseIndependent && catalog.ExtKeyBaseLang == string.Empty)
                        {
                            translation.SkippedCatalogs.Add(catalog);
                        }
                        else
                        {
                            translation.Catalogs.Add(catalog);
                        }
                        break;
                    case "Designer":
                        // Designer quotes are doubled for both database kinds; an empty VerticalId
                        // becomes -1, a non-numeric one 0.
                        var designer = new Designer
                        {
                            LanguageNr = number("LanguageNo"),
                            LangText = text.Replace("'", "''"),
                            DefaultText = value("DefaultText"),
                            Meaning = value("Context"),
                            Usage = value("Usage"),
                            TextId = number("TextId"),
                            TextGroupName = value("Textgroupname"),
                            Nr = number("No"),
                            CustomConfigName = value("Customconfigname"),
                            CustomConfigId = value("CustomconfigId"),
                            ConfigName = value("Configname"),
                            ConfigId = number("ConfigId"),
                            TextGroupId = number("Textgroupid"),
                            VerticalId = value("VerticalId") == string.Empty ? -1 : number("VerticalId")
                        };
                        // A repeated ConfigId keeps the last name read.
                        translation.Configurations[designer.ConfigId] = designer.ConfigName;
                        translation.Designer.Add(designer);
                        break;
                }
            }
            return translation;
        }

        /// <summary>
        /// A cell as the export wrote it (EscapeCell of Page4ExportToCsv undone), unquoted where Excel quoted it
        /// </summary>
        private static string Cell(string cell)
        {
            // Removes enclosing quotes and halves inner ones, e.g. "a""b" becomes a"b.
            if (cell.Length > 1 && cell.StartsWith("\"") && cell.EndsWith("\""))
            {
                cell = cell.Substring(1, cell.Length - 2).Replace("\"\"", "\"");
            }
            // Placeholders are restored after unquoting, so a quoted "#tab#" still becomes a tab.
            cell = cell.Replace("#tab#", "\t").Replace("#cr#", "\r").Replace("#ln#", "\n");
            // Drops the protecting #, e.g. #=SUM(A1) becomes =SUM(A1) and #" becomes ".
            if (cell == "#\"" || cell.StartsWith("#-") || cell.StartsWith("#+") || cell.StartsWith("#="))
            {
                cell = cell.Substring(1);
            }
            return cell;
        }
    }
}
