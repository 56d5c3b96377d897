/*
 * WPF wizard page that collects the settings for a text export: the languages to translate, extra
 * languages, a base language, designer configurations, verticals, optional character limits and
 * several filter flags. Each section fills its controls from the earlier wizard pages, read
 * through GetPage, when it becomes visible. Languages and configurations are shown as "Name (Nr)"
 * strings, and the selection handlers parse them back into numbers and names. The selection and
 * visibility handlers for languages, base language and configurations end with
 * CallStateChangedMethod. CanContinue combines the stored selections with the Page1Export flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Data.OracleClient;

namespace TranslationTool
{	/// <summary>
	/// Interaction logic for Page3ExportToCsv.xaml
	/// </summary>
	public partial class Page3ExportToCsv: DependantPage
	{	public Page3ExportToCsv()
		{	this.InitializeComponent();
			// Both limits start at 250 and stay disabled until their matching checkbox is clicked,
			// which enables the text box in CheckTxtMaxCharClick or CheckTxtMeaningMaxCharClick.
			_txtMaxChar.Text="250";
			_txtMaxChar.IsEnabled=false;
			_txtMeaningMaxChar.Text="250";
			_txtMeaningMaxChar.IsEnabled=false;
			// Number -1 with an empty name means the base language list has not been filled yet.
			// SettingsForXmlIsVisibleChanged fills the combo box only while exactly this pair is
			// present.
			this.SelectedBaseLanguage=new LanguageTable()
			{	LanguageNr=-1, LanguageName=string.Empty
			};
		}

		/// <summary>
		/// Stays null until the language list first raises a selection change. While it is null,
		/// CanContinue returns false and LanguagesIsVisibleChanged always rebuilds the list.
		/// </summary>
		public List<LanguageTable> SelectedLanguage { get; private set; }
		public LanguageTable SelectedBaseLanguage { get; private set; }
		public List<LanguageTable> Languages { get; private set; }
		public List<LanguageTable> AddLanguages { get; private set; }
		
		/// <summary>
		/// Keyed by the number parsed from each selected "Name (Nr)" configuration item, with the
		/// name as the value.
		/// </summary>
		public Dictionary<int,string> Configurations { get; private set; }
		public bool CheckTxtMaxChar { get; private set; }
		public bool CheckTxtMeaningMaxChar { get; private set; }
		/// <summary>
		/// Set from the text box through Convert.ToUInt32, so negative, empty or non-numeric input
		/// never reaches this property.
		/// </summary>
		public uint TextMaxChar { get; private set; }
		public uint TextMeaningMaxChar { get; private set; }
		public bool DatabaseIndependent { get; private set; }
		/// <summary>
		/// Stays null until the verticals combo box raises a selection change.
		/// </summary>
		public List<int> DesignerVerticals { get; private set; }
		
		/// <summary>
		/// These flag properties read IsChecked.Value, so each checkbox must be two-state; a null
		/// IsChecked would throw InvalidOperationException.
		/// </summary>
		public bool TextsWithTranslations
		{	get { return _textsWithTrans.IsChecked.Value; }
		}
		public bool TextsWithoutTranslations
		{	get { return _textsWithoutTrans.IsChecked.Value; }
		}
		public bool UsedTexts
		{	get { return _usedTexts.IsChecked.Value; }
		}
		public bool ExcludeFieldHelp
		{	get { return _excludeFieldHelp.IsChecked.Value; }
		}
		public bool FieldHelpInUsage
		{	get { return _fieldHelpInUsage.IsChecked.Value; }
		}
		public bool ExcludeLockedCatalogs
		{	get { return _excludeLockedCatalogs.IsChecked.Value; }
		}
        /// <summary>
        /// Rebuilds the language list only when it no longer matches
        /// Page2Export.AvailableLanguages, so a selection made earlier survives a return visit.
        /// With items "German (1)" and "English (2)" and the same two strings from page 2, nothing
        /// is rebuilt; a third entry from page 2 changes the count and forces RefreshLanguages.
        /// </summary>
        private void LanguagesIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Page2Export pg2 = this.GetPage<Page2Export>();
			this.Languages=pg2.Languages;

			if (this.SelectedLanguage != null)
            {
                bool found = false;
                List<string> pg2Languages = pg2.AvailableLanguages;
                // Equal counts alone are not enough, so every page 2 string must also be found
                // among the current items.
                if (pg2Languages.Count == this._languages.Items.Count)
                {
                    for (int i = 0; i < pg2Languages.Count; i++)
                    {
                        bool exists = false;
                        for (int j = 0; j < this._languages.Items.Count; j++)
                        {
                            if (this._languages.Items[j].ToString() == pg2Languages[i])
                            {
                                exists = true;
                            }
                        }
                        if (!exists)
                        {
                            found = true;
                        }
                    }

                    if (found)
                        RefreshLanguages();
                }
                else
                    RefreshLanguages();
            }
            else 
                RefreshLanguages();
            CallStateChangedMethod();
        }
        /// <summary>
        /// Rebuilds SelectedLanguage from all selected items, then offers every remaining language
        /// as an additional language. For "English (2)", splitting on the parentheses gives
        /// "English " and "2"; the last part trimmed is the number 2, and removing " (2)" leaves
        /// the name "English".
        /// </summary>
        private void LanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			string[] splitChars={"(",")"};

			if (this._languages.SelectedIndex>-1)
			{	this._addLanguages.Items.Clear();
				this.SelectedLanguage=new List<LanguageTable>();
				foreach (string item in this._languages.SelectedItems)
				{	string[] splited=item.Split(splitChars,StringSplitOptions.RemoveEmptyEntries);
					string nrString= splited[splited.Length-1].Trim();
					string langName= item.Replace(string.Format(" ({0})",nrString),string.Empty);
					// An item with no numeric suffix, such as a bare name, fails Convert.ToInt64
					// and is skipped without a message.
					try
					{	long langNr=Convert.ToInt64(nrString);
						this.SelectedLanguage.Add(new LanguageTable()
						{	LanguageNr=langNr,
							LanguageName=langName
						});
					}
					catch (Exception)
					{
						
					}
				}
				if (this.SelectedLanguage.Count>0)
				{	Page1Export pg1= this.GetPage<Page1Export>();
					// For the catalog table, only catalog languages that are not the catalog base
					// language can be added; otherwise any unselected language can be added.
					if (pg1.CatalogsTable)
					{	foreach (LanguageTable language in this.Languages)
						{	string langItem=language.LanguageName + " (" + language.LanguageNr.ToString() + ")";
							if (!this.SelectedLanguage.Exists(l=>l.LanguageNr==language.LanguageNr) && 
								language.CatLang && !language.CatBaseLang)
							{	this._addLanguages.Items.Add(langItem);
							}
						}
					}
					else
					{	foreach (LanguageTable language in this.Languages)
						{	string langItem=language.LanguageName + " (" + language.LanguageNr.ToString() + ")";
							if (!this.SelectedLanguage.Exists(l=>l.LanguageNr==language.LanguageNr))
							{	this._addLanguages.Items.Add(langItem);
							}
						}
					}
				}
				//Check if there are any intersections of SelectedLang with BaseLangs
				if (this.SelectedLanguage.Count>0 && this.SelectedLanguage.Exists(l=>l.LanguageNr==this.SelectedBaseLanguage.LanguageNr))
				{	MessageBox.Show("It is not possible to export texts.\nThe 'Language to Translate' is the same as 'Base Language'",string.Empty,
						MessageBoxButton.OK,MessageBoxImage.Warning);
				}
			}
			else
			{	this._addLanguages.Items.Clear();
				this.SelectedLanguage=new List<LanguageTable>();
			}
            CallStateChangedMethod();
        }
        /// <summary>
        /// Only a warning: the page stays usable, but CanContinue cannot become true without a
        /// selected language.
        /// </summary>
        private void LanguagesLoaded(object sender, RoutedEventArgs e)
        {
            if(this._languages.Items.Count == 0)
            {
                MessageBox.Show("No languages are available for the selected texts.\nCheck the language definitions in the update.CRM and CRM.designer database and make sure the 'CRM Sub-Language' is entered for your designer languages.",
                    "No Languages Available",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// Uses the same "Name (Nr)" parsing as LanguagesSelectionChanged and rebuilds AddLanguages
        /// from scratch on every change, dropping items without a numeric suffix.
        /// </summary>
        private void AddLanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string[] splitChars={"(",")"};

			this.AddLanguages=new List<LanguageTable>();
			foreach (string item in this._addLanguages.SelectedItems)
			{	string[] splited=item.Split(splitChars,StringSplitOptions.RemoveEmptyEntries);
				string nrString= splited[splited.Length-1].Trim();
				string langName= item.Replace(string.Format(" ({0})",nrString),string.Empty);
				try
				{	long langNr=Convert.ToInt64(nrString);
					this.AddLanguages.Add(new LanguageTable()
					{	LanguageNr=langNr,
						LanguageName=langName
					});
				}
				catch (Exception)
				{	
				}
			}
		}
        private void SettingsForXmlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			Page1Export pg1=this.GetPage<Page1Export>();
			Page2Export pg2=this.GetPage<Page2Export>();
			this._addLanguages.IsEnabled=true;
			// A base language applies only to the text table source.
			if (pg1.TextTable)
			{	this._baseLang.IsEnabled=true;
			}
			else
			{	this._baseLang.IsEnabled=false;
			}
			// Fills the combo box only on the first showing: "Language-independent (0)" first,
			// then each Page2Export.LanguagesU7 entry. The entry whose number equals
			// Page2Export.BaseLang is preselected. If none matches, the sentinel remains and the
			// list is rebuilt the next time this section becomes visible.
			if (string.IsNullOrEmpty(this.SelectedBaseLanguage.LanguageName) && this.SelectedBaseLanguage.LanguageNr==-1)
			{	this._baseLang.Items.Clear();
				this._baseLang.Items.Add("Language-independent (0)");
				List<LanguageTable> langs=pg2.LanguagesU7;
				foreach (LanguageTable item in langs)
				{	this._baseLang.Items.Add(item.LanguageName + " (" + item.LanguageNr.ToString() + ")");
				}
				for (int i = 0; i < langs.Count; i++)
				{	if (langs[i].LanguageNr==pg2.BaseLang)
					{	this._baseLang.Text=langs[i].LanguageName + " (" + langs[i].LanguageNr.ToString() + ")";
						this.SelectedBaseLanguage=new LanguageTable()
						{	LanguageName=langs[i].LanguageName, LanguageNr=langs[i].LanguageNr
						};
					}
				}
			}
            CallStateChangedMethod();
        }
        /// <summary>
        /// Maps English language names to culture codes, mostly two-letter codes, with Serbian and
        /// Chinese carrying script or region parts. A new dictionary is built on each call, so a
        /// caller may change its copy freely.
        /// </summary>
        public static Dictionary<string, string> GetListLangs()
        {
            return new Dictionary<string, string>()
            {           {"German","de"},
                        {"English","en"},
                        {"Swedish","sv"},
                        {"Finnish","fi"},
                        {"French","fr"},
                        {"Norwegian","no"},
                        {"Spanish","es"},
                        {"Turkish","tr"},
                        {"Portuguese","pt"},
                        {"Croatian","hr"},
                        {"Dutch","nl"},
                        {"Serbian","sr-Latn-CS"},
                        {"Danish","da"},
                        {"Romanian","ro"},
                        {"Italian","it"},
                        {"Japanese","ja"},
                        {"Czech","cs"},
                        {"Chinese","zh-CN"},
                        {"Hungarian","hu"},
                        {"Korean","ko"},
                        {"Slovakian","sk"},
                        {"Bulgarian","bg"},
                        {"Polish","pl"},
                        {"Thai","th"},
                        {"Greek","el"},
                        {"Ukrainian","uk"},
                        {"Slovenian","sl"},
                        {"Russian","ru"},
                        {"Albanian","sq"}
            };
        }
        /// <summary>
        /// Designer options are enabled only when page 1 selected designer texts. Otherwise they
        /// are disabled, cleared and unchecked, and the limit text boxes are disabled.
        /// </summary>
        private void SettingsForDesignerIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Page1Export pg1=this.GetPage<Page1Export>();
			Page2Export pg2=this.GetPage<Page2Export>();
			if (pg1.DesignerTexts)
			{	this._configurations.IsEnabled=true;
				this._checkTxtMaxChar.IsEnabled=true;
				this._checkTxtMeaningMaxChar.IsEnabled=true;
				this._designerVerticals.IsEnabled=true;
				Dictionary<int,string> configurations=pg2.Configurations;
                // Tests this page's selected Configurations property, not the local list from page
                // 2. Before any configuration has been selected, the list is always rebuilt; after
                // that, it is rebuilt only when page 2's set differs.
                if (Configurations != null)
                {
                    // Different if the counts differ or any page 2 entry, formatted as "Name
                    // (Nr)", is missing from the items. Rebuilding clears the items and with them
                    // the user's selection.
                    bool isDifferent = this._configurations.Items.Count != configurations.Count;
                    foreach (KeyValuePair<int,string> item in configurations)
                    {
                        if (!this._configurations.Items.Contains(item.Value + " (" + item.Key.ToString() + ")"))
                        {
                            isDifferent = true;
                        }
                    }
                    if (isDifferent)
                    {
                        this._configurations.Items.Clear();
                        foreach (KeyValuePair<int, string> item in configurations)
                        {
                            this._configurations.Items.Add(item.Value + " (" + item.Key.ToString() + ")");
                        }
                    }
                }
                else
                {
                    this._configurations.Items.Clear();
                    foreach (var item in configurations)
                    {
                        this._configurations.Items.Add(item.Value + " (" + item.Key.ToString() + ")");
                    }
                }
			}
			else
			{	this._configurations.IsEnabled=false;
				this._configurations.Items.Clear();
				this._txtMaxChar.IsEnabled=false;
				this._txtMeaningMaxChar.IsEnabled=false;
				this._checkTxtMaxChar.IsEnabled=false;
				this._checkTxtMaxChar.IsChecked=false;
				this._checkTxtMeaningMaxChar.IsEnabled=false;
				this._checkTxtMeaningMaxChar.IsChecked=false;
				this._designerVerticals.IsEnabled=false;
			}
            CallStateChangedMethod();
        }
        /// <summary>
        /// Parses each selected item by spaces. "Sales Config (12)" gives the tokens "Sales",
        /// "Config" and "(12)". The last token without parentheses is the number 12, and the
        /// earlier tokens joined by single spaces give the name "Sales Config".
        /// </summary>
        private void ConfigurationsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Configurations = new Dictionary<int, string>();
			string[] splitChars={"(",")"};

			foreach (var item in this._configurations.SelectedItems)
			{	string[] strItems=item.ToString().Split(new char[]{' '});
				string configurationNrString=strItems[strItems.Length-1].Split(splitChars,StringSplitOptions.RemoveEmptyEntries)[0];
				string configurationName=string.Empty;
				for (int i = 0; i < strItems.Length-1; i++)
				{	if (i<strItems.Length-2)
					{	configurationName+=strItems[i] + " ";
					}
					else
					{	configurationName+=strItems[i];
					}
				}
				// A non-numeric number, or a duplicate number that makes Dictionary.Add throw, is
				// caught; for duplicates the first item is kept.
				try
				{	int configurationNr=Convert.ToInt32(configurationNrString);
					this.Configurations.Add(configurationNr,configurationName);
				}
				catch (Exception)
				{				
				}
			}
            CallStateChangedMethod();
        }
        private void ConfigurationsIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CallStateChangedMethod();
        }
        /// <summary>
        /// Empty, negative, non-numeric or too-large input makes Convert.ToUInt32 throw. The
        /// message is shown and the text is reset to 250, and that reset raises this handler again
        /// so the property becomes 250.
        /// </summary>
        private void TextMaxCharTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.TextMaxChar = Convert.ToUInt32(this._txtMaxChar.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Stop);
                this._txtMaxChar.Text = "250";
            }
        }
        /// <summary>
        /// Same parsing and reset to 250 as TextMaxCharTextChanged, applied to the meaning limit.
        /// </summary>
        private void TextMeaningMaxCharTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.TextMeaningMaxChar = Convert.ToUInt32(this._txtMeaningMaxChar.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Stop);
                this._txtMeaningMaxChar.Text="250";
            }
        }
        /// <summary>
        /// Copies the checkbox state into CheckTxtMaxChar and enables the limit text box only while
        /// the box is checked.
        /// </summary>
        private void CheckTxtMaxCharClick(object sender, RoutedEventArgs e)
        {
			if (this._checkTxtMaxChar.IsChecked.Value)
			{	this.CheckTxtMaxChar=true;
				this._txtMaxChar.IsEnabled=true;
			}
			else
			{	this.CheckTxtMaxChar=false;
				this._txtMaxChar.IsEnabled=false;
			}
        }
        private void CheckTxtMeaningMaxCharClick(object sender, RoutedEventArgs e)
        {
            if (this._checkTxtMeaningMaxChar.IsChecked.Value)
            {
                this.CheckTxtMeaningMaxChar = true;
                this._txtMeaningMaxChar.IsEnabled = true;
            }
            else
            {
                this.CheckTxtMeaningMaxChar = false;
                this._txtMeaningMaxChar.IsEnabled = false;
            }
        }
        /// <summary>
        /// Copies the checkbox state into DatabaseIndependent; the property changes only through
        /// this click handler.
        /// </summary>
        private void DatabseIndependentClick(object sender, RoutedEventArgs e)
        {
			if (this._databaseIndependent.IsChecked.Value)
			{	this.DatabaseIndependent=true;
			}
			else
			{	this.DatabaseIndependent=false;
			}
        }
        /// <summary>
        /// The later conditions overwrite the earlier ones. With designer texts and the text table,
        /// a configuration, a language and base language text are required, and the base language
        /// must not be among the languages to translate. With designer texts only, a base language
        /// that is also selected is still accepted, unless the final check applies.
        /// </summary>
        public override bool CanContinue()
        {
            var result=false;
			Page1Export pg1=this.GetPage<Page1Export>();
			if (this.SelectedLanguage!=null)
            {   bool existsLangBase=this.SelectedLanguage.Exists(l=>l.LanguageNr==this.SelectedBaseLanguage.LanguageNr);

				if (pg1.DesignerTexts)
				{	result=this._configurations.SelectedItems.Count>0 && this.SelectedLanguage.Count>0;
				}
				if (!pg1.DesignerTexts)
				{	result=this.SelectedLanguage.Count>0;
				}
				if (pg1.DesignerTexts && pg1.TextTable)
				{	result=this._configurations.SelectedItems.Count>0 && this.SelectedLanguage.Count>0 && this._baseLang.Text!=string.Empty && 
                                                                                                            !existsLangBase;
				}
				if (!pg1.DesignerTexts && pg1.TextTable)
				{	result=this.SelectedLanguage.Count>0 && this._baseLang.Text!=string.Empty && 
                                                                                            !existsLangBase;
				}
				// When texts with translations is unchecked, an overlap between the selected
				// languages and the base language always blocks continuing. The single & evaluates
				// both bools and gives the same result as &&.
				if (!this.TextsWithTranslations)
				{	if (this.SelectedLanguage.Count>0 & existsLangBase)
					{	result=false;
					}
				}
            }
            return result;
        }
        /// <summary>
        /// Parses the chosen "Name (Nr)" entry the same way as the language list;
        /// "Language-independent (0)" becomes number 0. A warning is shown if this base language is
        /// also selected for translation.
        /// </summary>
        private void BaseLangSelectionChanged(object sender, SelectionChangedEventArgs e)
        {	string[] splitChars={"(",")"};
			string selection=this._baseLang.Items[this._baseLang.SelectedIndex].ToString();
			string[] strs=selection.Split(splitChars,StringSplitOptions.RemoveEmptyEntries);
			string nrString=strs[strs.Length-1].Trim(); 
			string langName	= selection.Replace(string.Format(" ({0})",nrString),string.Empty);
			try
			{	long langNr=Convert.ToInt64(nrString);
				this.SelectedBaseLanguage=new LanguageTable()
				{	LanguageNr=langNr, LanguageName=langName
				};
				this._baseLang.Text=selection;
				if (!string.IsNullOrEmpty(this.SelectedBaseLanguage.LanguageName) &&
					this.SelectedLanguage!=null && this.SelectedLanguage.Exists(l=>l.LanguageNr==this.SelectedBaseLanguage.LanguageNr))
				{	MessageBox.Show("It is not possible to export texts.\nThe 'Language to Translate' is the same as 'Base Language'",string.Empty,
						MessageBoxButton.OK,MessageBoxImage.Warning);
				}
			}
			catch (Exception)
			{
			}
            CallStateChangedMethod();
        }
        /// <summary>
        /// Clears both language lists. The Passolo XML case, with a designer update import and
        /// designer texts only, lists bare names from Languages. Every other case lists
        /// Page2Export.AvailableLanguages unchanged.
        /// </summary>
        private void RefreshLanguages()
        {
            Page1Export pg1=this.GetPage<Page1Export>();
			Page2Export pg2=this.GetPage<Page2Export>();
			this._languages.Items.Clear();
            this._addLanguages.Items.Clear();
            if (pg2.ImportDesignerUpdate &&
				pg1.Format=="XML (Passolo)" &&
				pg1.DesignerTexts &&
				!pg1.TextTable && !pg1.CatalogsTable)
            {
                foreach (var item in this.Languages)
                {
                    this._languages.Items.Add(item.LanguageName);
                }
            }
            else
            {
                foreach (var item in pg2.AvailableLanguages)
                {
                    this._languages.Items.Add(item);
                }
            }
        }
        /// <summary>
        /// Vertical 0 is part of every choice: index 0 selects all four, and indexes 1 to 6 add one
        /// or two more. Any other index, such as -1, leaves the previous list in place.
        /// </summary>
        private void DesignerVerticalsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			int index=this._designerVerticals.SelectedIndex;
			if (index==0)
			{	this.DesignerVerticals=new List<int>(){0,1,2,3};
			}
			if (index==1)
			{	this.DesignerVerticals=new List<int> {0,1 };
			}
			if (index==2)
			{	this.DesignerVerticals=new List<int> {0,2 };
			}
			if (index==3)
			{	this.DesignerVerticals=new List<int> {0,3 };
			}
			if (index==4)
			{	this.DesignerVerticals=new List<int> {0,1,2 };
			}
			if (index==5)
			{	this.DesignerVerticals=new List<int> {0,1,3 };
			}
			if (index==6)
			{	this.DesignerVerticals=new List<int> {0,2, 3 };
			}
        }
        /// <summary>
        /// The two translation filters exclude each other: checking one disables the other. The
        /// base language is disabled while texts with translations is checked, and re-enabled on
        /// uncheck only for the text table.
        /// </summary>
        private void TextsWithTransClick(object sender, RoutedEventArgs e)
        {
            Page1Export pg1=this.GetPage<Page1Export>();
			if (this.TextsWithTranslations)
			{	this._textsWithoutTrans.IsEnabled=false;
				this._baseLang.IsEnabled=false;
			}
			else
			{	this._textsWithoutTrans.IsEnabled=true;
				if (pg1.TextTable)
				{	this._baseLang.IsEnabled=true;
				}
			}
        }
        private void TextsWithoutTransClick(object sender, RoutedEventArgs e)
        {
            // Disables the with-translations option while this one is checked.
            if (this.TextsWithoutTranslations)
            {
                this._textsWithTrans.IsEnabled = false;
            }
            else
            {
                this._textsWithTrans.IsEnabled = true;
            }
        }


        /// <summary>
        /// Enables each further option only for the page 1 source it applies to.
        /// DatabaseIndependent is also unchecked when neither catalogs nor designer texts are
        /// selected.
        /// </summary>
        private void FurtherOptionsIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			if (this.TextsWithTranslations)
			{	this._baseLang.IsEnabled=false;
			}
			Page1Export pg1=this.GetPage<Page1Export>();
			if (pg1.CatalogsTable || pg1.DesignerTexts)
			{	this._databaseIndependent.IsEnabled=true;
			}
			else
			{	this._databaseIndependent.IsEnabled=false;
				this._databaseIndependent.IsChecked=false;
			}
            this._usedTexts.IsEnabled = pg1.TextTable;
            this._excludeFieldHelp.IsEnabled = pg1.TextTable;
            this._fieldHelpInUsage.IsEnabled = pg1.TextTable;
            this._excludeLockedCatalogs.IsEnabled = pg1.CatalogsTable;
        }
	}
}
