/*
 * Third step of an export wizard: it gathers the language, format and filter choices that later
 * export code reads through this page's public properties. Each IsVisibleChanged handler reads the
 * current choices from Page1Export and Page2Export through GetPage. It rebuilds its combo boxes or
 * lists only when page 2's data differs from what is shown, so selections survive going back and
 * forth. Selection and click handlers copy control values into the properties, and most then call
 * CallStateChangedMethod so the wizard re-runs CanContinue. CanContinue decides, from page 1's
 * format and table flags, which fields must be filled. List entries mostly use the form "Name
 * (Number)", which several handlers build and ConfigurationsSelectionChanged parses back.
 */
namespace TranslationTool
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web;
using System.ComponentModel.Design;
using System.Reflection.Emit;
    public partial class Page3Export : DependantPage
        {
            public Page3Export()
            {
                InitializeComponent();

                ///Catalog texts can not exceed 250 characters.
                _txtMaxChar.Text = "250";
                // Both limit boxes start disabled. CheckTxtMaxCharClick and
                // CheckTxtMeaningMaxCharClick enable them only while their check boxes are ticked,
                // so the 250 default holds unless the user opts in.
                _txtMaxChar.IsEnabled = false;
                _txtMeaningMaxChar.Text = "250";
                _txtMeaningMaxChar.IsEnabled = false;
            }

            /// <summary>
            /// Set from the combo box in LanguagesSelectionChanged and not cleared when the user
            /// goes back a page; LanguagesIsVisibleChanged relies on that to decide whether the
            /// list must be rebuilt.
            /// </summary>
            public string SelectedLanguage { get; private set; }
            public string SelectedBaseLanguage { get; private set; }
            /// <summary>
            /// Holds the chosen _sourceLang entry, either a bare language name or "Name (Number)",
            /// depending on which form SettingsForXmlIsVisibleChanged used to fill that list.
            /// </summary>
            public string SelectedSourceLanguageForXml { get; private set; }
            /// <summary>
            /// Copied from Page2Export.Languages when the language or XML sections become visible.
            /// RefreshLanguages and LanguagesSelectionChanged read it, so it has to be assigned
            /// before they run.
            /// </summary>
            public List<LanguageTable> Languages { get; private set; }
            public List<string> AddLanguages { get; private set; }
            /// <summary>
            /// Maps configuration id to name, parsed from the selected list entries. It stays null
            /// until the first selection, which SettingsForDesignerIsVisibleChanged treats as a
            /// list that has never been used.
            /// </summary>
            public Dictionary<int, string> Configurations { get; private set; }
            /// <summary>
            /// The Passolo pair holds the tag from GetListLangs (for example "de"), while the U7
            /// pair holds the matching key (for example "German").
            /// </summary>
            public string SourceLangPassolo { get; private set; }
            public string DestinationLangPassolo { get; private set; }
            public string SourceLangU7 { get; private set; }
            public string DestinationLangU7 { get; private set; }
            public bool GenerateGlossaryFile { get; private set; }
            public bool CheckTxtMaxChar { get; private set; }
            public bool CheckTxtMeaningMaxChar { get; private set; }
            /// <summary>
            /// Parsed from the limit boxes on every text change; text that does not parse as an
            /// unsigned 32-bit number is replaced by 250.
            /// </summary>
            public uint TextMaxChar { get; private set; }
            public uint TextMeaningMaxChar { get; private set; }
            public bool DatabaseIndependent { get; private set; }
            /// <summary>
            /// Vertical numbers chosen in the designer verticals combo box; null until a selection
            /// is made.
            /// </summary>
            public List<int> DesignerVerticals { get; private set; }

            /// <summary>
            /// These read the check boxes on each call instead of caching, so they reflect the
            /// controls at the moment the export asks.
            /// </summary>
            public bool TextsWithTranslations { get { return _textsWithTrans.IsChecked.Value; } }
            public bool TextsWithoutTranslations { get { return _textsWithoutTrans.IsChecked.Value; } }
            public bool UsedTexts { get { return _usedTexts.IsChecked.Value; } }
            public bool ExcludeFieldHelp { get { return _excludeFieldHelp.IsChecked.Value; } }
            public bool FieldHelpInUsage { get { return _fieldHelpInUsage.IsChecked.Value; } }
            public bool ExcludeLockedCatalogs { get { return _excludeLockedCatalogs.IsChecked.Value; } }

            /// <summary>
            /// Keeps the language combo box in step with page 2 without dropping a selection that
            /// is still valid.
            /// </summary>
            private void LanguagesIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                Page1Export page1 = GetPage<Page1Export>();
                Page2Export page2 = GetPage<Page2Export>();
                // Languages must be refreshed before RefreshLanguages runs, since that method
                // reads it in the designer-update branch.
                Languages = page2.Languages;

                ///Whenever SelectedLanguage is not empty , get the available designer languages only when: 
                ///The new list of designer langauges ,which is obtained in page2 with the new selected designer directory , has something different than the old list.
                ///Because if they are the same , _languages.Item already has the elements in list since page3 is calling RefreshLanguages() after page2 and the check is not necessary
                ///This situation happens when designer folder does not have any change but going back with back button causes that SelectedLanguage does not get cleared and if we proceed by selecting the language under page3 we get the last selcted designer directory
                bool isDifferent = false;
                // With no language selected there is nothing to keep, so the else branch simply
                // rebuilds the list.
                if (!string.IsNullOrEmpty(SelectedLanguage))
                {
                    // This condition picks the designer-update XML mode, where the combo box shows
                    // bare language names; every other mode shows page 2's AvailableLanguages
                    // strings. RefreshLanguages tests the same condition, so the comparison
                    // matches what it would fill in.
                    if (page2.ImportDesignerUpdate && (page1.Format == "XML (Passolo)") && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
                    {
                        List<LanguageTable> designerLanguagesFromPage2 = page2.Languages;
                        // Equal counts alone are not enough: each page 2 name must also appear in
                        // the combo box. For example, page 2 giving German and French while the
                        // box shows German and Italian marks the list as different and rebuilds
                        // it.
                        if (designerLanguagesFromPage2.Count == _languages.Items.Count)
                        {
                            for (int i = 0; i < designerLanguagesFromPage2.Count; i++)
                            {
                                bool isInList = false;
                                for (int j = 0; j < _languages.Items.Count; j++)
                                {
                                    if (_languages.Items[j].ToString() == designerLanguagesFromPage2[i].LanguageName)
                                    {
                                        isInList = true;
                                    }
                                }

                                if (!isInList)
                                {
                                    isDifferent = true;
                                }
                            }

                            if(isDifferent == true)
                            {
                                RefreshLanguages();
                            }
                        }

                        else
                        {
                            // A different count means the list changed, so it is rebuilt without
                            // comparing entries.
                            RefreshLanguages();
                        }
                    }

                    else
                    {
                        List<string> availableLanguagesFromPage2 = page2.AvailableLanguages;
                        if (availableLanguagesFromPage2.Count == _languages.Items.Count) //Check whether available langauges from page2 is different from the items in page3
                        {
                            // Same membership test as above, against the plain strings from
                            // AvailableLanguages.
                            for (int i = 0; i < availableLanguagesFromPage2.Count; i++)
                            {
                                bool isInList = false;
                                for (int j = 0; j < _languages.Items.Count; j++)
                                {
                                    if (_languages.Items[j].ToString() == availableLanguagesFromPage2[i])
                                    {
                                        isInList = true;
                                    }
                                }

                                if (!isInList)
                                {
                                    isDifferent = true;
                                }
                            }

                            if (isDifferent == true)
                            {
                                RefreshLanguages();
                            }
                        }

                        else
                        {
                            RefreshLanguages();
                        }

                    }

                }

                else
                {
                    RefreshLanguages();
                }

                // Reached on every path, so the wizard rechecks CanContinue after the list may
                // have changed.
                CallStateChangedMethod();
            }

            

            /// <summary>
            /// Records the chosen language, then rebuilds the additional-language list from
            /// Languages so that list never offers the language being translated.
            /// </summary>
            private void LanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (_languages.SelectedIndex > -1)
                {
                    // Cleared first so the additional list reflects only the current choice;
                    // selections made there for the previous language are dropped.
                    _addLanguages.Items.Clear();

                    SelectedLanguage = _languages.Items[_languages.SelectedIndex].ToString();
                    // Keeps the combo box text, which CanContinue tests, equal to the chosen item.
                    _languages.Text = SelectedLanguage;

                    if (SelectedLanguage != string.Empty)
                    {
                        // Catalog exports offer only catalog languages that are not the catalog
                        // base language; other exports offer every language. Entries are built as
                        // "Name (Number)", so the selected language is skipped only when
                        // SelectedLanguage has that same form.
                        if (GetPage<Page1Export>().CatalogsTable)
                        {
                            foreach (LanguageTable langTable in Languages)
                            {
                                string languange = langTable.LanguageName + " (" + langTable.LanguageNr + ")";

                                if (SelectedLanguage != languange && langTable.CatLang && !langTable.CatBaseLang)
                                    _addLanguages.Items.Add(languange);
                            }
                        }

                        else
                        {
                            foreach (LanguageTable langTable in Languages)
                            {
                                string languange = langTable.LanguageName + " (" + langTable.LanguageNr + ")";

                                if (SelectedLanguage != languange)
                                    _addLanguages.Items.Add(languange);
                            }
                        }
                    }


                    // Warns when base and target language match. CanContinue's final check then
                    // returns false unless texts with translations are selected.
                    if (!string.IsNullOrEmpty(SelectedBaseLanguage) && !string.IsNullOrEmpty(SelectedLanguage) && SelectedBaseLanguage == SelectedLanguage)
                        MessageBox.Show("It is not possible to export texts.\nThe 'Language to Translate' is the same as 'Base Language'", string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                }

                CallStateChangedMethod();
            }

            /// <summary>
            /// Only informs the user when the list is empty; the wizard itself is held back by
            /// CanContinue through the empty language text.
            /// </summary>
            private void LanguagesLoaded(object sender, RoutedEventArgs e)
            {
                //if _languages.Item is empty then
                if (_languages.Items.Count == 0)
                {
                    MessageBox.Show("No languages are available for the selected texts.\nCheck the language definitions in the update.CRM and CRM.designer database and make sure the 'CRM Sub-Language' is entered for your designer languages.", "No Languages Available", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            /// <summary>
            /// Rebuilds AddLanguages from scratch on each change, so it always mirrors the current
            /// multi-selection rather than accumulating earlier picks.
            /// </summary>
            private void AddLanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                AddLanguages = new List<string>();

                foreach (var item in _addLanguages.SelectedItems)
                {
                    AddLanguages.Add(item as string);
                }
            }

            /// <summary>
            /// Sets up either the XML (Passolo) controls or the CSV controls from page 1's format.
            /// It refills the source-language lists only when needed and fills the base-language
            /// list only while no base language is chosen.
            /// </summary>
            private void SettingsForXmlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                Page1Export page1 = GetPage<Page1Export>();
                Page2Export page2 = GetPage<Page2Export>();
                if (page1.Format == "XML (Passolo)")
                {
                   addLangText.Text = "Text Table Add. Lang. (XML)  ";
                    _sourceLanguage.IsEnabled = true;
                    _sourceLang.IsEnabled = true;
                    _destinationLanguage.IsEnabled = true;
                    _glossaryFile.IsEnabled = true;

                    ///If you want to export your base language and translations to the same file (e.g. a glossary CSV), select your desired additional languages here. 
                    ///Populating the LNG_ADDLANG column is beneficial if you import the end result in the DMS and search/replace for a specific language.
                    _addLanguages.IsEnabled = false;
                    // In XML mode the additional-language list is usable only for text table
                    // exports, and then allows a single choice; the CSV branch below allows
                    // extended selection.
                    if (page1.TextTable)
                    {
                        _addLanguages.IsEnabled = true;
                        _addLanguages.SelectionMode = SelectionMode.Single;
                    }

                    ///SelectedLanguage and SelectedSourceLanguageXml (also calls again for CallStateChangedMethod()) or SelectedLanguage should be the same
                    Languages = page2.Languages;
                    // isDifferent becomes true when the saved source language is still found among
                    // page 2's languages. Only when it is not found is _sourceLang cleared and
                    // refilled, which keeps a valid earlier choice.
                    bool isDifferent = false;

                    if (!string.IsNullOrEmpty(SelectedSourceLanguageForXml))
                    {
                        // Inside the XML branch this is the same designer-update test
                        // RefreshLanguages uses. That mode matches bare names; all other modes
                        // match "Name (Number)", mirroring how the list is filled below.
                        if (page2.ImportDesignerUpdate && (page1.DesignerTexts) && !page1.TextTable && !page1.CatalogsTable)
                        {                            
                            for (int i = 0; i < Languages.Count; i++)
                            {
                                if (SelectedSourceLanguageForXml == Languages[i].LanguageName)
                                {
                                    isDifferent = true;
                                }
                            }
                        }

                        else
                        {                            
                            for (int i = 0; i < Languages.Count; i++)
                            {
                                if (SelectedSourceLanguageForXml == Languages[i].LanguageName + " (" + Languages[i].LanguageNr + ")")
                                {
                                    isDifferent = true;
                                }
                            }
                        }

                        if (!isDifferent) //Call it again if available designer languages is already different from what is inside the combobox.
                        {
                            _sourceLang.Items.Clear();
                            if (page2.ImportDesignerUpdate && (page1.DesignerTexts) && !page1.TextTable && !page1.CatalogsTable)
                            {
                                foreach (var language in Languages)
                                {
                                    _sourceLang.Items.Add(language.LanguageName);
                                }
                            }

                            else
                            {
                                foreach (var language in Languages)
                                {
                                    _sourceLang.Items.Add(language.LanguageName + " (" + language.LanguageNr + ")");
                                }
                            }
                        }
                    }

                    else
                    {
                        // No source language chosen yet, so the list is always refilled.
                        _sourceLang.Items.Clear();
                        if (page2.ImportDesignerUpdate && (page1.DesignerTexts) && !page1.TextTable && !page1.CatalogsTable)
                        {
                            foreach (var language in Languages)
                            {
                                _sourceLang.Items.Add(language.LanguageName);
                            }
                        }

                        else
                        {
                            foreach (var language in Languages)
                            {
                                _sourceLang.Items.Add(language.LanguageName + " (" + language.LanguageNr + ")");
                            }
                        }
                    }

                    ///Source language for Passolo xml
                    List<string> lLanguage = new List<string>();
                    // Each Passolo list is cleared only when its own language has not been chosen.
                    // If either language is still missing, the sorted GetListLangs names are added
                    // to both lists.
                    if (string.IsNullOrEmpty(SourceLangPassolo))
                        _sourceLanguage.Items.Clear();

                    if (string.IsNullOrEmpty(DestinationLangPassolo))
                        _destinationLanguage.Items.Clear();

                    if (string.IsNullOrEmpty(SourceLangPassolo) || string.IsNullOrEmpty(DestinationLangPassolo))
                    {
                        foreach (var item in GetListLangs())
                        {
                            lLanguage.Add(item.Key);
                        }

                        // Sorting gives the combo boxes alphabetical order, e.g. Albanian before
                        // Bulgarian, whatever order the dictionary enumerates in.
                        lLanguage.Sort();
                        foreach (string subelement in lLanguage)
                        {
                            _sourceLanguage.Items.Add(subelement);
                            _destinationLanguage.Items.Add(subelement);
                        }
                    }
                }

                else
                {
                    // CSV exports use the additional-language list with extended selection and
                    // disable every XML-only control.
                    addLangText.Text = "Additional Languages (CSV)  ";
                    _addLanguages.SelectionMode = SelectionMode.Extended;
                    _addLanguages.IsEnabled = true;
                    _sourceLanguage.IsEnabled = false;
                    _sourceLang.IsEnabled = false;
                    _destinationLanguage.IsEnabled = false;
                    _glossaryFile.IsEnabled = false;                   
                }

                // The base language is selectable only for text table exports.
                if (page1.TextTable)
                {
                    _baseLang.IsEnabled = true;
                }

                else
                {
                    _baseLang.IsEnabled = false;
                }

                // Filled only while no base language is chosen, so a chosen base language survives
                // revisits of this page.
                if (string.IsNullOrEmpty(SelectedBaseLanguage))
                {
                    _baseLang.Items.Clear();
                    // This fixed entry comes first, so each combo box index is one higher than the
                    // matching LanguagesU7 index.
                    _baseLang.Items.Add("Language-independent (0)");

                    List<LanguageTable> lBaseLanguages = page2.LanguagesU7;
                    foreach (var item in lBaseLanguages)
                    {
                        _baseLang.Items.Add(item.LanguageName + " (" + item.LanguageNr + ")");
                    }
                    // Preselects the entry whose number equals page 2's base language by setting
                    // the combo box text, then reads SelectedBaseLanguage from the item at
                    // SelectedIndex.
                    for (int i = 0; i < lBaseLanguages.Count; i++)
                    {
                        if (lBaseLanguages[i].LanguageNr == page2.BaseLang)
                        {
                            _baseLang.Text = lBaseLanguages[i].LanguageName + " (" + lBaseLanguages[i].LanguageNr + ")";
                            SelectedBaseLanguage = _baseLang.Items[_baseLang.SelectedIndex].ToString();
                        }
                    }
                }
                CallStateChangedMethod();
            }

            /// <summary>
            /// Stores the XML source language and copies it into the text that CanContinue tests
            /// for being non-empty.
            /// </summary>
            private void SourceLangSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (_sourceLang.SelectedIndex > -1)
                {
                    SelectedSourceLanguageForXml = _sourceLang.Items[_sourceLang.SelectedIndex].ToString();
                    _sourceLang.Text = SelectedSourceLanguageForXml;
                }
                CallStateChangedMethod();
            }

            /// <summary>
            /// Builds a new dictionary on each call. Keys are the English names shown in both
            /// Passolo combo boxes; values are the language tags stored in SourceLangPassolo and
            /// DestinationLangPassolo, some with a region or script part such as zh-CN.
            /// </summary>
            static public Dictionary<string, string> GetListLangs()
            {
                //Keys:
                //German
                //English
                //Swedish
                //Finnish
                //French
                //Norwegian
                //Spanish
                //Turkish
                //Portuguese
                //Croatian
                //Dutch
                //Serbian
                //Danish
                //Romanian
                //Italian
                //Japanese
                //Czech
                //Chinese
                //Hungarian
                //Korean
                //Slovakian
                //Bulgarian
                //Polish
                //Thai
                //Greek
                //Ukrainian
                //Slovenian
                //Russian
                //Albanian
                return new Dictionary<string, string>() 
                { 
                    { "German","de"},
                    { "English","en"},
                    { "Swedish","sv"},
                    { "Finnish","fi"},
                    { "French","fr"},	
                    { "Norwegian","no"},
                    { "Spanish","es"},
                    { "Turkish","tr"},
                    { "Portuguese","pt"},
                    { "Croatian","hr"},
                    { "Dutch","nl"},
                    { "Serbian","sr-Latn-CS"},
                    { "Danish","da"},
                    { "Romanian","ro"},
                    { "Italian","it"},
                    { "Japanese","ja"},
                    { "Czech","cs"},
                    { "Chinese","zh-CN"},
                    { "Hungarian","hu"},
                    { "Korean","ko"},
                    { "Slovakian","sk"},
                    { "Bulgarian","bg"},
                    { "Polish","pl"},
                    { "Thai","th"},
                    { "Greek","el"},
                    { "Ukrainian","uk"},
                    { "Slovenian","sl"},
                    { "Russian","ru"},
                    { "Albanian","sq"}
                };
            }

            /// <summary>
            /// Looks the chosen name up in GetListLangs and stores its tag and name; a name not in
            /// the dictionary leaves both properties at their previous values.
            /// </summary>
            private void PassoloSourceLanguageSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (_sourceLanguage.SelectedIndex > -1)
                {
                    string selectedLanguage = _sourceLanguage.Items[_sourceLanguage.SelectedIndex].ToString();
                    _sourceLanguage.Text = selectedLanguage;

                    foreach (var lang in GetListLangs())
                    {
                        if (lang.Key == selectedLanguage)
                        {
                            SourceLangPassolo = lang.Value;
                            SourceLangU7 = lang.Key;
                        }
                    }
                }

                CallStateChangedMethod();
            }

            /// <summary>
            /// Same lookup as for the source language, feeding the destination properties.
            /// </summary>
            private void PassoloDestinationLanguageSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (_destinationLanguage.SelectedIndex > -1)
                {
                    string selectedLanguage = _destinationLanguage.Items[_destinationLanguage.SelectedIndex].ToString();
                    _destinationLanguage.Text = selectedLanguage;

                    foreach (var lang in GetListLangs())
                    {
                        if (lang.Key == selectedLanguage)
                        {
                            DestinationLangPassolo = lang.Value;
                            DestinationLangU7 = lang.Key;
                        }
                    }
                }

                CallStateChangedMethod();
            }

            /// <summary>
            /// Mirrors the check box into GenerateGlossaryFile; the box is enabled only in XML
            /// mode.
            /// </summary>
            private void GlossaryFileChecked(object sender, RoutedEventArgs e)
            {
                if (_glossaryFile.IsChecked.Value)
                    GenerateGlossaryFile = true;
                else
                    GenerateGlossaryFile = false;
            }

            /// <summary>
            /// Enables the designer options only when designer texts are exported, and refills the
            /// configuration list from page 2 when it is new or has changed.
            /// </summary>
            private void SettingsForDesignerIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                Page1Export page1 = GetPage<Page1Export>();
                Page2Export page2 = GetPage<Page2Export>();
                if (page1.DesignerTexts)
                {
                    _configurations.IsEnabled = true;
                    _checkTxtMaxChar.IsEnabled = true;
                    _checkTxtMeaningMaxChar.IsEnabled = true;
                    _designerVerticals.IsEnabled = true;

                    Dictionary<int, string> tmpConfigurations = page2.Configurations;
                    // Configurations stays null until the user selects a configuration, so a null
                    // value sends control to the else branch, which rebuilds unconditionally.
                    if (Configurations != null)
                    {
                        // The list counts as changed if the sizes differ or any page 2 entry,
                        // formatted as "Name (Id)", is missing. Rebuilding drops the current
                        // selection, so it is skipped when nothing changed.
                        bool isDifferent = _configurations.Items.Count != tmpConfigurations.Count;
                        foreach (var item in tmpConfigurations)
                        {
                            if (!_configurations.Items.Contains(item.Value + " (" + item.Key + ")"))
                            {
                                isDifferent = true;
                            }
                        }

                        if (isDifferent)
                        {
                            _configurations.Items.Clear();
                            foreach (var item in tmpConfigurations)
                            {
                                _configurations.Items.Add(item.Value + " (" + item.Key + ")");
                            }
                        }
                    }

                    else
                    {
                        {
                            _configurations.Items.Clear();
                            foreach (var item in tmpConfigurations)
                            {
                                _configurations.Items.Add(item.Value + " (" + item.Key + ")");
                            }
                        }
                    }
                }

                else
                {
                    // Without designer texts every designer option is disabled and its check box
                    // unticked. CheckTxtMaxChar and CheckTxtMeaningMaxChar are assigned only in
                    // the click handlers.
                    _configurations.IsEnabled = false;
                    _configurations.Items.Clear();
                    _txtMaxChar.IsEnabled = false;
                    _txtMeaningMaxChar.IsEnabled = false;
                    _checkTxtMaxChar.IsEnabled = false;
                    _checkTxtMaxChar.IsChecked = false;
                    _checkTxtMeaningMaxChar.IsEnabled = false;
                    _checkTxtMeaningMaxChar.IsChecked = false;
                    _designerVerticals.IsEnabled = false;
                }

                CallStateChangedMethod();
            }

            /// <summary>
            /// Parses each selected "Name (Id)" entry back into Configurations. For "Sales Forms
            /// (12)", splitting on spaces gives Sales, Forms and (12); the last word stripped of
            /// parentheses yields id 12, and the other words rejoin as "Sales Forms".
            /// </summary>
            private void ConfigurationsSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                Configurations = new Dictionary<int, string>();

                string[] separator = new string[] { "(", ")" };
                foreach (var item in _configurations.SelectedItems)
                {
                    string[] words = item.ToString().Split(' ');
                    // The id must be the last space-separated word; parentheses inside the name
                    // itself stay part of configName.
                    string id = words[words.Length - 1].Split(separator, StringSplitOptions.RemoveEmptyEntries)[0];

                    string configName = string.Empty;
                    for (int i = 0; i < words.Length - 1; i++)
                    {
                        if (i < words.Length - 2)
                            configName += words[i] + " ";
                        else
                            configName += words[i];
                    }

                    // An id that is not a number, or one already added, throws, and that entry is
                    // skipped without notice.
                    try
                    {
                        int nid = Convert.ToInt32(id);
                        Configurations.Add(nid, configName);
                    }
                    catch (Exception)
                    {
                    }
                }
                CallStateChangedMethod();
            }

            /// <summary>
            /// Only makes the wizard recheck CanContinue when the configuration list is shown or
            /// hidden.
            /// </summary>
            private void ConfigurationsIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                CallStateChangedMethod();
            }

            /// <summary>
            /// Parses the box on every text change. An empty box, letters, a negative number or a
            /// value above the UInt32 range throws, shows the error and restores 250; that raises
            /// this handler again, which sets TextMaxChar to 250.
            /// </summary>
            private void TextMaxCharTextChanged(object sender, TextChangedEventArgs e)
            {
                try
                {
                    TextMaxChar = Convert.ToUInt32(_txtMaxChar.Text);
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    _txtMaxChar.Text = "250";   //Default
                }
            }

            /// <summary>
            /// Same parsing and reset to 250 as TextMaxCharTextChanged, for the meaning limit.
            /// </summary>
            private void TextMeaningMaxCharTextChanged(object sender, TextChangedEventArgs e)
            {
                try
                {
                    TextMeaningMaxChar = Convert.ToUInt32(_txtMeaningMaxChar.Text);
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    _txtMeaningMaxChar.Text = "250";   //Default
                }
            }

            /// <summary>
            /// Ties the check box both to CheckTxtMeaningMaxChar and to whether the limit box can
            /// be edited.
            /// </summary>
            private void CheckTxtMeaningMaxCharClick(object sender, RoutedEventArgs e)
            {
                if (_checkTxtMeaningMaxChar.IsChecked.Value)
                {
                    CheckTxtMeaningMaxChar = true;
                    _txtMeaningMaxChar.IsEnabled = true; //it is allowed to change the max-value                
                }

                else
                {
                    CheckTxtMeaningMaxChar = false;
                    _txtMeaningMaxChar.IsEnabled = false; //it is not allowed to change the max-value   
                }
            }

            /// <summary>
            /// Same pairing as CheckTxtMeaningMaxCharClick, for the text limit.
            /// </summary>
            private void CheckTxtMaxCharClick(object sender, RoutedEventArgs e)
            {
                if (_checkTxtMaxChar.IsChecked.Value)
                {
                    CheckTxtMaxChar = true;
                    _txtMaxChar.IsEnabled = true; //it is allowed to change the max-value                
                }

                else
                {
                    CheckTxtMaxChar = false;
                    _txtMaxChar.IsEnabled = false; //it is not allowed to change the max-value   
                }
            }

            /// <summary>
            /// Mirrors the check box into DatabaseIndependent.
            /// </summary>
            private void DatabseIndependentClick(object sender, RoutedEventArgs e)
            {
                if (_databaseIndependent.IsChecked.Value)
                    DatabaseIndependent = true;

                else
                    DatabaseIndependent = false;
            }

            /// <summary>
            /// Each block checks one combination of page 1's format, designer and text table flags,
            /// and later blocks overwrite returnValue, so the last matching block decides. For
            /// example, designer texts in XML format with a text table match four blocks, and only
            /// the final one counts: it requires all language fields, a configuration and a base
            /// language different from the target.
            /// </summary>
            public override bool CanContinue()
            {
                // Every combination of DesignerTexts and format matches at least one block below,
                // so this default is always overwritten.
                bool returnValue = false;

                Page1Export page1 = GetPage<Page1Export>();
                if (page1.DesignerTexts && page1.Format != "XML (Passolo)")
                {
                    if (_configurations.SelectedItems.Count > 0 && _languages.Text != string.Empty)
                        returnValue = true;
                    else
                        returnValue = false;
                }

                if (page1.DesignerTexts && page1.TextTable && page1.Format != "XML (Passolo)")
                {
                    if (_configurations.SelectedItems.Count > 0 && _languages.Text != string.Empty && _baseLang.Text != string.Empty && _languages.Text != _baseLang.Text)
                        returnValue = true;
                    else
                        returnValue = false;
                }

                if (page1.Format == "XML (Passolo)")
                {
                    if (_languages.Text != string.Empty && _sourceLanguage.Text != string.Empty &&
                        _destinationLanguage.Text != string.Empty && _sourceLang.Text != string.Empty)
                        returnValue = true;

                    else
                        returnValue = false;
                }

                if (page1.Format == "XML (Passolo)" && page1.TextTable)
                {
                    if (_languages.Text != string.Empty && _sourceLanguage.Text != string.Empty &&
                        _destinationLanguage.Text != string.Empty && _sourceLang.Text != string.Empty && _baseLang.Text != string.Empty && _languages.Text != _baseLang.Text)
                        returnValue = true;

                    else
                        returnValue = false;
                }
                
                if (page1.DesignerTexts && page1.Format == "XML (Passolo)")
                {
                    if (_languages.Text != string.Empty && _sourceLanguage.Text != string.Empty &&
                        _destinationLanguage.Text != string.Empty && _configurations.SelectedItems.Count > 0 && _sourceLang.Text != string.Empty)
                        returnValue = true;

                    else
                        returnValue = false;
                }

                if (page1.DesignerTexts && page1.Format == "XML (Passolo)" && page1.TextTable)
                {
                    if (_languages.Text != string.Empty && _sourceLanguage.Text != string.Empty &&
                        _destinationLanguage.Text != string.Empty && _configurations.SelectedItems.Count > 0 && _sourceLang.Text != string.Empty && _baseLang.Text != string.Empty && _languages.Text != _baseLang.Text)
                        returnValue = true;

                    else
                        returnValue = false;
                }

                // Exports without designer texts, and not in XML format, need only a target
                // language; for text tables the next block also requires a distinct base language.
                if (!page1.DesignerTexts && page1.Format != "XML (Passolo)")
                {
                    if (_languages.Text != string.Empty)
                        returnValue = true;

                    else
                        returnValue = false;
                }

                if (!page1.DesignerTexts && page1.TextTable && page1.Format != "XML (Passolo)")
                {
                    if (_languages.Text != string.Empty && _baseLang.Text != string.Empty && _languages.Text != _baseLang.Text)
                        returnValue = true;

                    else
                        returnValue = false;
                }

                //prior to version 7, this if-clause was for disabling the item in the previous wizard page
                //but it caused an odd behavior if a user was going back and selected another export type
                //because after that he could not select the previously disabled item anymore
                if (!TextsWithTranslations && !string.IsNullOrEmpty(SelectedLanguage) && SelectedLanguage == SelectedBaseLanguage)
                {
                    // The condition already guarantees the two are equal, so this sets false:
                    // without texts with translations, target and base language must differ.
                    returnValue = SelectedLanguage != SelectedBaseLanguage;
                }

                return returnValue;
            }

            //Even if the "Language to Translate" is disabled for the Base language, the returning BaseLanguageNummer is "Language"
            //Base Language (e.g. U7) munst be in the Language Table
            private void BaseLangSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // Copies the selection into SelectedBaseLanguage and into the combo box text that
                // CanContinue compares with _languages.Text.
                SelectedBaseLanguage = _baseLang.Items[_baseLang.SelectedIndex].ToString();
                _baseLang.Text = SelectedBaseLanguage;
                // The same warning as in LanguagesSelectionChanged, raised from the base side so
                // it appears whichever language is chosen second.
                if (!string.IsNullOrEmpty(SelectedBaseLanguage) && !string.IsNullOrEmpty(SelectedLanguage) && SelectedBaseLanguage == SelectedLanguage)
                    MessageBox.Show("It is not possible to export texts.\nThe 'Language to Translate' is the same as 'Base Language'", string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                CallStateChangedMethod();
            }

            /// <summary>
            /// Rebuilds both language lists from scratch; the additional list stays empty until
            /// LanguagesSelectionChanged fills it for a chosen language. Designer-update XML mode
            /// lists bare names from Languages, and every other mode lists page 2's
            /// AvailableLanguages as given.
            /// </summary>
            private void RefreshLanguages()
            {
                Page1Export page1 = GetPage<Page1Export>();
                Page2Export page2 = GetPage<Page2Export>();

                _languages.Items.Clear();
                _addLanguages.Items.Clear();
                if (page2.ImportDesignerUpdate && (page1.Format == "XML (Passolo)") && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
                {
                    foreach (LanguageTable lang in Languages)
                    {
                        _languages.Items.Add(lang.LanguageName);
                    }
                }
                else
                {
                    foreach (string lang in page2.AvailableLanguages)
                    {
                        _languages.Items.Add(lang);
                    }
                }
            }

            /// <summary>
            /// Maps the combo box index to the vertical numbers to export, with 0 in every set.
            /// Index 0 selects all four, 1 to 3 add one further number each, and 4 to 6 add two,
            /// e.g. index 5 gives 0, 1 and 3. Any other index, such as -1, leaves DesignerVerticals
            /// unchanged.
            /// </summary>
            private void DesignerVerticalsSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                int selectedIndex = _designerVerticals.SelectedIndex;

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 0)
                {
                    DesignerVerticals = new List<int>() { 0, 1, 2, 3 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 1)
                {
                    DesignerVerticals = new List<int>() { 0, 1 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 2)
                {
                    DesignerVerticals = new List<int>() { 0, 2 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 3)
                {
                    DesignerVerticals = new List<int>() { 0, 3 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 4)
                {
                    DesignerVerticals = new List<int>() { 0, 1, 2 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 5)
                {
                    DesignerVerticals = new List<int>() { 0, 1, 3 };
                }

                //(All) - Type(0), Application(1), Behavior(2), Runtime(3)
                if (selectedIndex == 6)
                {
                    DesignerVerticals = new List<int>() { 0, 2, 3 };
                }
            }

            /// <summary>
            /// In the form, this wizard is visible if:
            /// TextsWithTranslations -> hence there is no selection for the base language
            /// </summary>
            private void TextsWithTransClick(object sender, RoutedEventArgs e)
            {
                // Texts with and without translations exclude each other: ticking one disables the
                // other. With translations the base language list is disabled; unticking
                // re-enables it only for text table exports.
                Page1Export page1 = GetPage<Page1Export>();
                if (TextsWithTranslations)
                {
                    _textsWithoutTrans.IsEnabled = false;
                    _baseLang.IsEnabled = false;
                }

                else
                {
                    _textsWithoutTrans.IsEnabled = true;
                    if (page1.TextTable)
                    {
                        _baseLang.IsEnabled = true;
                    }
                }               
            }

            /// <summary>
            /// Counterpart to TextsWithTransClick, disabling the with-translations box while this
            /// one is ticked.
            /// </summary>
            private void TextsWithoutTransClick(object sender, RoutedEventArgs e)
            {
                if (TextsWithoutTranslations)
                {
                    _textsWithTrans.IsEnabled = false;
                }

                else
                {
                    _textsWithTrans.IsEnabled = true;
                }
            }

            /// <summary>
            /// Re-applies option availability from page 1 each time the further options become
            /// visible, since page 1 may have changed since the last visit.
            /// </summary>
            private void FurtherOptionsIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                if (TextsWithTranslations)
                {
                    _baseLang.IsEnabled = false;
                }
                Page1Export page1 = GetPage<Page1Export>();

                // Database independence is offered for catalog and designer exports only;
                // otherwise the box is also unticked.
                if(page1.CatalogsTable || page1.DesignerTexts)
                {
                    _databaseIndependent.IsEnabled = true;

                }

                else
                {
                    _databaseIndependent.IsEnabled = false;
                    _databaseIndependent.IsChecked = false;

                }

                // The used-text and field-help filters apply only to text table exports, and the
                // locked-catalog filter only to catalog exports. Disabling keeps the check state,
                // which the filter properties still report.
                _usedTexts.IsEnabled = page1.TextTable;
                _excludeFieldHelp.IsEnabled = page1.TextTable;
                _fieldHelpInUsage.IsEnabled = page1.TextTable;            
                _excludeLockedCatalogs.IsEnabled = page1.CatalogsTable;


            }
        }
}
