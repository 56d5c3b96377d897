/*
 * Reads a translated XML file once per combination of path, database-independence and database
 * kind, and keeps the result in AllTexts until one of the three changes. Each time the page
 * becomes visible it also reloads the designer languages and rebuilds the target-language list. It
 * then finds the file's language among them (LangId). The selection and text handlers store the
 * target language and station number that later pages read. CanContinue needs a successful read
 * and, when the text or catalog table is imported, a positive station number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace TranslationTool
{
    /// <summary>
    /// Import from XML (Passolo), third page: reads the translated file, shows its language (which may be
    /// changed to another designer language) and asks for the station number of the new texts
    /// </summary>
    public partial class Page3Import : DependantPage
    {
        /// <summary>
        /// The entries of a translation file (or, for the glossary of an export, of one language)
        /// </summary>
        public class Texts
        {
            public List<TextTable> AllTexts { get; set; }
            public List<CatalogTable> AllCatalogs { get; set; }
            public List<Designer> AllDesignerTexts { get; set; }
            public List<CatalogTable> SkippedCatalogs { get; set; }
            /// <summary>
            /// Maps each designer ConfigId to the ConfigName of the last entry read with that id.
            /// </summary>
            public Dictionary<int, string> Configurations { get; set; }
            /// <summary>
            /// Set from the Language attribute of a designer entry with a negative LangNo, and
            /// otherwise left empty; a non-empty value makes languages match by name instead of by
            /// TextLangNr.
            /// </summary>
            public string TextLangName { get; set; }
            public long TextLangNr { get; set; }
            /// <summary>
            /// Counts every Entry element, including those whose Id prefix is none of T, C or D, so
            /// it can exceed the sum of the lists.
            /// </summary>
            public int Count { get; set; }
        }

        private const int MaxTextLength = 2000; // longer texts go to LongText, as the field help import does
        private string _fileRead = string.Empty; // the file read, with the options that it was read with
        private List<LanguageTable> _designerLanguages = new List<LanguageTable>();

        public Page3Import()
        {
            InitializeComponent();
            // An empty TextLangName before any read lets the label and language matching fall back
            // to TextLangNr.
            AllTexts = new Texts { TextLangName = string.Empty };
        }

        public Texts AllTexts { get; private set; }
        public int CurrentStatNr { get; private set; }
        public int TargetLangId { get; private set; }
        public string TargetLangName { get; private set; }
        public int LangId { get; private set; }
        public bool UpdateDefaultTexts => _updateDefaultTexts.IsChecked == true;

        private void Page3ImportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                return;
            }

            var page1 = GetPage<Page1Import>();
            var page2 = GetPage<Page2Import>();
            // The station number is used only for text-table and catalog entries, so the box is
            // disabled otherwise.
            _stationNr.IsEnabled = page1.TextTable || page1.CatalogsTable;
            _updateDefaultTexts.IsEnabled = page1.DesignerTexts;
            _targetLanguages.IsEnabled = page1.DesignerTexts;

            // The cache key joins the three read options, e.g. "path|True|False"; changing any of
            // them forces a new read.
            var fileRead = string.Join("|", page1.PathToImportFile, page1.DatabaseIndependent, GetPage<StartPage>().Mss);
            if (fileRead != _fileRead)
            {
                try
                {
                    AllTexts = ReadTexts(page1.PathToImportFile, page1.DatabaseIndependent, GetPage<StartPage>().Mss);
                    // Stored only after ReadTexts succeeds, so a failed read is retried on the
                    // next visit.
                    _fileRead = fileRead;
                }
                catch (Exception ex)
                {
                    AllTexts = new Texts { TextLangName = string.Empty };
                    // An empty key also makes CanContinue return false until a file is read
                    // successfully.
                    _fileRead = string.Empty;
                    MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Shows the language name if a designer entry supplied one, otherwise the number
                // from the first non-negative LangNo.
                _textLanguage.Text = AllTexts.TextLangName != string.Empty ? AllTexts.TextLangName : AllTexts.TextLangNr.ToString();
                _fileInfo.Text = string.Format("{0} entries in the file: {1} texts, {2} catalog values ({3} without external key in base language), {4} designer texts",
                    AllTexts.Count, AllTexts.AllTexts?.Count ?? 0, AllTexts.AllCatalogs?.Count ?? 0, AllTexts.SkippedCatalogs?.Count ?? 0, AllTexts.AllDesignerTexts?.Count ?? 0);
            }

            try
            {
                // Reloaded on every visit, unlike the file, so changed connection settings take
                // effect; without designer texts or a designer connection the list stays empty.
                _designerLanguages = page1.DesignerTexts && page2.StringConnectionToDesigner != string.Empty ? GetLanguagesDesigner() : new List<LanguageTable>();
            }
            catch (Exception ex)
            {
                _designerLanguages = new List<LanguageTable>();
                MessageBox.Show(ex.Message, "Error Connecting to Database", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Matches by name when the file named its language, otherwise by language number;
            // LangId is 0 when no designer language matches.
            var fileLanguage = _designerLanguages.FirstOrDefault(language => AllTexts.TextLangName != string.Empty
                ? language.LanguageName == AllTexts.TextLangName
                : language.LanguageNr == AllTexts.TextLangNr);
            LangId = fileLanguage?.LangId ?? 0;

            _targetLanguages.Items.Clear();
            // The blank first item means "keep the file's language", so combo index i maps to
            // _designerLanguages[i - 1].
            _targetLanguages.Items.Add(string.Empty);
            foreach (var language in _designerLanguages)
            {
                _targetLanguages.Items.Add(language.LanguageName);
            }
            // Reset because the rebuilt list has no selection.
            TargetLangId = 0;
            TargetLangName = string.Empty;

            CallStateChangedMethod();
        }

        private void TargetLanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 (the blank item) and -1 (nothing selected) both give no target; index 3
            // picks _designerLanguages[2].
            var language = _targetLanguages.SelectedIndex > 0 ? _designerLanguages[_targetLanguages.SelectedIndex - 1] : null;
            TargetLangId = language?.LangId ?? 0;
            TargetLangName = language?.LanguageName ?? string.Empty;
            CallStateChangedMethod();
        }

        private void StationNrTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that is not a whole number leaves stationNr at 0, which CanContinue treats as
            // missing.
            int.TryParse(_stationNr.Text, out var stationNr);
            CurrentStatNr = stationNr;
            CallStateChangedMethod();
        }

        private void UpdateDefaultTextsClick(object sender, RoutedEventArgs e)
        {
            CallStateChangedMethod();
        }

        public override bool CanContinue()
        {
            var page1 = GetPage<Page1Import>();
            // A station number above zero is needed only when the text or catalog table is
            // imported.
            return _fileRead != string.Empty && (CurrentStatNr > 0 || !(page1.TextTable || page1.CatalogsTable));
        }

        public List<LanguageTable> GetLanguagesU7()
        {
            var page2 = GetPage<Page2Import>();
            // Reads the CRM language table, named by the connection's table prefix, through the
            // SQL Server or the Oracle reader as the start page chose.
            var query = "SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + page2.TablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
            return GetPage<StartPage>().Mss
                ? LanguageTable.GetLanguagesFromMss(page2.StringConnectionToU7, query)
                : LanguageTable.GetLanguagesFromOra(page2.StringConnectionToU7, query);
        }

        public List<LanguageTable> GetLanguagesDesigner()
        {
            var page2 = GetPage<Page2Import>();
            // For an update import every portal language is offered; otherwise only those with an
            // mmsublanguage.
            var query = page2.ImportDesignerUpdate
                ? "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE ORDER BY name ASC"
                : "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE WHERE mmsublanguage IS NOT NULL ORDER BY name ASC";
            return LanguageTable.GetLanguages(page2.StringConnectionToDesigner, query);
        }

        /// <summary>
        /// Reads the entries of a translated XML (Passolo) export: texts (T_stNo_no), catalog values
        /// (C_catNo_...) and designer texts (D_...). Catalog values without an external key in the base
        /// language cannot be found database-independently: they are skipped.
        /// </summary>
        private static Texts ReadTexts(string path, bool databaseIndependent, bool mss)
        {
            var texts = new Texts
            {
                AllTexts = new List<TextTable>(),
                AllCatalogs = new List<CatalogTable>(),
                AllDesignerTexts = new List<Designer>(),
                SkippedCatalogs = new List<CatalogTable>(),
                Configurations = new Dictionary<int, string>(),
                TextLangName = string.Empty
            };
            // With no resolver, external DTDs and entities are not fetched while loading.
            var document = new XmlDocument { XmlResolver = null };
            document.Load(path);

            foreach (XmlElement entry in document.GetElementsByTagName("Entry"))
            {
                // An Id such as "T_12_5" splits into the kind "T", station number 12 and number 5.
                var id = entry.GetAttribute("Id").Split('_');
                // Turns the tab, carriage-return and line-feed placeholder tags back into the
                // characters.
                var text = entry.InnerText.Replace("<PL DATA=\"\\t\">", "\t").Replace("<PL DATA=\"\\r\">", "\r").Replace("<PL DATA=\"\\n\">", "\n");
                // GetAttribute returns an empty string for a missing attribute, which
                // Convert.ToInt32 rejects; so a missing number attribute fails the whole read.
                var langNo = Convert.ToInt32(entry.GetAttribute("LangNo"));
                // The first non-negative language number becomes the file's number; a 0 does not
                // fix it, so a later positive number can still replace it.
                if (langNo >= 0 && texts.TextLangNr == 0)
                {
                    texts.TextLangNr = langNo;
                }
                texts.Count++;

                if (id[0] == "T")
                {
                    var textTable = new TextTable { TextStNo = Convert.ToInt64(id[1]), TextINo = Convert.ToInt64(id[2]), LanguageNr = langNo };
                    // Packs both numbers into one key, e.g. station 3 and number 7 give (3 << 32)
                    // + 7 = 12884901895.
                    textTable.Id04 = (textTable.TextStNo << 32) + textTable.TextINo;
                    // Length is measured before quotes are doubled: 1999 characters go to Text,
                    // 2000 to LongText.
                    if (text.Length < MaxTextLength)
                    {
                        // For SQL Server single quotes are doubled, e.g. it's becomes it''s;
                        // Oracle texts are kept as read.
                        textTable.Text = mss ? text.Replace("'", "''") : text;
                    }
                    else
                    {
                        textTable.LongText = mss ? text.Replace("'", "''") : text;
                    }
                    texts.AllTexts.Add(textTable);
                }
                else if (id[0] == "C")
                {
                    var catalog = new CatalogTable
                    {
                        CatNo = Convert.ToInt32(id[1]),
                        LanguageNr = langNo,
                        TenantNr = Convert.ToInt32(entry.GetAttribute("TenantNo")),
                        TextInBaseLanguage = entry.GetAttribute("BaseLang"),
                        Code = Convert.ToInt32(entry.GetAttribute("Code")),
                        ParentCode = Convert.ToInt32(entry.GetAttribute("ParentCode")),
                        ExtKeyBaseLang = entry.GetAttribute("ExtKeyBaseLang"),
                        ExtKey = entry.GetAttribute("ExtKey"),
                        Text = mss ? text.Replace("'", "''") : text
                    };
                    // When importing database-independently a catalog value is found by its
                    // base-language external key, so values without one are kept apart and only
                    // counted.
                    if (databaseIndependent && catalog.ExtKeyBaseLang == string.Empty)
                    {
                        texts.SkippedCatalogs.Add(catalog);
                    }
                    else
                    {
                        texts.AllCatalogs.Add(catalog);
                    }
                }
                else if (id[0] == "D")
                {
                    // Designer texts get doubled quotes whatever the database kind; VerticalId is
                    // -1 when the attribute is absent.
                    var designer = new Designer
                    {
                        LangText = text.Replace("'", "''"),
                        Usage = entry.GetAttribute("Origin"),
                        Meaning = entry.GetAttribute("Comment"),
                        LanguageName = entry.GetAttribute("Language"),
                        LanguageNr = langNo,
                        ConfigId = Convert.ToInt32(entry.GetAttribute("ConfigId")),
                        ConfigName = entry.GetAttribute("ConfigName"),
                        CustomConfigId = entry.GetAttribute("CustomConfigId"),
                        CustomConfigName = entry.GetAttribute("CustomConfigName"),
                        TextId = Convert.ToInt32(entry.GetAttribute("TextId")),
                        TextGroupName = entry.GetAttribute("TextGrpName"),
                        Nr = Convert.ToInt32(entry.GetAttribute("No")),
                        VerticalId = entry.HasAttribute("VerticalId") ? Convert.ToInt32(entry.GetAttribute("VerticalId")) : -1
                    };
                    // A negative language number marks a designer entry that names its language
                    // instead, and the last such entry wins.
                    if (langNo < 0)
                    {
                        texts.TextLangName = designer.LanguageName;
                    }
                    // The indexer overwrites, so a repeated ConfigId keeps the last name read.
                    texts.Configurations[designer.ConfigId] = designer.ConfigName;
                    texts.AllDesignerTexts.Add(designer);
                }
            }
            return texts;
        }
    }
}
