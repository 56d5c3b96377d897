/*
 * Drives the last page of the export wizard. Export reads the choices made on StartPage and on
 * Page1Export to Page3Export. It loads text table, catalog and designer texts from the update
 * database, which is SQL Server or Oracle depending on StartPage.Mss, and from the designer SQL
 * Server database. It then writes one tab-separated CSV file or one XML file, plus an optional
 * glossary file. The loaders run in a fixed order because later steps read fields set by earlier
 * ones, such as _languageNr, _baseLanguageNr, _sourceLanguageNr, _addLangNrs, _addLangIds and
 * _fieldHelpsInfos. A log text is built alongside and appended to TranslationTool.log when Export
 * ends.
 */
using System;
using System.Data.OracleClient;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Data.SqlClient;
using System.Windows;
using System.Xml;
using System.IO;
using System.Windows.Threading;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using TranslationTool.CommandLine;
using System.Reflection;

namespace TranslationTool
{
    /// <summary>
    /// Interaction logic for Page4Export.xaml
    /// </summary>
    public partial class Page4Export : DependantPage
    {
        /// <summary>
        /// Thrown by CancelExportClick to stop a running export. Export, WriteDataToXmlFile,
        /// WriteDataToCsvFile and CreateGlossaryFile each catch this type separately from other
        /// errors, so a cancel is shown as information and resets the buttons instead of being
        /// reported as an export error.
        /// </summary>
        public class CancelException : Exception
        {
            public CancelException(string msg) : base(msg) { }
        }

        /// <summary>
        /// Set by CheckUsedText to db\mm_dbstr.txt under the parent of the application base
        /// directory, for example C:\app\db\mm_dbstr.txt when the base directory is C:\app\bin\.
        /// GetTextsFromFiles and ReadMmdbstrFile read this path, so CheckUsedText has to run first
        /// in every Export.
        /// </summary>
        private string _mmdbstrPath = string.Empty;
        /// <summary>
        /// Set by CheckUsedText next to _mmdbstrPath, in the same db folder. GetTextsFromFiles
        /// checks that the file exists before ReadMmfixcatnocustomFile opens it.
        /// </summary>
        private string _mmfixcatnocustomPath = string.Empty;

        /// <summary>
        /// When designer texts are the only source of an XML export and
        /// Page2Export.ImportDesignerUpdate is set, this holds the whole selected language entry
        /// rather than a number. GetLangIdAndAddLangIds and GetDesignerTexts then compare it with
        /// LanguageName instead of LanguageNr.
        /// </summary>
        private string _languageNr; //the ERP Language for which texts are exported
        /// <summary>
        /// Only assigned when the text table is exported. It feeds the SpracheNr filters in
        /// GetTextsIds, GetTextsForBaseLang, GetTextsForSourceLangXml and the field help lookups in
        /// FindTexts, so those see whatever value an earlier run left when the text table is not
        /// selected.
        /// </summary>
        private string _baseLanguageNr; //the ERP Base Language
        /// <summary>
        /// Only assigned in the XML branch of Export, from
        /// Page3Export.SelectedSourceLanguageForXml. GetTextsForSourceLangXml,
        /// GetCatalogsForLangXml, GetCatalogsForXml and GetDesignerForXml read it.
        /// </summary>
        private string _sourceLanguageNr; //the ERP Source Language for texts importing (only for UserDefinedTexts.De.xml)
        private string _stringConnectionToU7; //the connection string for the update database
        /// <summary>
        /// Prepended to the _04, _KA and _FH table names in every update-database query built in
        /// this class.
        /// </summary>
        private string _tablePrefix; //the table prefix for the update database
        private string _stringConnectionToDesigner; //the connection string for the designer database
        private string _pathToFile; //the path to the export file
        /// <summary>
        /// Compared with the literal "CSV (Excel)". Any other value sends Export down the XML
        /// branch.
        /// </summary>
        private string _format;
        /// <summary>
        /// These three flags copy Page1Export's source choices. Export fetches designer, text table
        /// and catalog data only for the flags that are set, and leaves the other result lists
        /// null.
        /// </summary>
        private bool _designer;
        private bool _text;
        private bool _catalogs;
        /// <summary>
        /// Rebuilt on every Export run, in the order of Page3Export.AddLanguages. Each entry is the
        /// number taken from the end of one additional language entry.
        /// </summary>
        private List<string> _addLangNrs; //ERP Languages for the Additional Languages
        /// <summary>
        /// Filled by GetLangIdAndAddLangIds in _addLangNrs order, but only for numbers that match a
        /// language, so it can be shorter than _addLangNrs. GetDesignerTexts uses these ids as
        /// table aliases and langid values, and WriteDataToCsvFile uses them as the designer
        /// TextInAddLang keys.
        /// </summary>
        private List<string> _addLangIds; //Languages Ids for the Additional Languages for the Designer
        /// <summary>
        /// Has the signature of DependencyObject.SetValue(DependencyProperty, object), so
        /// _progressBar.SetValue can be queued on the dispatcher together with
        /// RangeBase.ValueProperty and the new value.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
        /// <summary>
        /// Called with false when an export starts and with true when it ends or fails. Every call
        /// is guarded by a null check, so the page also works when SetGrayButtonDeleg was never
        /// called.
        /// </summary>
        private GrayButtonDeleg _grayButtonDeleg;
        /// <summary>
        /// Rebuilt by ReadMmdbstrFileFieldNo or ReadMmdbstrFileInfoArea from mm_dbstr.txt. It is
        /// then handed to TextTable.GetFieldHelpInfo and FieldHelp.GetTextsForFieldHelp. It stays
        /// null when no mm_dbstr.txt has been read.
        /// </summary>
        private List<FieldHelp> _fieldHelpsInfos;
        /// <summary>
        /// Set to true when the first line of mm_dbstr.txt contains "XmlName". In that case the
        /// text id column moves one place to the left and the last column holds the XmlName.
        /// Nothing in this class sets it back to false.
        /// </summary>
        private bool _xmlNamesInFile;

        public Page4Export()
        {
            InitializeComponent();
            // Cancel stays disabled until Export starts a run.
            _cancelExport.IsEnabled = false;
        }

        /// <summary>
        /// Stores the callback that Export and the writers use to gray out the wizard's other
        /// buttons, and to enable them again afterwards.
        /// </summary>
        public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg)
        {
            _grayButtonDeleg = grayButtonDeleg;
        }

        /// <summary>
        /// Runs the whole export from the Export button's click handler. It checks the helper
        /// files, copies the wizard choices into fields and resolves the language numbers. It then
        /// opens the log, fetches the chosen sources for CSV or XML, writes the file and an
        /// optional glossary, and saves the settings. Cancel, sub language errors and other
        /// exceptions each reset the buttons differently. The finally block writes the collected
        /// log whatever happened.
        /// </summary>
        private void Export(object sender, RoutedEventArgs e)
        {
            // CheckUsedText can return false when the user declines to continue without
            // mm_dbstr.txt or mm_fixcatno_custom.txt. Nothing has been disabled yet at this point,
            // so a plain return leaves the page as it was.
            if (!CheckUsedText())
            {
                return;
            }

            _buttonExport.IsEnabled = false; //the user may not click on Export or press the back-Button
            // Cancel is enabled only while a run is in progress, and every exit path below
            // disables it again.
            _cancelExport.IsEnabled = true;
            if (_grayButtonDeleg != null)
            {
                _grayButtonDeleg(false);
            }
            // Page1Export and Page2Export choices are copied into fields here. Page3Export options
            // are read again by the individual loaders when they run.
            StartPage startPage = this.GetPage<StartPage>();
            Page1Export page1 = this.GetPage<Page1Export>();
            _designer = page1.DesignerTexts;
            _text = page1.TextTable;
            _catalogs = page1.CatalogsTable;
            _format = page1.Format;
            _pathToFile = page1.PathToExportFile;
            Page2Export page2 = this.GetPage<Page2Export>();
            _stringConnectionToU7 = page2.StringConnectionToU7;
            _tablePrefix = page2.TablePrefix;
            _stringConnectionToDesigner = page2.StringConnectionToDesigner;
            Page3Export page3 = this.GetPage<Page3Export>();

            // Language entries end in a number in parentheses. Splitting on " (" and ")" and
            // dropping empty pieces leaves that number as the last piece. For example, "German
            // (1)" gives "German" and "1", so the number is "1".
            string[] split = { " (", ")" };

            // Designer-only XML export with ImportDesignerUpdate keeps the whole entry.
            // GetLangIdAndAddLangIds and GetDesignerTexts test the same five conditions, so all
            // three places have to change together.
            if (page2.ImportDesignerUpdate && page1.Format == "XML (Passolo)" && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
            {
                _languageNr = page3.SelectedLanguage; //in this case we do not have only the number in the language info
            }
            else
            {
                // The last piece is the number. An entry without parentheses yields the entry
                // itself, which Convert.ToInt32 calls later will reject.
                var languageNr = page3.SelectedLanguage.Split(split, StringSplitOptions.RemoveEmptyEntries); //get the language number
                _languageNr = languageNr[languageNr.Length - 1];
            }


            // The base language number is needed only for text table queries, so it is parsed only
            // when the text table is exported.
            if (page1.TextTable)
            {
                var baseLanguageNr = page3.SelectedBaseLanguage.Split(split, StringSplitOptions.RemoveEmptyEntries); //get the base language number
                _baseLanguageNr = baseLanguageNr[baseLanguageNr.Length - 1];
                // When only translated texts are wanted, the base language is replaced: by "0" for
                // CSV, and by the selected language itself for XML.
                if (page3.TextsWithTranslations)
                {
                    if (_format == "CSV (Excel)")
                    {
                        _baseLanguageNr = "0";
                    }
                    else
                    {
                        _baseLanguageNr = _languageNr;
                    }
                }
            }
            

            // A fresh list on every click, so additional languages from an earlier run do not
            // carry over.
            _addLangNrs = new List<string>();
            if (page3.AddLanguages != null) //get the language number for all additional languages
            {
                // Applies the same split as above to every additional language entry. For example,
                // "French (3)" yields "3".
                _addLangNrs.AddRange(page3.AddLanguages.Select(addLanguage => addLanguage.Split(split, StringSplitOptions.RemoveEmptyEntries)[addLanguage.Split(split, StringSplitOptions.RemoveEmptyEntries).Length - 1]));
            }

            // Each list stays null unless its source is selected. WriteDataToCsvFile and
            // WriteDataToXmlFile skip null lists.
            List<TextTable> texts = null; List<CatalogTable> catalogs = null; List<Designer> designer = null;
            // Must be emptied before GetLangIdAndAddLangIds, which only appends. That call also
            // needs _languageNr and _addLangNrs, which are set above.
            _addLangIds = new List<string>();
            string addLangNrsText = string.Empty;
            string langId = GetLangIdAndAddLangIds();
            // Builds the log text, for example "3; 5; " for additional languages 3 and 5.
            for (int i = 0; i < _addLangNrs.Count; i++) { addLangNrsText = addLangNrsText + _addLangNrs[i] + "; "; } //for the export log we save the languages ERP numbers

            bool glossaryFileExport = false; //true, if a glossary file is exported
            // The full path of the export file. The glossary path is later derived from it by
            // swapping the file name.
            string pathToInstallFolder = Path.GetFullPath(_pathToFile); //get the full path to the export file
            string glossaryPathToFile = string.Empty; //the path to the glossary file
            // These two collectors are filled by GetDesignerForXml, GetTextsForXml and
            // GetCatalogsForXml only when a glossary is requested. CreateGlossaryFile then pairs
            // their entries.
            Page3Import.Texts allTransForLang = new Page3Import.Texts(); //translations for generating a glossary file
            Page3Import.Texts allTransForSourceLang = new Page3Import.Texts();
            //export log in the TranslationTool directory or in the db directory
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");
            // Tries to move the log into a db folder next to the application folder. Any exception
            // keeps the log in the base directory.
            try
            {
                // Example: for a base directory C:\app\bin\, GetParent returns C:\app\bin, its
                // parent is C:\app, and the log goes to C:\app\db\TranslationTool.log if that
                // folder exists.
                var parentFolder = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (parentFolder != null)
                {
                    var parentParentFolder = Directory.GetParent(parentFolder.ToString());
                    if (parentParentFolder != null)
                    {
                        var dbFolder = System.IO.Path.Combine(parentParentFolder.ToString(), "db");
                        if (Directory.Exists(dbFolder))
                        {
                            logPath = Path.Combine(dbFolder, "TranslationTool.log");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // If opening fails and the user chooses to continue, sw stays null and the finally
            // block writes no log.
            StreamWriter sw = null;
            try
            {
                // The second argument true appends, so each export adds its block to the existing
                // log.
                sw = new StreamWriter(logPath, true);
            }
            catch (Exception ex)
            {
                // No restores the buttons and aborts. Yes continues the export without a log file.
                if (MessageBox.Show(string.Format("{0}\n\n Would you like to continue export anyway?", ex.Message), "Missing required privileges to access the path ", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    _buttonExport.IsEnabled = true;
                    _cancelExport.IsEnabled = false;
                    _textBlock.Text = string.Empty;
                    if (_grayButtonDeleg != null)
                    {
                        _grayButtonDeleg(true);
                    }
                    return;
                }
            }

            // The log is collected in memory and only written in the finally block, so it also
            // records errors raised halfway through.
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("*****" + DateTime.Now.ToString() + "*****");
            stringBuilder.AppendLine(string.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version));
            stringBuilder.AppendLine("Export: Text Table - " + page1.TextTable.ToString() + ", Catalogs - " + page1.CatalogsTable.ToString() + ", Designer - " + page1.DesignerTexts.ToString());
            stringBuilder.AppendLine(_format + " as output format");
            // Connection strings are logged through GetLogFromConnectionString, which removes user
            // and password entries.
            if (page2.StringConnectionToU7 != string.Empty)
            {
                stringBuilder.AppendLine("update CRM database connection:");
                string dbstring = GetLogFromConnectionString(page2.StringConnectionToU7, startPage.Oracle);
                stringBuilder.AppendLine(dbstring);
                stringBuilder.AppendLine("Table prefix: " + page2.TablePrefix);
            }
            if (page2.StringConnectionToDesigner != string.Empty)
            {
                stringBuilder.AppendLine("designer database connection:");
                // The designer database is always opened with SqlConnection in GetDesignerTexts,
                // so it is logged with isOracle false.
                string dbstring = GetLogFromConnectionString(page2.StringConnectionToDesigner, false);
                stringBuilder.AppendLine(dbstring);
            }
            stringBuilder.AppendLine("Language to translate: " + page3.SelectedLanguage);
            if (page1.TextTable)
            {
                stringBuilder.AppendLine("Base language for 'Text Table': " + page3.SelectedBaseLanguage);
            }
            if (page1.DesignerTexts)
            {
                var configsString = string.Empty;
                foreach (var config in page3.Configurations)
                {
                    // Logs each configuration as value and key, for example "Standard(1); " for
                    // key 1.
                    configsString = configsString + config.Value + "(" + config.Key + "); ";
                }
                stringBuilder.AppendLine("Designer configuration(s):");
                stringBuilder.AppendLine(configsString);
                if (page3.CheckTxtMaxChar)
                {
                    stringBuilder.AppendLine("Truncate Texts at Character: " + page3.TextMaxChar);
                }
                if (page3.CheckTxtMeaningMaxChar)
                {
                    stringBuilder.AppendLine("Truncate Meaning at Character: " + page3.TextMeaningMaxChar);
                }
            }
            stringBuilder.AppendLine("Further options");
            stringBuilder.AppendLine("Database independent: " + page3.DatabaseIndependent);
            stringBuilder.AppendLine("Only export texts with translations: " + page3.TextsWithTranslations);
            stringBuilder.AppendLine("Only export texts without translations: " + page3.TextsWithoutTranslations);
            stringBuilder.AppendLine("Only export used Text Table entries: " + page3.UsedTexts);
            stringBuilder.AppendLine("Exclude text table extries used for online field help: " + page3.ExcludeFieldHelp);
            stringBuilder.AppendLine("Export field help in usage column: " + page3.FieldHelpInUsage);
            stringBuilder.AppendLine("Exclude locked catalog entries: " + page3.ExcludeLockedCatalogs);

            try
            {
                // Designer.CheckSubLanguages runs only when designer texts are the sole CSV
                // source. A SubLanguageDesignerException is handled by its own catch block below.
                if (_designer && !_text && !_catalogs && _format == "CSV (Excel)")
                {
                    Designer.CheckSubLanguages(page2.Languages, _languageNr, _addLangNrs);
                }

                // The XML variant of the same check is skipped when ImportDesignerUpdate is set,
                // because _languageNr then holds a language entry instead of a number.
                if (_designer && !page2.ImportDesignerUpdate && !_text && !_catalogs && _format == "XML (Passolo)")
                {
                    Designer.CheckSubLanguages(page2.Languages, _languageNr, _addLangNrs);
                }

                bool success;
                // CSV branch. Designer, text table and catalogs are fetched in this order. Each
                // loader resets _progressBar for its own range.
                if (_format == "CSV (Excel)")
                {
                    stringBuilder.AppendLine("Additional language(s):");
                    stringBuilder.AppendLine(addLangNrsText);
                    if (_designer)
                    {
                        // Passes the designer language id resolved by GetLangIdAndAddLangIds. It
                        // is null when no language matched _languageNr.
                        designer = GetDesignerForCsv(langId, stringBuilder); //get Designer texts
                    }
                    if (_text)
                    {
                        // The text table path also reads mm_dbstr.txt and mm_fixcatno_custom.txt
                        // for usage information.
                        texts = GetTextsForCsv(stringBuilder); //get Text Table texts
                    }
                    if (_catalogs)
                    {
                        catalogs = GetCatalogsForCsv(stringBuilder); //get Cs texts
                    }
                    _textBlock.Text = "Please wait... \nExporting texts to file";
                    stringBuilder.AppendLine("Exporting texts to file: ");
                    stringBuilder.AppendLine(_pathToFile);

                    // Returns false when the file could not be written or the write was canceled.
                    // The success message below is then not shown.
                    success = WriteDataToCsvFile(texts, catalogs, designer);//write texts to the export file
                }
                else
                {
                    // XML branch. Apart from the selected language, it also needs a source
                    // language whose texts fill the XML entries.
                    stringBuilder.AppendLine(string.Format("Additional language: {0}", addLangNrsText));
                    stringBuilder.AppendLine("Source Language: " + page3.SelectedSourceLanguageForXml);
                    stringBuilder.AppendLine("Passolo Source Language: " + page3.SourceLangPassolo);
                    stringBuilder.AppendLine("Passolo Destination Language: " + page3.DestinationLangPassolo);
                    stringBuilder.AppendLine("Generate a glossary file: " + page3.GenerateGlossaryFile);
                    string sourceLangId;
                    // The same designer-update case as above. In it, the source language is
                    // compared by name instead of by number.
                    if (page2.ImportDesignerUpdate && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
                    {
                        //in this case we do not have only the number in the language info
                        _sourceLanguageNr = page3.SelectedSourceLanguageForXml;
                    }
                    else
                    {
                        // Takes the trailing number, as for the selected language.
                        var sourceLanguageNr = page3.SelectedSourceLanguageForXml.Split(split, StringSplitOptions.RemoveEmptyEntries);
                        //get the language number
                        _sourceLanguageNr = sourceLanguageNr[sourceLanguageNr.Length - 1];
                    }
                    // Stays null when no language matches. Neither loop stops at a match, so the
                    // last matching language wins.
                    sourceLangId = null;
                    if (page2.ImportDesignerUpdate && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
                    {
                        // Matches on LanguageName because _sourceLanguageNr holds the whole entry
                        // in this case.
                        foreach (var language in page3.Languages)
                        {
                            if (language.LanguageName == _sourceLanguageNr)
                            {
                                sourceLangId = language.LangId.ToString();
                            }
                        }
                    }
                    
                    else
                    {
                        // Matches on the language number as text, for example "3".
                        foreach (var language in page3.Languages)
                        {
                            if (language.LanguageNr.ToString() == _sourceLanguageNr)
                            {
                                sourceLangId = language.LangId.ToString();
                            }
                        }
                    }
                    
                    // Each of these loaders also fills allTransForLang and allTransForSourceLang
                    // when GenerateGlossaryFile is set, which is why they run before the glossary
                    // step.
                    if (_designer)
                    {
                        designer = GetDesignerForXml(langId, sourceLangId, allTransForLang, allTransForSourceLang, stringBuilder); //get Designer texts
                    }
                    if (_text)
                    {
                        texts = GetTextsForXml(allTransForLang, allTransForSourceLang, stringBuilder); //get Text Table texts
                    }
                    if (_catalogs)
                    {
                        catalogs = GetCatalogsForXml(allTransForLang, allTransForSourceLang, stringBuilder); //get Catalog texts
                    }

                    _textBlock.Text = "Please wait... \nExporting texts to file";
                    stringBuilder.AppendLine("Exporting texts to file:");
                    stringBuilder.AppendLine(_pathToFile);

                    // The XML file is written before the glossary, so a glossary is attempted even
                    // when this returns false.
                    success = WriteDataToXmlFile(texts, catalogs, designer);//write texts to the export file
                    if (page3.GenerateGlossaryFile)
                    {
                        var exportFileName = Path.GetFileName(pathToInstallFolder);
                        // The glossary name joins the two language values from Page3Export with
                        // today's date as yyyyMMdd and the current time as HHmm, and ends in .glo.
                        var glossaryFileName = string.Format("Glossary_{0}_{1}_{2}_{3}.glo", page3.SourceLangU7, page3.DestinationLangU7, String.Format("{0:yyyyMMdd}", DateTime.Today), String.Format("{0:HHmm}", DateTime.Now));
                        glossaryPathToFile = Path.GetFullPath(pathToInstallFolder).Replace(exportFileName, glossaryFileName);
                        _textBlock.Text = "Please wait... \nGlossary file is being created";
                        stringBuilder.AppendLine("Creating a 'GLOSSARY FILE':");
                        stringBuilder.AppendLine(glossaryPathToFile);
                        // CreateGlossaryFile takes the source-language texts first and the
                        // selected-language texts second. That order decides the left and right
                        // columns of each glossary line.
                        glossaryFileExport = CreateGlossaryFile(glossaryPathToFile, allTransForSourceLang, allTransForLang);
                    }
                }
                stringBuilder.AppendLine("*****Texts are exported successfully*****");
                // After a successful write, both buttons stay disabled.
                // Page4ExportIsVisibleChanged enables Export again when the page is shown anew.
                if (success)
                {
                    _textBlock.Text = string.Format("File was exported to: \n{0}", _pathToFile);
                    _buttonExport.IsEnabled = false;//the user may not click on Export or press the back-Button
                    _cancelExport.IsEnabled = false;
                }
                // Appends the glossary path to the success text, which is already in the text
                // block.
                if (glossaryFileExport) //a glossary file was exported
                {
                    _textBlock.Text += string.Format("\n\nGlossary file for Passolo was exported to:\n{0}", glossaryPathToFile);
                }
                // Re-enables the wizard buttons on the normal path, whether or not the write
                // succeeded.
                if (_grayButtonDeleg != null)
                {
                    _grayButtonDeleg(true);
                }
                // Settings are saved only when the export ran through without an exception and the
                // user chose to save them.
                Settings settings = page2.GetSettings();
                if (settings.SaveSettings) //if the user has selected save settings save it
                {
                    settings.SetSettings(startPage.Mss);
                }
            }
            catch (CancelException ex)
            {
                // A cancel leaves Export enabled, so the user can start again at once.
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                _progressBar.Value = 0;
                _buttonExport.IsEnabled = true;//the user may click on Export again
                _cancelExport.IsEnabled = false;
                _textBlock.Text = string.Empty;
                if (_grayButtonDeleg != null) { _grayButtonDeleg(true); }
            }
            catch (SubLanguageDesignerException ex)
            {
                // The message is added to the log. Export stays disabled, so the user has to go
                // back and change the language assignment first.
                MessageBox.Show(ex.Message, "CRM Sub Language not assigned", MessageBoxButton.OK, MessageBoxImage.Information);
                stringBuilder.AppendLine(ex.Message);
                _progressBar.Value = 0;
                _buttonExport.IsEnabled = false;
                _cancelExport.IsEnabled = false;
                _textBlock.Text = string.Empty;
                if (_grayButtonDeleg != null) { _grayButtonDeleg(true); }
            }
            catch (Exception ex)
            {
                // The message and stack trace go into the log before the box is shown, so the log
                // holds the details even if the box is only dismissed.
                stringBuilder.AppendLine("Error: " + ex.Message);
                stringBuilder.AppendLine(ex.StackTrace);
                MessageBox.Show(ex.Message, "Export error", MessageBoxButton.OK, MessageBoxImage.Error);
                _progressBar.Value = 0;
                _buttonExport.IsEnabled = true;//the user may click on Export again
                _cancelExport.IsEnabled = false;
                if (_grayButtonDeleg != null) { _grayButtonDeleg(true); }
                _textBlock.Text = string.Empty; 
            }
            finally
            {
                // Writes the whole log block in one call and closes the file, on success, cancel
                // or error alike.
                if (sw != null)
                {
                    sw.Write(stringBuilder.ToString());
                    sw.Close();
                }
            }
        }
        //get the text identifications from table '{0}_04'
        public List<TextTable> GetTextsIds()
        {
            // Returns one TextTable per distinct ID_04 that has a non-deleted row (LosKZ 0, or
            // '00' on Oracle) in _baseLanguageNr. Only Id04 is set on each entry. GetTextsForXml
            // uses these ids as the full list of text identifications to look up in other
            // languages.
            var textsIds = new List<TextTable>();
            // The count covers all languages and only sizes the progress bar. The select below
            // filters by language, so the bar may stop short of its maximum.
            string sql = "SELECT COUNT (DISTINCT ID_04) FROM " + _tablePrefix + "_04";
            string select = "SELECT DISTINCT ID_04 FROM " + _tablePrefix + "_04 Where SpracheNr = " + _baseLanguageNr;
            //set the progress bar and start the computation on a different thread
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            // StartPage.Mss selects the SQL Server client. Otherwise the Oracle client runs the
            // same query with its own LosKZ literal.
            if (this.GetPage<StartPage>().Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    // Convert.ToInt64 accepts both the int that SQL Server returns for COUNT and
                    // the decimal that Oracle returns.
                    var count = command.ExecuteScalar(); //get the cout of existing text identifications
                    _progressBar.Maximum = Convert.ToInt64(count);

                    // SQL Server compares LosKZ with 0, while the Oracle branch compares with the
                    // string '00'.
                    command.CommandText = select + " AND LosKZ = 0"; ;
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        // The cast to long requires ID_04 to arrive as a 64-bit integer from SQL
                        // Server. The Oracle branch reads a decimal and casts it.
                        textsIds.Add(new TextTable { Id04 = (long)reader[0] });
                        _progressBar.Value++;
                        // The new value is pushed through Dispatcher.Invoke at Background
                        // priority. Because the export runs inside a click handler on the UI
                        // thread, this wait lets queued rendering and input be processed, so the
                        // bar redraws and the Cancel button can react.
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the cout of existing text identifications
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        // Oracle returns numbers as decimals, so GetDecimal is used before casting
                        // to long.
                        textsIds.Add(new TextTable { Id04 = (long)reader.GetDecimal(0) });
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            return textsIds;
        }
        //get the language id for the selected language and the language ids for the additional languages
        //and return the language for the designer as a string
        public string GetLangIdAndAddLangIds()
        {
            // Resolves the designer language id for _languageNr and appends the ids of the
            // additional languages to _addLangIds. _languageNr, _addLangNrs and an empty
            // _addLangIds must already be in place. No loop stops at a match, so the last match
            // wins, and a number without a match adds nothing.
            Page1Export page1 = this.GetPage<Page1Export>();
            Page2Export page2 = this.GetPage<Page2Export>();
            Page3Export page3 = this.GetPage<Page3Export>();
            string langId = null;
            // In the designer-update XML case, the values are whole language entries, so they are
            // matched against LanguageName.
            if (page2.ImportDesignerUpdate && page1.Format == "XML (Passolo)" && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
            {
                foreach (var language in page3.Languages)
                {
                    if (language.LanguageName == _languageNr)
                    {
                        langId = (language.LangId).ToString();
                    }
                }
                foreach (var langNr in _addLangNrs)
                {
                    foreach (var language in page3.Languages)
                    {
                        if (language.LanguageName == langNr)
                        {
                            _addLangIds.Add((language.LangId).ToString());
                        }
                    }
                }
            }
            else
            {
                // Otherwise the numbers are matched against LanguageNr turned into text.
                foreach (var language in page3.Languages)
                {
                    if (language.LanguageNr.ToString() == _languageNr)
                    {
                        langId = (language.LangId).ToString();
                    }
                }
                foreach (var langNr in _addLangNrs)
                {
                    foreach (var language in page3.Languages)
                    {
                        if (language.LanguageNr.ToString() == langNr)
                        {
                            _addLangIds.Add((language.LangId).ToString());
                        }
                    }
                }
            }
            return langId;
        }
        //get all texts for the base language
        public List<TextTable> GetTextsForBaseLang(List<TextTable> textsInAddLangs, List<string> addLangNrs, List<TextTable> usedTexts)
        {
            // Loads every non-deleted _04 row for _baseLanguageNr. It then derives the split id
            // numbers, the predecessor text, one additional-language text per entry of addLangNrs,
            // and DataModelInfo from usedTexts. GetTextsForLang and GetTextsWithoutTransForLang
            // then use this list as the base-language reference.
            var p = this.GetPage<StartPage>();
            var textsBaseLang = new List<TextTable>();
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _baseLanguageNr;
            string select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _baseLanguageNr;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            // Convert.ToInt64 with base 16 reads "100000000" as hexadecimal, so lockedRange is
            // 4294967296. Dividing an id by it gives the upper part and the remainder gives the
            // lower part.
            long lockedRange = Convert.ToInt64(100000000.ToString(), 16);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {

                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = 0";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = 0";
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var textInBaseLang = new TextTable { Id04 = (long)reader["ID_04"], Id042 = (long)reader["ID_042"] };
                        // Text is preferred, then LongText, then an empty string. ToString turns a
                        // database null into "", so null columns count as empty and the string
                        // cast is reached only for real values.
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            textInBaseLang.Text = (string)reader["Text"]; //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            textInBaseLang.Text = (string)reader["LongText"];
                        }
                        else
                        {
                            textInBaseLang.Text = string.Empty; //Text and LongText empty => empty string
                        }
                        textsBaseLang.Add(textInBaseLang);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = ('00')";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var textInBaseLang = new TextTable { Id04 = (long)reader.GetDecimal(0), Id042 = (long)reader.GetDecimal(1) };
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            textInBaseLang.Text = reader["Text"].ToString(); //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            textInBaseLang.Text = reader["LongText"].ToString();
                        }
                        else
                        {
                            textInBaseLang.Text = string.Empty; //Text and LongText empty => empty string
                        }
                        textsBaseLang.Add(textInBaseLang);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            //set TextStId, TextId, PredecessorTextId and
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = textsBaseLang.Count;
            foreach (var text in textsBaseLang)
            {
                var breakIt = false;
                // Worked example: Id04 = 4294967301 gives TextStNo 1 and TextINo 5, and Id042 = 0
                // gives 0 for both predecessor numbers.
                text.TextStNo = text.Id04 / lockedRange;
                text.TextINo = text.Id04 % lockedRange;
                text.PredecessorTextStNo = text.Id042 / lockedRange;
                text.PredecessorTextINo = text.Id042 % lockedRange;
                // Id042 of 0 means no predecessor. Otherwise the list is searched for the row
                // whose Id04 equals Id042, and its text becomes TextOfPredecessor, or "" if there
                // is none.
                if (text.Id042 != 0)
                {
                    for (int j = 0; j < textsBaseLang.Count; j++)
                    {
                        if (textsBaseLang[j].Id04 == text.Id042)
                        {
                            breakIt = true;
                            text.TextOfPredecessor = textsBaseLang[j].Text;
                        }
                    }
                    if (!breakIt)
                    {
                        text.TextOfPredecessor = string.Empty;
                    }
                }
                else
                {
                    text.TextOfPredecessor = string.Empty;
                }
                // Each text gets exactly one entry per additional language: the translation found,
                // or "". WriteDataToCsvFile indexes this dictionary by language number, so a
                // missing key would fail there. The numbers must be distinct because
                // Dictionary.Add rejects a repeated key.
                text.TextInAddLang = new Dictionary<int, string>();
                //save the text in additional languages
                for (var k = 0; k < addLangNrs.Count; k++)
                {
                    var breakI = false;
                    for (var l = 0; l < textsInAddLangs.Count; l++)
                    {
                        //same text identification
                        if (textsInAddLangs[l].Id04 == text.Id04)
                        {
                            //same language
                            if (textsInAddLangs[l].LanguageNr.ToString() == addLangNrs[k])
                            {
                                breakI = true;
                                // The key is the row's LanguageNr, which equals addLangNrs[k] as
                                // text, so it matches the key used in the fallback below.
                                text.TextInAddLang.Add(textsInAddLangs[l].LanguageNr, textsInAddLangs[l].Text);
                            }
                        }
                    }
                    if (!breakI)
                    {
                        text.TextInAddLang.Add(Convert.ToInt32(addLangNrs[k]), string.Empty);
                    }
                }
                // Copies the usage description collected from the helper files. If several usage
                // entries share an Id04, the last one wins.
                for (int i = 0; i < usedTexts.Count; i++)
                {
                    if (text.Id04 == usedTexts[i].Id04)
                    {
                        text.DataModelInfo = usedTexts[i].DataModelInfo;
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return textsBaseLang;
        }
        //get all texts for the selected language
        public List<TextTable> GetTextsForLang(List<TextTable> baseTexts, string languageNr, List<TextTable> textsInAddLangs, List<string> addLangNrs, List<TextTable> usedTexts)
        {
            // Loads all non-deleted rows for languageNr and turns each into a new TextTable. Each
            // gets the split numbers, LanguageNr, the base-language text and DataModelInfo from
            // the matching base entry, the predecessor text from baseTexts, and the
            // additional-language texts. For the glossary, GetTextsForXml calls it with empty
            // lists, so only the ids, Text and empty additional-language entries are filled.
            var p = this.GetPage<StartPage>();
            var page3 = this.GetPage<Page3Export>();
            var textsForLang = new List<TextTable>();
            var textsFromDb = new List<TextTable>();
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + languageNr;
            string select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + languageNr;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = 0";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = 0";
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var text = new TextTable { Id04 = (long)reader["ID_04"], Id042 = (long)reader["ID_042"]};
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            text.Text = (string)reader["Text"]; //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            text.Text = (string)reader["LongText"];
                        }
                        else
                        {
                            text.Text = string.Empty; //Text and LongText empty => empty string
                        }
                        textsFromDb.Add(text);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = ('00')";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var text = new TextTable { Id04 = (long)reader.GetDecimal(0), Id042 = (long)reader.GetDecimal(1) };
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            text.Text = reader["Text"].ToString(); //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            text.Text = reader["LongText"].ToString();
                        }
                        else
                        {
                            text.Text = string.Empty; //Text and LongText empty => empty string
                        }
                        textsFromDb.Add(text);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            //here we save the translated texts in textsForLang
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = textsFromDb.Count();
            // Same 4294967296 divisor as in GetTextsForBaseLang, so the numbers match those of the
            // base entries.
            long lockedRange = Convert.ToInt64(100000000.ToString(), 16);
            foreach (var text in textsFromDb)
            {
                // Convert.ToInt32 requires languageNr to be a plain number. A language entry that
                // still carries its name would raise a FormatException here.
                var textInLanguage = new TextTable{ Id04 = text.Id04, Id042 = text.Id042,
                    TextStNo = text.Id04 / lockedRange, TextINo = text.Id04 % lockedRange,
                    PredecessorTextStNo = text.Id042 / lockedRange, PredecessorTextINo = text.Id042 % lockedRange,
                    LanguageNr = Convert.ToInt32(languageNr), Text = text.Text};
                var breakIt = false;
                foreach (var baseText in baseTexts)
                {
                    // A match means the text also exists in the base language. Its base text and
                    // usage information travel along for the CSV base-text column.
                    if (text.Id04 == baseText.Id04) //here we get the texts of the base language which are also translated in the selected language
                    {
                        breakIt = true;
                        textInLanguage.TextInBaseLang = baseText.Text; //base lang text
                        textInLanguage.DataModelInfo = baseText.DataModelInfo;
                    }
                }
                //if the Text is not be translated in the selected language yet
                if (!breakIt)
                {
                    // With "texts with translations", a text without a base row uses its own text
                    // as the base text. Otherwise the base text is left empty.
                    if (page3.TextsWithTranslations)
                    {
                        textInLanguage.TextInBaseLang = textInLanguage.Text;
                    }
                    else
                    {
                        textInLanguage.TextInBaseLang = string.Empty; //empty string
                    }
                    for (int i = 0; i < usedTexts.Count; i++)
                    {
                        if (text.Id04 == usedTexts[i].Id04)
                        {
                            textInLanguage.DataModelInfo = usedTexts[i].DataModelInfo;
                        }
                    }
                }
                breakIt = false;
                // The predecessor is searched in baseTexts, not in this language, so the
                // predecessor text is always base-language text or "".
                if (text.Id042 != 0)
                {
                    for (int j = 0; j < baseTexts.Count; j++)
                    {
                        if (baseTexts[j].Id04 == text.Id042)
                        {
                            breakIt = true;
                            textInLanguage.TextOfPredecessor = baseTexts[j].Text;
                        }
                    }
                    if (!breakIt)
                    {
                        textInLanguage.TextOfPredecessor = string.Empty;
                    }
                }
                else
                {
                    textInLanguage.TextOfPredecessor = string.Empty;
                }
                textInLanguage.TextInAddLang = new Dictionary<int, string>();
                //save the text in additional languages
                for (int k = 0; k < addLangNrs.Count; k++)
                {
                    var breakI = false;
                    for (int l = 0; l < textsInAddLangs.Count; l++)
                    {
                        //same text identification
                        if (textsInAddLangs[l].Id04 == textInLanguage.Id04)
                        {
                            //same language 
                            if (textsInAddLangs[l].LanguageNr.ToString() == addLangNrs[k])
                            {
                                breakI = true;
                                textInLanguage.TextInAddLang.Add(textsInAddLangs[l].LanguageNr, textsInAddLangs[l].Text);
                            }
                        }
                    }
                    if (!breakI)
                    {
                        textInLanguage.TextInAddLang.Add(Convert.ToInt32(addLangNrs[k]), string.Empty);
                    }
                }
                textsForLang.Add(textInLanguage);
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return textsForLang;
        }
        //get the texts for the additional languages
        public List<TextTable> GetTextsForAddLangs(List<string> addLangNrs)
        {
            // Loads the non-deleted rows of each additional language over one connection. Each row
            // carries Id04, LanguageNr and the Text or LongText value. The result is grouped by
            // language in addLangNrs order, and the base and selected-language loaders match it by
            // Id04 and language.
            var p = this.GetPage<StartPage>();
            var textsAddLangs = new List<TextTable>();
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    // The command object is reused for every language. The reader is closed at the
                    // end of each pass, because the connection serves one open reader at a time.
                    foreach (var addLangNr in addLangNrs)
                    {

                        string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + addLangNr;
                        string select = "SELECT ID_04, Text, LongText, SpracheNr FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + addLangNr;
                        _progressBar.Minimum = 0;
                        // The bar restarts for each language and is sized by that language's row
                        // count.
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                        command.CommandText = sql + " AND LosKZ = 0";

                        var count = command.ExecuteScalar(); //get the number of existing texts
                        _progressBar.Maximum = Convert.ToInt64(count);

                        command.CommandText = select + " AND LosKZ = 0";
                        SqlDataReader reader = command.ExecuteReader(); //execute sql query
                        while (reader.Read())
                        {
                            // The SpracheNr cast to int requires the SQL Server column to be a
                            // 32-bit integer. Oracle reads it as a decimal.
                            var text = new TextTable { Id04 = (long)reader["ID_04"], LanguageNr = (int)reader["SpracheNr"]};
                            if (!reader["Text"].ToString().Equals(""))
                            {
                                text.Text = (string)reader["Text"]; //Text
                            }
                            else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                            {
                                text.Text = (string)reader["LongText"];
                            }
                            else
                            {
                                text.Text = string.Empty; //Text and LongText empty => empty string
                            }
                            textsAddLangs.Add(text);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    foreach (var addLangNr in addLangNrs)
                    {
                        string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + addLangNr;
                        string select = "SELECT ID_04, Text, LongText, SpracheNr FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + addLangNr;
                        _progressBar.Minimum = 0;
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                        command.CommandText = sql + " AND LosKZ = ('00')";

                        var count = command.ExecuteScalar(); //get the number of existing texts
                        _progressBar.Maximum = Convert.ToInt64(count);

                        command.CommandText = select + " AND LosKZ = ('00')";
                        OracleDataReader reader = command.ExecuteReader(); //execute sql query
                        while (reader.Read())
                        {
                            var text = new TextTable { Id04 = (long)reader.GetDecimal(0), LanguageNr = (int)reader.GetDecimal(3) };
                            if (!reader["Text"].ToString().Equals(""))
                            {
                                text.Text = reader["Text"].ToString(); //Text
                            }
                            else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                            {
                                text.Text = reader["LongText"].ToString();
                            }
                            else
                            {
                                text.Text = string.Empty; //Text and LongText empty => empty string
                            }
                            textsAddLangs.Add(text);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            return textsAddLangs;
        }
        //get all texts for the base language without the text in the selected language
        public List<TextTable> GetTextsWithoutTransForLang(List<TextTable> textsLang, List<TextTable> baseTexts)
        {
            // Returns, in the selected language, the base texts whose Id04 is missing from
            // textsLang, that is, the texts not yet translated. Each result is a new TextTable
            // that copies the base ids, split numbers, usage info and additional-language texts.
            var textsWithoutTranslation = new List<TextTable>();
            var page1 = GetPage<Page1Export>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = baseTexts.Count;
            // Parsed once, because every result gets the same language number.
            var langNr = Convert.ToInt32(_languageNr);
            for (var i = 0; i < baseTexts.Count; i++)
            {
                var breakIt = false;
                var breakIt2 = false;
                // Stops at the first match, since only the presence of the id matters.
                for (var j = 0; j < textsLang.Count; j++)
                {
                    if (baseTexts[i].Id04 == textsLang[j].Id04)
                    {
                        breakIt = true;
                        break;
                    }
                }
                if (!breakIt)
                {
                    TextTable textInLanguage = new TextTable();
                    textInLanguage.Id04 = baseTexts[i].Id04;
                    textInLanguage.Id042 = baseTexts[i].Id042;
                    textInLanguage.TextStNo = baseTexts[i].TextStNo;
                    textInLanguage.TextINo = baseTexts[i].TextINo;
                    textInLanguage.PredecessorTextStNo = baseTexts[i].PredecessorTextStNo;
                    textInLanguage.PredecessorTextINo = baseTexts[i].PredecessorTextINo;
                    textInLanguage.LanguageNr = langNr;
                    textInLanguage.DataModelInfo = baseTexts[i].DataModelInfo;
                    // For CSV, the text column stays empty for the translator. For other formats,
                    // the base text is placed in Text.
                    if (page1.Format == "CSV (Excel)")
                    {
                        textInLanguage.Text = string.Empty; //empty string
                        textInLanguage.TextInBaseLang = baseTexts[i].Text; //base lang text
                    }
                    else
                    {
                        textInLanguage.Text = baseTexts[i].Text;
                        textInLanguage.TextInBaseLang = baseTexts[i].TextInBaseLang;
                    }
                    // Runs after the format branch, so both formats end up with the base text in
                    // TextInBaseLang.
                    textInLanguage.TextInBaseLang = baseTexts[i].Text; //base lang text
                    // Predecessor text is looked up among the base texts the same way as in
                    // GetTextsForBaseLang.
                    if (baseTexts[i].Id042 != 0)
                    {
                        for (int j = 0; j < baseTexts.Count; j++)
                        {
                            if (baseTexts[i].Id042 == baseTexts[j].Id04)
                            {
                                breakIt2 = true;
                                textInLanguage.TextOfPredecessor = baseTexts[j].Text ;
                            }
                        }
                        if (!breakIt2)
                        {
                            textInLanguage.TextOfPredecessor = string.Empty;
                        }
                    }
                    else
                    {
                        textInLanguage.TextOfPredecessor = string.Empty;
                    }
                    // Assigns the base entry's dictionary object, so the new entry and the base
                    // entry share the same additional-language texts.
                    textInLanguage.TextInAddLang = baseTexts[i].TextInAddLang;
                    textsWithoutTranslation.Add(textInLanguage);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
            }
            return textsWithoutTranslation;
        }
        //get all TextIds in tabel FH which are used in table 04 
        public void GetTextsUsedForFieldHelp(List<TextTable> texts)
        {
            // For each text, queries the _FH table three times, matching the text's id against the
            // ID_04, ID_042 and ID_043 columns, through TextTable.GetFieldHelpInfo with
            // _fieldHelpsInfos. It then marks any collected FieldHelpInfo with "FH: ". Export
            // calls it on the translated list and on the untranslated list separately.
            var p = this.GetPage<StartPage>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = Convert.ToInt64(texts.Count);
                    for (var i = 0; i < texts.Count; i++)
                    {
                        // The templates keep the {0} and {1} placeholders. GetFieldHelpInfo
                        // receives _tablePrefix and the text alongside them.
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_04 = {1} AND LosKZ = 0", texts[i], _tablePrefix, _fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_042 = {1} AND LosKZ = 0", texts[i], _tablePrefix, _fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_043 = {1} AND LosKZ = 0", texts[i], _tablePrefix, _fieldHelpsInfos);
                        // The prefix is added only when something non-blank was collected, so
                        // untouched texts keep an empty FieldHelpInfo.
                        if (!String.IsNullOrWhiteSpace(texts[i].FieldHelpInfo))
                        {
                            texts[i].FieldHelpInfo = "FH: " + texts[i].FieldHelpInfo;
                        }

                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = Convert.ToInt64(texts.Count);
                    for (var i = 0; i < texts.Count; i++)
                    {
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_04 = {1} AND LosKZ = ('00')", texts[i], _tablePrefix, _fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_042 = {1} AND LosKZ = ('00')", texts[i], _tablePrefix, _fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_043 = {1} AND LosKZ = ('00')", texts[i], _tablePrefix, _fieldHelpsInfos);
                        if (!String.IsNullOrWhiteSpace(texts[i].FieldHelpInfo))
                        {
                            texts[i].FieldHelpInfo = "FH: " + texts[i].FieldHelpInfo;
                        }

                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
        }
        //get all texts for the base language for the Xml file
        public List<TextTable> GetTextsForBaseLangXml(List<TextTable> usedTexts)
        {
            // XML counterpart of GetTextsForBaseLang. It filters by Page2Export.BaseLang instead
            // of _baseLanguageNr and computes the split numbers while reading. TextInAddLang is
            // only created empty here. GetTextsForXml later fills the additional languages through
            // TextTable.SetTextAddLangForXml.
            var textsBaseLang = new List<TextTable>();
            var p = this.GetPage<StartPage>();
            var page2 = this.GetPage<Page2Export>();
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + page2.BaseLang.ToString();
            string select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + page2.BaseLang.ToString();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            // Same divisor as elsewhere: 4294967296, so Id04 = 4294967301 yields TextStNo 1 and
            // TextINo 5.
            long lockedRange = Convert.ToInt64(100000000.ToString(), 16);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = 0";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = 0";
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var textInBaseLang = new TextTable { Id04 = (long)reader["ID_04"], Id042 = (long)reader["ID_042"] };
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            textInBaseLang.Text = (string)reader["Text"]; //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            textInBaseLang.Text = (string)reader["LongText"];
                        }
                        else
                        {
                            textInBaseLang.Text = string.Empty; //Text and LongText empty => empty string
                        }
                        textInBaseLang.TextStNo = textInBaseLang.Id04 / lockedRange;
                        textInBaseLang.TextINo = textInBaseLang.Id04 % lockedRange;
                        textInBaseLang.PredecessorTextStNo = textInBaseLang.Id042 / lockedRange;
                        textInBaseLang.PredecessorTextINo = textInBaseLang.Id042 % lockedRange;
                        textsBaseLang.Add(textInBaseLang);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql + " AND LosKZ = ('00')";

                    var count = command.ExecuteScalar(); //get the number of existing texts
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var textInBaseLang = new TextTable { Id04 = (long)reader.GetDecimal(0), Id042 = (long)reader.GetDecimal(1) };
                        if (!reader["Text"].ToString().Equals(""))
                        {
                            textInBaseLang.Text = reader["Text"].ToString(); //Text
                        }
                        else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                        {
                            textInBaseLang.Text = reader["LongText"].ToString();
                        }
                        else
                        {
                            textInBaseLang.Text = string.Empty; //Text and LongText empty => empty string
                        }

                        textInBaseLang.TextStNo = textInBaseLang.Id04 / lockedRange;
                        textInBaseLang.TextINo = textInBaseLang.Id04 % lockedRange;
                        textInBaseLang.PredecessorTextStNo = textInBaseLang.Id042 / lockedRange;
                        textInBaseLang.PredecessorTextINo = textInBaseLang.Id042 % lockedRange;
                        textsBaseLang.Add(textInBaseLang);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            //here we save the textInBaseLanguage and find the texts of the predecessors
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = textsBaseLang.Count;
            // The second pass runs after all rows are loaded, so a predecessor can be found
            // regardless of the order the database returned the rows in.
            foreach (var text in textsBaseLang)
            {
                var breakIt = false;
                if (text.Id042 != 0)
                {
                    for (int j = 0; j < textsBaseLang.Count; j++)
                    {
                        if (textsBaseLang[j].Id04 == text.Id042)
                        {
                            breakIt = true;
                            text.TextOfPredecessor = textsBaseLang[j].Text;
                        }
                    }
                    if (!breakIt)
                    {
                        text.TextOfPredecessor = string.Empty;
                    }
                }
                else
                {
                    text.TextOfPredecessor = string.Empty;
                }
                // Left empty on purpose here. Additional languages are attached later to the list
                // that is actually exported.
                text.TextInAddLang = new Dictionary<int, string>();
                for (int i = 0; i < usedTexts.Count; i++)
                {
                    if (text.Id04 == usedTexts[i].Id04)
                    {
                        text.DataModelInfo = usedTexts[i].DataModelInfo;
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return textsBaseLang;
        }
        //get all texts for the selected language for the Xml file
        public List<TextTable> GetTextsForSourceLangXml(List<TextTable> baseTexts, List<TextTable> textsIds, List<TextTable> usedTexts)
        {
            // Builds one entry per id in textsIds, holding the source-language text, or the
            // base-language text when the source text is missing or empty, but labeled with
            // _languageNr. These entries fill the XML file, whose elements carry the text to be
            // translated. Base text, predecessor and usage info come from baseTexts and usedTexts
            // as in GetTextsForLang.
            var p = this.GetPage<StartPage>();
            var textsForLang = new List<TextTable>();
            var textsFromDb = new List<TextTable>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    // One query per id, so the bar is sized by the number of ids.
                    _progressBar.Maximum = textsIds.Count;
                    for (int i = 0; i < textsIds.Count; i++)
                    {
                        // The query is restricted to the source language and one id. At most the
                        // first row is used.
                        string select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _sourceLanguageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                        command.CommandText = select + " AND LosKZ = 0";
                        var text = new TextTable();
                        SqlDataReader reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            text.Id04 = (long)reader["ID_04"];
                            text.Id042 = (long)reader["ID_042"];
                            if (!reader["Text"].ToString().Equals(""))
                            {
                                text.Text = (string)reader["Text"]; //Text
                            }
                            else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                            {
                                text.Text = (string)reader["LongText"];
                            }
                            else
                            {
                                text.Text = string.Empty; //Text and LongText empty => empty string
                            }
                            reader.Close();
                            textsFromDb.Add(text);
                        }
                        else
                        {
                            // No source-language row exists. ID_042 is taken from any row with
                            // this id, regardless of language and LosKZ, and the last row read
                            // wins. 0 is used when there is none.
                            reader.Close();
                            //get the Predecessor Identificator from language '{0}_04' if no text is found with spec. language
                            select = "SELECT DISTINCT ID_042 FROM " + _tablePrefix + "_04 WHERE ID_04 = " + textsIds[i].Id04.ToString();
                            command.CommandText = select;
                            reader = command.ExecuteReader();
                            long textId042 = 0;
                            while (reader.Read())
                            {
                                textId042 = (long)reader[0];
                            }
                            text.Id04 = textsIds[i].Id04;
                            text.Id042 = textId042;
                            text.Text = string.Empty; //empty string
                            reader.Close();
                            textsFromDb.Add(text);
                        }
                        // textsFromDb already holds this object, so filling Text from the base
                        // language below also updates the listed entry.
                        if (text.Text == string.Empty)
                        {
                            //try to get the text from base language if empty
                            select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _baseLanguageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                            command.CommandText = select + " AND LosKZ = 0";
                            reader = command.ExecuteReader();
                            if(reader.Read())
                            {
                                if (!reader["Text"].ToString().Equals(""))
                                {
                                    text.Text = (string)reader["Text"]; //Text
                                }
                                else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                                {
                                    text.Text = (string)reader["LongText"];
                                }
                                else
                                {
                                    text.Text = string.Empty; //Text and LongText empty => empty string
                                }
                            }
                            reader.Close();
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = textsIds.Count;
                    for (int i = 0; i < textsIds.Count; i++)
                    {
                        string select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _sourceLanguageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                        command.CommandText = select + " AND LosKZ = ('00')";
                        var text = new TextTable();
                        OracleDataReader reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            text.Id04 = (long)reader.GetDecimal(0);
                            text.Id042 = (long)reader.GetDecimal(1);
                            if (!reader["Text"].ToString().Equals(""))
                            {
                                text.Text = (string)reader["Text"]; //Text
                            }
                            else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                            {
                                text.Text = (string)reader["LongText"];
                            }
                            else
                            {
                                text.Text = string.Empty; //Text and LongText empty => empty string
                            }
                            reader.Close();
                            textsFromDb.Add(text);
                        }
                        else
                        {
                            reader.Close();
                            //get the Predecessor Identificator from language '{0}_04' if no text is found with spec. language
                            select = "SELECT DISTINCT ID_042 FROM " + _tablePrefix + "_04 WHERE ID_04 = " + textsIds[i].Id04.ToString();
                            command.CommandText = select;
                            reader = command.ExecuteReader();
                            long textId042 = 0;
                            while (reader.Read())
                            {
                                textId042 = (long)reader.GetDecimal(0);
                            }
                            text.Id04 = textsIds[i].Id04;
                            text.Id042 = textId042;
                            text.Text = string.Empty; //empty string
                            reader.Close();
                            textsFromDb.Add(text);
                        }
                        if (text.Text == string.Empty)
                        {
                            //try to get the text from base language if empty
                            select = "SELECT ID_04, ID_042, Text, LongText FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _baseLanguageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                            command.CommandText = select + " AND LosKZ = ('00')";
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                if (!reader["Text"].ToString().Equals(""))
                                {
                                    text.Text = (string)reader["Text"]; //Text
                                }
                                else if (!reader["LongText"].ToString().Equals("")) //Text empty => LongText
                                {
                                    text.Text = (string)reader["LongText"];
                                }
                                else
                                {
                                    text.Text = string.Empty; //Text and LongText empty => empty string
                                }
                            }
                            reader.Close();
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            //here we save the translated texts for the sourceLang in textsForLang
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = textsFromDb.Count();
            long lockedRange = Convert.ToInt64(100000000.ToString(), 16);
            foreach (var text in textsFromDb)
            {
                // LanguageNr is the selected language even though Text holds source or base text.
                // This number is what WriteDataToXmlFile writes into LangNo.
                var textInLanguage = new TextTable{ Id04 = text.Id04, Id042 = text.Id042,
                    TextStNo = text.Id04 / lockedRange, TextINo = text.Id04 % lockedRange,
                    PredecessorTextStNo = text.Id042 / lockedRange, PredecessorTextINo = text.Id042 % lockedRange,
                    LanguageNr = Convert.ToInt32(_languageNr), Text = text.Text};
                var breakIt = false;
                foreach (var baseText in baseTexts)
                {
                    if (text.Id04 == baseText.Id04) //here we get the texts of the base language which are also translated in the selected language
                    {
                        breakIt = true;
                        textInLanguage.TextInBaseLang = baseText.Text; //base lang text
                        textInLanguage.DataModelInfo = baseText.DataModelInfo;
                    }
                }
                //if the Text is not be translated in the selected language yet
                if (!breakIt)
                {
                    // Unlike GetTextsForLang, entries without a base match always get an empty
                    // base text here.
                    textInLanguage.TextInBaseLang = string.Empty; //empty string
                    for (int i = 0; i < usedTexts.Count; i++)
                    {
                        if (text.Id04 == usedTexts[i].Id04)
                        {
                            textInLanguage.DataModelInfo = usedTexts[i].DataModelInfo;
                        }
                    }
                }
                breakIt = false;
                if (text.Id042 != 0)
                {
                    for (int j = 0; j < baseTexts.Count; j++)
                    {
                        if (baseTexts[j].Id04 == text.Id042)
                        {
                            breakIt = true;
                            textInLanguage.TextOfPredecessor = baseTexts[j].Text;
                        }
                    }
                    if (!breakIt)
                    {
                        textInLanguage.TextOfPredecessor = string.Empty;
                    }
                }
                else
                {
                    textInLanguage.TextOfPredecessor = string.Empty;
                }
                textInLanguage.TextInAddLang = new Dictionary<int, string>();
                textsForLang.Add(textInLanguage);
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return textsForLang;
        }
        //get the text id of all texts for the selected language and for the additional languages
        public List<TextTable> GetTextsIdsForLangXml(List<TextTable> baseTexts, List<TextTable> textsIds, List<TextTable> usedTexts)
        {
            // Keeps the ids from textsIds that have a non-deleted row in _languageNr, with their
            // DataModelInfo. It then passes that subset to GetTextsForSourceLangXml. The result
            // holds the source-language texts of exactly those ids that are already translated in
            // the selected language.
            var textIdInLang = new List<TextTable>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            var p = this.GetPage<StartPage>();
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = textsIds.Count;
                    for (int i = 0; i < textsIds.Count; i++)
                    {
                        // One existence check per id, selecting only ID_04.
                        string select = "SELECT ID_04 " + " FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _languageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                        command.CommandText = select + " AND LosKZ = 0";
                        SqlDataReader reader = command.ExecuteReader(); //execute sql query
                        if (reader.Read())
                        {
                            textIdInLang.Add(new TextTable { Id04 = (long)reader["ID_04"], DataModelInfo = textsIds[i].DataModelInfo});
                        }
                        reader.Close();
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = textsIds.Count;
                    for (int i = 0; i < textsIds.Count; i++)
                    {
                        string select = "SELECT ID_04 " + " FROM " + _tablePrefix + "_04 WHERE SpracheNr = " + _languageNr + " AND ID_04 = " + textsIds[i].Id04.ToString();
                        command.CommandText = select + " AND LosKZ = ('00')";
                        OracleDataReader reader = command.ExecuteReader(); //execute sql query
                        if (reader.Read())
                        {
                            textIdInLang.Add(new TextTable { Id04 = (long)reader.GetDecimal(0), DataModelInfo = textsIds[i].DataModelInfo });
                        }
                        reader.Close();
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            // Delegates to the source-language loader, which runs its own progress pass.
            return GetTextsForSourceLangXml(baseTexts, textIdInLang, usedTexts);
        }
        //get all texts for the base language without the selected language for the Xml file
        public List<TextTable> GetTextsWithoutTransForLangXml(List<TextTable> textsLang, List<TextTable> baseTexts, List<TextTable> textsInAddLangs, string languageNr)
        {
            // XML counterpart of GetTextsWithoutTransForLang. In GetTextsForXml, textsLang holds
            // the translated ids and baseTexts holds the source-language entries of all ids. The
            // result is therefore the source entries for ids that have no translation yet,
            // relabeled with languageNr.
            var textsWithoutTranslation = new List<TextTable>();
            var page1 = GetPage<Page1Export>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = baseTexts.Count;
            for (var i = 0; i < baseTexts.Count; i++)
            {
                var breakIt = false;
                var breakIt2 = false;
                // The first match is enough to mark an id as translated.
                for (var j = 0; j < textsLang.Count; j++)
                {
                    if (baseTexts[i].Id04 == textsLang[j].Id04)
                    {
                        breakIt = true;
                        break;
                    }
                }
                if (!breakIt)
                {
                    TextTable textInLanguage = new TextTable();
                    textInLanguage.Id04 = baseTexts[i].Id04;
                    textInLanguage.Id042 = baseTexts[i].Id042;
                    textInLanguage.TextStNo = baseTexts[i].TextStNo;
                    textInLanguage.TextINo = baseTexts[i].TextINo;
                    textInLanguage.PredecessorTextStNo = baseTexts[i].PredecessorTextStNo;
                    textInLanguage.PredecessorTextINo = baseTexts[i].PredecessorTextINo;
                    textInLanguage.LanguageNr = Convert.ToInt32(languageNr);
                    // In the XML path, the branch for other formats runs, so Text keeps the source
                    // text and TextInBaseLang keeps the value already on the source entry.
                    if (page1.Format == "CSV (Excel)")
                    {
                        textInLanguage.Text = string.Empty; //empty string
                        textInLanguage.TextInBaseLang = baseTexts[i].Text; //base lang text
                    }
                    else
                    {
                        textInLanguage.Text = baseTexts[i].Text;
                        textInLanguage.TextInBaseLang = baseTexts[i].TextInBaseLang; //base lang text
                    }
                    if (baseTexts[i].Id042 != 0)
                    {
                        for (int j = 0; j < baseTexts.Count; j++)
                        {
                            if (baseTexts[i].Id042 == baseTexts[j].Id04)
                            {
                                breakIt2 = true;
                                textInLanguage.TextOfPredecessor = baseTexts[j].Text;
                            }
                        }
                        if (!breakIt2)
                        {
                            textInLanguage.TextOfPredecessor = string.Empty;
                        }
                    }
                    else
                    {
                        textInLanguage.TextOfPredecessor = string.Empty;
                    }
                    // Shares the dictionary object and copies the usage info of the source entry.
                    textInLanguage.TextInAddLang = baseTexts[i].TextInAddLang;
                    textInLanguage.DataModelInfo = baseTexts[i].DataModelInfo;

                    textsWithoutTranslation.Add(textInLanguage);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return textsWithoutTranslation;
        }
        //generate the Csv texts and the Summary  
        public List<TextTable> GetTextsForCsv(StringBuilder logInfo)
        {
            // Builds the text table rows for CSV. Additional languages come first, because both
            // language loaders match against them. Usage info comes from the helper files, then
            // the base texts, then the selected language with field help, then the untranslated
            // remainder with field help. The Page3Export options then decide which of these lists
            // is returned and how it is filtered.
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Text Table' database for the selected language(s)";
            var textLangTransfered = new List<TextTable>();
            if (_addLangNrs.Count != 0)
            {
                logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for additional language(s):");
                textLangTransfered = GetTextsForAddLangs(_addLangNrs); //get Add Lang texts
            }
            logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for language: " + _languageNr);
            // Must run before the base and language loaders, which copy DataModelInfo from this
            // list.
            List<TextTable> usedTexts = GetTextsFromFiles(logInfo);
            var baseTexts = GetTextsForBaseLang(textLangTransfered, _addLangNrs, usedTexts); //get the base Lang texts
            var lang = GetTextsForLang(baseTexts, _languageNr, textLangTransfered, _addLangNrs, usedTexts); //get the selected Lang texts
            GetTextsUsedForFieldHelp(lang);
            var textsWithoutTrans = GetTextsWithoutTransForLang(lang, baseTexts); //get the texts without translation
            GetTextsUsedForFieldHelp(textsWithoutTrans);
            // textsToExport is the same list object as lang, so AddRange also extends lang.
            var textsToExport = lang;
            var page3 = this.GetPage<Page3Export>();
            // Unless only translated texts are wanted, untranslated texts are appended after the
            // translated ones.
            if (!page3.TextsWithTranslations)
            {
                textsToExport.AddRange(textsWithoutTrans);
            }
            // Field help filtering is applied to whichever list is returned below: the
            // untranslated list alone, or the merged list.
            if (page3.ExcludeFieldHelp)
            {
                if (page3.TextsWithoutTranslations)
                {
                    textsWithoutTrans = TextTable.ExcludeFieldHelp(textsWithoutTrans);
                }
                else
                {
                    textsToExport = TextTable.ExcludeFieldHelp(textsToExport);
                }
            }

            // "Only without translations" takes precedence and returns just the untranslated
            // texts, optionally narrowed to used ones.
            if (page3.TextsWithoutTranslations)
            {
                if (page3.UsedTexts)
                {
                    return TextTable.GetUsedTextsForLang(textsWithoutTrans);
                }
                return textsWithoutTrans;
            }
            if (page3.UsedTexts)
            {
                return TextTable.GetUsedTextsForLang(textsToExport);
            }
            return textsToExport;
        }
        //generate the Xml texts for the selected language and for the additional languages
        public List<TextTable> GetTextsForXml(Page3Import.Texts allTransForLang, Page3Import.Texts allTransForSourceLang, StringBuilder logInfo)
        {
            // Builds the text table entries for XML. Every entry holds source-language text.
            // "Translated" means the id has a row in the selected language, and "untranslated"
            // means it has none. When a glossary is requested, it also loads the full
            // selected-language and source-language texts into the two collectors.
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Text Table' database for the selected language(s)";
            var textLangTransfered = new List<TextTable>();
            if (_addLangNrs.Count != 0)
            {
                logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for additional language:");
                textLangTransfered = GetTextsForAddLangs(_addLangNrs); //get Add Lang texts
            }
            logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for language: " + _languageNr);
            List<TextTable> usedTexts = GetTextsFromFiles(logInfo);
            // A shared empty list, passed wherever a loader needs a list but none applies. No
            // called method adds to it.
            var emptyTexts = new List<TextTable>();
            var textsIds = GetTextsIds(); //get all existing texts identifications
            var baseTexts = GetTextsForBaseLangXml(usedTexts); //get the base Lang texts
            // Source texts for every id. These are the candidates for the untranslated list.
            var textForLangId = GetTextsForSourceLangXml(baseTexts, textsIds, usedTexts); //get the texts of the source language
            // Source texts for the ids already translated in the selected language.
            var textsForLang = GetTextsIdsForLangXml(baseTexts, textsIds, usedTexts); //get the text id of all texts for the selected language and for the additional languages
            GetTextsUsedForFieldHelp(textsForLang);
            var exportTextsWithoutTrans = GetTextsWithoutTransForLangXml(textsForLang, textForLangId, emptyTexts, _languageNr); //get the texts without translation
            GetTextsUsedForFieldHelp(exportTextsWithoutTrans);
            var exportTexts = textsForLang;
            var page3 = this.GetPage<Page3Export>();
            if (!page3.TextsWithTranslations)
            {
                // Appends the untranslated entries after the translated ones, unless only
                // translated texts are wanted.
                exportTexts.AddRange(exportTextsWithoutTrans);
            }

            if (page3.ExcludeFieldHelp)
            {
                if (page3.TextsWithoutTranslations)
                {
                    exportTextsWithoutTrans = TextTable.ExcludeFieldHelp(exportTextsWithoutTrans);
                }
                else
                {
                    exportTexts = TextTable.ExcludeFieldHelp(exportTexts);
                }
            }
            List<TextTable> textsToExport;
            if (page3.TextsWithoutTranslations)
            {
                // Additional-language texts are attached only to the list that is actually
                // returned.
                TextTable.SetTextAddLangForXml(exportTextsWithoutTrans, textLangTransfered); //set the Add Langs
                if (page3.UsedTexts)
                {
                    textsToExport = TextTable.GetUsedTextsForLang(exportTextsWithoutTrans);
                }
                else
                {
                    textsToExport = exportTextsWithoutTrans;
                }
            }
            else
            {
                TextTable.SetTextAddLangForXml(exportTexts, textLangTransfered); //set the Add Langs
                if (page3.UsedTexts)
                {
                    textsToExport = TextTable.GetUsedTextsForLang(exportTexts);
                }
                else
                {
                    textsToExport = exportTexts;
                }
            }
            if (page3.GenerateGlossaryFile)
            {
                logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for glossary (language: " + _languageNr + " source language: " + _sourceLanguageNr);
                // Loads the raw selected-language and source-language texts with empty reference
                // lists. CreateGlossaryFile later pairs them by Id04.
                allTransForLang.AllTexts = GetTextsForLang(emptyTexts, _languageNr, emptyTexts, _addLangNrs, emptyTexts); //get the selected language // A
                allTransForSourceLang.AllTexts = GetTextsForLang(emptyTexts, _sourceLanguageNr, emptyTexts, _addLangNrs, emptyTexts); //get the source language// B
            }
            return textsToExport;
        }
        //get all catalogs for the base language
        public List<CatalogTable> GetCatalogsForBaseLang(List<CatalogTable> textsInAddLangs, List<string> addLangNrs)
        {
            // Loads every catalog row stored under SpracheNr 0, which this class treats as the
            // catalog base language. GetCatalogsForLang maps Page2Export.BaseLang to 0 the same
            // way. A second pass attaches one additional-language text per entry of addLangNrs,
            // matched on catalog number, code, parent code and language.
            var p = this.GetPage<StartPage>();
            var catalogsBaseLang = new List<CatalogTable>();
            // Catalog queries have no LosKZ filter, unlike the text table queries.
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_KA WHERE SpracheNr = 0";
            string select = "SELECT * FROM " + _tablePrefix + "_KA WHERE SpracheNr = 0";
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        // The SQL Server casts require KatNr, Code, Unterkat1 and MandNr to be
                        // int, Text and ExtKey to be non-null strings, and KatSperre to be a bit
                        // column.
                        var catalogTable = new CatalogTable
                        {
                            CatNo = (int)reader["KatNr"],
                            Code = (int)reader["Code"],
                            Text = (string)reader["Text"],
                            ExtKeyBaseLang = (string)reader["ExtKey"],
                            ParentCode = (int)reader["Unterkat1"],
                            TenantNr = (int)reader["MandNr"],
                            Description = reader["Beschreibung"].ToString(),
                            LockedCatalogInBaseLanguage = (bool) reader["KatSperre"]
                        };
                        catalogsBaseLang.Add(catalogTable);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        // Oracle values are converted instead of cast. KatSperre arrives as a byte
                        // array, and its first byte becomes the lock flag.
                        var catalogTable = new CatalogTable
                        {
                            CatNo = Convert.ToInt32(reader["KATNR"]),
                            Text = reader["TEXT"].ToString(),
                            Code = Convert.ToInt32(reader["CODE"]),
                            ExtKeyBaseLang = reader["EXTKEY"].ToString(),
                            ParentCode = Convert.ToInt32(reader["UNTERKAT1"]),
                            TenantNr = Convert.ToInt32(reader["MANDNR"]),
                            Description = reader["BESCHREIBUNG"].ToString(),
                            LockedCatalogInBaseLanguage = Convert.ToBoolean(((byte[])reader["KATSPERRE"])[0])
                        };
                        catalogsBaseLang.Add(catalogTable);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = catalogsBaseLang.Count;
            foreach (var catalog in catalogsBaseLang)
            {
                // Each catalog gets exactly one key per additional language, "" when no match.
                // WriteDataToCsvFile looks these keys up directly.
                catalog.TextInAddLang = new Dictionary<int, string>();
                for (int k = 0; k < addLangNrs.Count; k++)
                {
                    var breakIt = false;
                    for (int l = 0; l < textsInAddLangs.Count; l++)
                    {
                        //same catalog identification
                        if (textsInAddLangs[l].CatNo == catalog.CatNo)
                        {
                            //same language 
                            if (textsInAddLangs[l].LanguageNr.ToString() == addLangNrs[k] && textsInAddLangs[l].Code == catalog.Code && textsInAddLangs[l].ParentCode == catalog.ParentCode)
                            {
                                breakIt = true;
                                catalog.TextInAddLang.Add(textsInAddLangs[l].LanguageNr, textsInAddLangs[l].Text);
                            }
                        }
                    }
                    if (!breakIt)
                    {
                        catalog.TextInAddLang.Add(Convert.ToInt32(addLangNrs[k]), string.Empty);
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
            }
            return catalogsBaseLang;
        }
        //get all catalogs for the selected language
        public List<CatalogTable> GetCatalogsForLang(List<CatalogTable> baseTexts, string languageNr, List<CatalogTable> textsInAddLangs, List<string> addLangNrs)
        {
            // Loads the catalogs of languageNr and links each to its base entry by CatNo, Code and
            // ParentCode. When languageNr is the catalog base language, the rows are read from
            // SpracheNr 0 and the entry's own text is its base text. The additional-language texts
            // are attached as in GetCatalogsForBaseLang.
            var langNr = Convert.ToInt32(languageNr);
            var p = this.GetPage<StartPage>();
            var catalogsLang = new List<CatalogTable>();
            var catalogsFromDb = new List<CatalogTable>();
            var page2 = GetPage<Page2Export>();
            // Example: with BaseLang 1 and languageNr "1", the query uses SpracheNr = 0, while
            // LanguageNr on each entry stays 1.
            if (page2.BaseLang == langNr)
            {
                langNr = 0;
            }
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + langNr;
            string select = "SELECT * FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + langNr;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var catalog = new CatalogTable
                        {
                            CatNo = (int)reader["KatNr"],
                            Code = (int)reader["Code"],
                            Text = (string)reader["Text"],
                            ExtKey = (string)reader["ExtKey"],
                            ParentCode = (int)reader["Unterkat1"], 
                            TenantNr = (int)reader["MandNr"],
                            LanguageNr = Convert.ToInt32(languageNr),
                            LockedCatalog = (bool)reader["KatSperre"]
                        };
                        catalogsFromDb.Add(catalog);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var catalog = new CatalogTable
                        {
                            CatNo = Convert.ToInt32(reader["KATNR"]),
                            Text = reader["TEXT"].ToString(),
                            Code = Convert.ToInt32(reader["CODE"]),
                            ExtKey = reader["EXTKEY"].ToString(),
                            ParentCode = Convert.ToInt32(reader["UNTERKAT1"]),
                            TenantNr = Convert.ToInt32(reader["MANDNR"]),
                            LanguageNr = Convert.ToInt32(languageNr),
                            LockedCatalog = Convert.ToBoolean(((byte[])reader["KATSPERRE"])[0])
                        };
                        catalogsFromDb.Add(catalog);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            //here we save the translated texts in catalogsLang
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = catalogsFromDb.Count();
            foreach (var catalog in catalogsFromDb)
            {
                var catalogInLang = new CatalogTable
                {
                    CatNo = catalog.CatNo,
                    Code = catalog.Code,
                    ParentCode = catalog.ParentCode,
                    Text = catalog.Text,
                    LanguageNr = catalog.LanguageNr,
                    ExtKey = catalog.ExtKey,
                    TenantNr = catalog.TenantNr,
                    LockedCatalog = catalog.LockedCatalog
                };
                // langNr is 0 only after the mapping above. In that case no base lookup is needed.
                if (langNr != 0)
                {
                    var breakIt = false;
                    foreach (var baseText in baseTexts)
                    {
                        if (catalog.Code == baseText.Code && catalog.CatNo == baseText.CatNo && catalog.ParentCode == baseText.ParentCode)
                        {
                            breakIt = true;
                            catalogInLang.TextInBaseLanguage = baseText.Text; //base lang text
                        }
                    }
                    if (!breakIt)
                    {
                        catalogInLang.TextInBaseLanguage = string.Empty;
                    }
                }
                else
                {
                    catalogInLang.TextInBaseLanguage = catalog.Text;
                }
                
                // ExtKeyBaseLang, Description and the base lock flag come from the matching base
                // entry. Without a match they keep their defaults.
                foreach (var baseText in baseTexts)
                {
                    if (catalog.Code == baseText.Code && catalog.CatNo == baseText.CatNo && catalog.ParentCode == baseText.ParentCode)
                    {
                        catalogInLang.ExtKeyBaseLang = baseText.ExtKeyBaseLang;
                        catalogInLang.Description = baseText.Description;
                        catalogInLang.LockedCatalogInBaseLanguage = baseText.LockedCatalogInBaseLanguage;
                    }
                }
                catalogInLang.TextInAddLang = new Dictionary<int, string>();
                //save the text in additional languages
                for (var k = 0; k < addLangNrs.Count; k++)
                {
                    var breakIt = false;
                    for (var l = 0; l < textsInAddLangs.Count; l++)
                    {
                        //same catalog identification
                        if (textsInAddLangs[l].CatNo == catalog.CatNo)
                        {
                            //same language 
                            if (textsInAddLangs[l].LanguageNr.ToString() == addLangNrs[k] && textsInAddLangs[l].Code == catalog.Code && textsInAddLangs[l].ParentCode == catalog.ParentCode)
                            {
                                breakIt = true;
                                catalogInLang.TextInAddLang.Add(textsInAddLangs[l].LanguageNr, textsInAddLangs[l].Text);
                            }
                        }
                    }
                    if (!breakIt)
                    {
                        catalogInLang.TextInAddLang.Add(Convert.ToInt32(addLangNrs[k]), string.Empty);
                    }
                }
                catalogsLang.Add(catalogInLang);
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
            }
            return catalogsLang;
        }
        //get all catalogs for the additional languages
        public List<CatalogTable> GetCatalogsForAddLangs(List<string> addLangNrs)
        {
            // Loads the catalog rows of each additional language over one connection, with number,
            // text, code, external key, parent code, tenant and language. The result is grouped by
            // language and matched by the base and language loaders.
            var p = this.GetPage<StartPage>();
            var catalogsAddLangs = new List<CatalogTable>();
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    foreach (var addLangNr in addLangNrs)
                    {
                        string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + addLangNr;
                        string select = "SELECT KatNr, Text, Code, ExtKey, Unterkat1, MandNr, SpracheNr FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + addLangNr;
                        _progressBar.Minimum = 0;
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);

                        command.CommandText = sql;

                        var count = command.ExecuteScalar(); //get the number of existing catalogs
                        _progressBar.Maximum = Convert.ToInt64(count);

                        command.CommandText = select;
                        SqlDataReader reader = command.ExecuteReader(); //execute sql query
                        while (reader.Read())
                        {
                            var catalogInLang = new CatalogTable
                            {
                                CatNo = (int)reader["KatNr"],
                                Code = (int)reader["Code"],
                                Text = (string)reader["Text"],
                                ExtKey = (string)reader["ExtKey"],
                                ParentCode = (int)reader["Unterkat1"], 
                                TenantNr = (int)reader["MandNr"],
                                LanguageNr = (int)reader["SpracheNr"]
                            };
                            catalogsAddLangs.Add(catalogInLang);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    foreach (var addLangNr in addLangNrs)
                    {
                        string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + addLangNr;
                        // The Oracle branch reads the columns by position, so the order in this
                        // SELECT list must stay as it is.
                        string select = "SELECT KatNr, Text, Code, ExtKey, Unterkat1, MandNr, SpracheNr FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + addLangNr;
                        _progressBar.Minimum = 0;
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                        command.CommandText = sql;

                        var count = command.ExecuteScalar(); //get the number of existing catalogs
                        _progressBar.Maximum = Convert.ToInt64(count);

                        command.CommandText = select;
                        OracleDataReader reader = command.ExecuteReader(); //execute sql query
                        while (reader.Read())
                        {
                            var catalogInLang = new CatalogTable
                            {
                                CatNo = (int)reader.GetDecimal(0),
                                Text = reader.GetString(1),
                                Code = (int)reader.GetDecimal(2),
                                ExtKey = reader.GetString(3),
                                ParentCode = (int)reader.GetDecimal(4), 
                                TenantNr = (int)reader.GetDecimal(5),
                                LanguageNr = (int)reader.GetDecimal(6)
                            };
                            catalogsAddLangs.Add(catalogInLang);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            return catalogsAddLangs;
        }
        //get all catalogs for the base language without the selected language
        public List<CatalogTable> GetCatalogsWithoutTransForLang(List<CatalogTable> textsLang, List<CatalogTable> baseTexts, List<CatalogTable> textsInAddLangs, string languageNr)
        {
            // Returns copies of the base catalog entries that have no entry with the same CatNo,
            // Code and ParentCode in textsLang. Each copy is relabeled with languageNr, ExtKey is
            // cleared, and it shares the base entry's additional-language dictionary.
            var catalogsWithoutTranslation = new List<CatalogTable>();
            var page1 = GetPage<Page1Export>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = baseTexts.Count;
            var langNr = Convert.ToInt32(languageNr);
            for (var i = 0; i < baseTexts.Count; i++)
            {
                var breakIt = false;
                for (var j = 0; j < textsLang.Count; j++)
                {
                    if (baseTexts[i].CatNo == textsLang[j].CatNo && baseTexts[i].Code == textsLang[j].Code && baseTexts[i].ParentCode == textsLang[j].ParentCode)
                    {
                        breakIt = true;
                        break;
                    }
                }
                if (!breakIt)
                {
                    var catalogInLang = new CatalogTable();
                    catalogInLang.CatNo = baseTexts[i].CatNo;
                    catalogInLang.Code = baseTexts[i].Code;
                    catalogInLang.ParentCode = baseTexts[i].ParentCode;
                    catalogInLang.ExtKeyBaseLang = baseTexts[i].ExtKeyBaseLang;
                    catalogInLang.ExtKey = string.Empty;
                    catalogInLang.TenantNr = baseTexts[i].TenantNr;
                    catalogInLang.Description = baseTexts[i].Description;
                    // For CSV, Text is empty and the base text goes into TextInBaseLanguage. For
                    // XML, the reference entry's text and base text are copied, which in
                    // GetCatalogsForXml are source-language values.
                    if (page1.Format == "CSV (Excel)")
                    {
                        catalogInLang.Text = string.Empty; //empty string
                        catalogInLang.TextInBaseLanguage = baseTexts[i].Text; //base lang text
                    }
                    else
                    {
                        catalogInLang.Text = baseTexts[i].Text;
                        catalogInLang.TextInBaseLanguage = baseTexts[i].TextInBaseLanguage;
                    }
                    catalogInLang.LanguageNr = langNr;
                    catalogInLang.TextInAddLang = baseTexts[i].TextInAddLang;

                    catalogsWithoutTranslation.Add(catalogInLang);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
            }
            return catalogsWithoutTranslation;
        }
        //get all catalogs for the selected language for the Xml file
        public List<CatalogTable> GetCatalogsForLangXml(List<CatalogTable> baseTexts)
        {
            // XML counterpart of GetCatalogsForLang. It reads the catalog rows of the selected
            // language (or of SpracheNr 0 when that is the base language), then replaces each Text
            // with the source-language text for the same catalog number, code, parent code and
            // tenant. It falls back to SpracheNr 0, then to "". The entries keep the selected
            // language number.
            var langNr = Convert.ToInt32(_languageNr);
            var p = this.GetPage<StartPage>();
            var catalogsLang = new List<CatalogTable>();
            var catalogsFromDb = new List<CatalogTable>();
            var page2 = GetPage<Page2Export>();
            if (page2.BaseLang == langNr)
            {
                langNr = 0;
            }
            string sql = "SELECT COUNT (*) FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + langNr;
            string select = "SELECT * FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + langNr;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            // lang keeps the selected number for LanguageNr, while langNr may have been switched
            // to 0 for the query.
            var lang = Convert.ToInt32(_languageNr);
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    SqlDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var catalog = new CatalogTable
                        {
                            CatNo = (int)reader["KatNr"],
                            Code = (int)reader["Code"],
                            Text = (string)reader["Text"],
                            ExtKey = (string)reader["ExtKey"],
                            ParentCode = (int)reader["Unterkat1"],
                            TenantNr = (int)reader["MandNr"],
                            LanguageNr = lang,
                            LockedCatalog = (bool)reader["KatSperre"]
                        };
                        catalogsFromDb.Add(catalog);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    // The first reader must be closed before the same command runs the per-row
                    // lookups, because the connection serves one open reader at a time.
                    reader.Close();
                    _progressBar.Maximum = catalogsFromDb.Count;
                    for (int i = 0; i < catalogsFromDb.Count; i++)
                    {
                        // The tenant number is part of this lookup, so a source text from another
                        // tenant is not used.
                        select = "SELECT Text FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + _sourceLanguageNr + " AND KatNr = " + catalogsFromDb[i].CatNo.ToString() +
                            " AND Code = " + catalogsFromDb[i].Code.ToString() + " AND Unterkat1 = " + catalogsFromDb[i].ParentCode.ToString() + " AND MandNr = " + catalogsFromDb[i].TenantNr.ToString();
                        command.CommandText = select;
                        reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            catalogsFromDb[i].Text = (string)reader["Text"]; //Text
                            reader.Close();
                        }
                        else
                        {
                            reader.Close();
                            //try to get the text from base language if empty
                            select = "SELECT Text FROM " + _tablePrefix + "_KA WHERE SpracheNr = 0 AND KatNr = " + catalogsFromDb[i].CatNo.ToString() +
                            " AND Code = " + catalogsFromDb[i].Code.ToString() + " AND Unterkat1 = " + catalogsFromDb[i].ParentCode.ToString() + " AND MandNr = " + catalogsFromDb[i].TenantNr.ToString();
                            command.CommandText = select;
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                catalogsFromDb[i].Text = (string)reader["Text"]; //Text
                            }
                            else
                            {
                                catalogsFromDb[i].Text = string.Empty; //empty string
                            }
                            reader.Close();
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value });
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sql;

                    var count = command.ExecuteScalar(); //get the number of existing catalogs
                    _progressBar.Maximum = Convert.ToInt64(count);

                    command.CommandText = select;
                    OracleDataReader reader = command.ExecuteReader(); //execute sql query
                    while (reader.Read())
                    {
                        var catalog = new CatalogTable
                        {
                            CatNo = Convert.ToInt32(reader["KATNR"]),
                            Code = Convert.ToInt32(reader["CODE"]),
                            Text = reader["TEXT"].ToString(),
                            ExtKey = reader["EXTKEY"].ToString(),
                            ParentCode = Convert.ToInt32(reader["UNTERKAT1"]),
                            TenantNr = Convert.ToInt32(reader["MANDNR"]),
                            LanguageNr = lang,
                            LockedCatalog = Convert.ToBoolean(((byte[])reader["KATSPERRE"])[0])
                        };
                        catalogsFromDb.Add(catalog);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    reader.Close();
                    _progressBar.Maximum = catalogsFromDb.Count;
                    for (int i = 0; i < catalogsFromDb.Count; i++)
                    {
                        select = "SELECT Text FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + _sourceLanguageNr + " AND KatNr = " + catalogsFromDb[i].CatNo.ToString() +
                            " AND Code = " + catalogsFromDb[i].Code.ToString() + " AND Unterkat1 = " + catalogsFromDb[i].ParentCode.ToString() + " AND MandNr = " + catalogsFromDb[i].TenantNr.ToString();
                        command.CommandText = select;
                        reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            catalogsFromDb[i].Text = reader.GetString(0); //Text
                            reader.Close();
                        }
                        else
                        {
                            reader.Close();
                            //try to get the text from base language if empty
                            select = "SELECT Text FROM " + _tablePrefix + "_KA WHERE SpracheNr = 0 AND KatNr = " + catalogsFromDb[i].CatNo.ToString() +
                                " AND Code = " + catalogsFromDb[i].Code.ToString() + " AND Unterkat1 = " + catalogsFromDb[i].ParentCode.ToString() + " AND MandNr = " + catalogsFromDb[i].TenantNr.ToString();
                            command.CommandText = select;
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                catalogsFromDb[i].Text = reader.GetString(0); //Text
                            }
                            else
                            {
                                catalogsFromDb[i].Text = string.Empty; //empty string
                            }
                            reader.Close();
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value });
                    }
                    conn.Close();
                }
            }
            //here we save the translated texts in catalogsLang
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = catalogsFromDb.Count();
            foreach (var catalog in catalogsFromDb)
            {
                var catalogInLang = new CatalogTable
                {
                    CatNo = catalog.CatNo,
                    Code = catalog.Code,
                    ParentCode = catalog.ParentCode,
                    Text = catalog.Text,
                    LanguageNr = catalog.LanguageNr,
                    ExtKey = catalog.ExtKey,
                    TenantNr = catalog.TenantNr,
                    LockedCatalog = catalog.LockedCatalog
                };
                // As in GetCatalogsForLang: the base text is looked up unless the rows already
                // came from the base language.
                if (langNr != 0)
                {
                    var breakIt = false;
                    foreach (var baseText in baseTexts)
                    {
                        if (catalog.Code == baseText.Code && catalog.CatNo == baseText.CatNo && catalog.ParentCode == baseText.ParentCode)
                        {
                            breakIt = true;
                            catalogInLang.TextInBaseLanguage = baseText.Text; //base lang text
                        }
                    }
                    if (!breakIt)
                    {
                        catalogInLang.TextInBaseLanguage = string.Empty;
                    }
                }
                else
                {
                    catalogInLang.TextInBaseLanguage = catalog.Text;
                }
                foreach (var baseText in baseTexts)
                {
                    if (catalog.Code == baseText.Code && catalog.CatNo == baseText.CatNo && catalog.ParentCode == baseText.ParentCode)
                    {
                        catalogInLang.ExtKeyBaseLang = baseText.ExtKeyBaseLang;
                        catalogInLang.Description = baseText.Description;
                        catalogInLang.LockedCatalogInBaseLanguage = baseText.LockedCatalogInBaseLanguage;
                    }
                }
                catalogsLang.Add(catalogInLang);
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                            );
            }
            return catalogsLang;
        }
        //generate the Csv texts for Catalog  
        public List<CatalogTable> GetCatalogsForCsv(StringBuilder logInfo)
        {
            // Builds the catalog rows for CSV: additional languages, then base entries, then the
            // selected language, then untranslated base entries. Page3Export options pick which
            // list is returned. Locked catalogs can be removed at the end, whichever list was
            // chosen.
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Catalogue Table' database for the selected language(s)";
            var catalogsAddLangs = new List<CatalogTable>();
            if (_addLangNrs.Count != 0)
            {
                logInfo.AppendLine("Exporting texts from 'CATALOGUE' for additional language(s):");
                catalogsAddLangs = GetCatalogsForAddLangs(_addLangNrs); //get Add Lang texts
            }
            logInfo.AppendLine("Exporting texts from 'CATALOGUE' for language: " + _languageNr);
            var catalogsBaseLang = GetCatalogsForBaseLang(catalogsAddLangs, _addLangNrs); //get the base Lang texts
            var catalogsLang = GetCatalogsForLang(catalogsBaseLang, _languageNr, catalogsAddLangs, _addLangNrs); //get the selected Lang texts
            var catalogsWithoutTrans = GetCatalogsWithoutTransForLang(catalogsLang, catalogsBaseLang, catalogsAddLangs, _languageNr); //get the texts without translation
            List<CatalogTable> exportCatalogsData;
            var page3 = this.GetPage<Page3Export>();
            if (page3.TextsWithoutTranslations)
            {
                exportCatalogsData = catalogsWithoutTrans;
            }
            else
            {
                // exportCatalogsData is the catalogsLang list itself, so AddRange extends that
                // list.
                exportCatalogsData = catalogsLang;
                if (!page3.TextsWithTranslations)
                {
                    exportCatalogsData.AddRange(catalogsWithoutTrans);
                }
            }
            if (page3.ExcludeLockedCatalogs)
            {
                exportCatalogsData = CatalogTable.ExcludeLockedCatalogs(exportCatalogsData);
            }
            return exportCatalogsData;
        }
        //generate the Xml texts for Catalog
        public List<CatalogTable> GetCatalogsForXml(Page3Import.Texts allTransForLang, Page3Import.Texts allTransForSourceLang, StringBuilder logInfo)
        {
            // Builds the catalog entries for XML. No additional-language rows are loaded, so every
            // TextInAddLang value is "". The untranslated entries are taken from the
            // source-language catalogs, so their Text is source text. For a glossary, the
            // selected-language and source-language catalogs are stored for CreateGlossaryFile.
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Catalogue Table' database for the selected language(s)";
            logInfo.AppendLine("Exporting texts from 'CATALOGUE' for language: " + _languageNr);
            var catalogsAddLangs = new List<CatalogTable>();
            var catalogsBaseLang = GetCatalogsForBaseLang(catalogsAddLangs, _addLangNrs); //get the base Lang texts
            var catalogsLang = GetCatalogsForLangXml(catalogsBaseLang); //get the selected Lang texts
            // Source-language catalogs, linked to the base entries. They are used both for the
            // untranslated list and for the glossary.
            var catalogsForDefaultLang = GetCatalogsForLang(catalogsBaseLang, _sourceLanguageNr, catalogsAddLangs, _addLangNrs); //get the default Lang texts
            var catalogsWithoutTrans = GetCatalogsWithoutTransForLang(catalogsLang, catalogsForDefaultLang, catalogsAddLangs, _languageNr); //get the texts without translation
            // Same list object as catalogsLang, so adding the untranslated entries extends it in
            // place.
            var exportCatalogsData = catalogsLang;
            var page3 = this.GetPage<Page3Export>();
            if (page3.TextsWithoutTranslations)
            {
                exportCatalogsData = catalogsWithoutTrans;
            }
            else
            {
                if (!page3.TextsWithTranslations)
                {
                    exportCatalogsData.AddRange(catalogsWithoutTrans);
                }
            }
            if (page3.ExcludeLockedCatalogs)
            {
                exportCatalogsData = CatalogTable.ExcludeLockedCatalogs(exportCatalogsData);
            }
            if (page3.GenerateGlossaryFile)
            {
                logInfo.AppendLine("Exporting texts from 'CATALOGUE' for glossary (language: " + _languageNr + " source language: " + _sourceLanguageNr);
                allTransForLang.AllCatalogs = GetCatalogsForLang(catalogsBaseLang, _languageNr, catalogsAddLangs, _addLangNrs); //get the selected language // A
                // Reuses the already loaded source catalogs instead of querying again.
                allTransForSourceLang.AllCatalogs = catalogsForDefaultLang;
            }
            return exportCatalogsData;
        }
        //get all designer texts for the selected language
        public List<Designer> GetDesignerTexts(string languageId, string languageNr, List<string> addLangNrs, Dictionary<int, string> configurations, List<Designer.UsageWeb> textsUsedInWeb)
        {
            // Builds and runs one UNION query against the designer database, then turns the rows
            // into Designer objects. The first part returns standard texts with their translation
            // in languageId. The second part returns customized texts of the selected
            // configurations, using langid -1 as default. addLangNrs receives _addLangIds, so
            // these are language ids. Rows sharing Nr and TextId are merged into one object whose
            // Usage lists every usage.
            var page1 = this.GetPage<Page1Export>();
            var page2 = this.GetPage<Page2Export>();
            var page3 = this.GetPage<Page3Export>();
            var designerTexts = new List<Designer>();

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            sb.Append("PORTAL_TEXTGROUP.textgroupid,");
            sb.Append("PORTAL_TEXTGROUP.name,");
            sb.Append("PORTAL_TEXTGROUP_ENTRY.nr,");
            sb.Append("PORTAL_TEXT.textid,");
            // With truncation on, the default and language texts are cut with SUBSTRING to
            // TextMaxChar characters.
            if (page3.CheckTxtMaxChar)
            {
                sb.Append(string.Format("SUBSTRING(PORTAL_TEXT.default_text,1,{0}),", page3.TextMaxChar));
                sb.Append(string.Format("SUBSTRING(PORTAL_TEXT_LANG.text,1,{0}),", page3.TextMaxChar));
            }
            else
            {
                sb.Append("PORTAL_TEXT.default_text,");
                sb.Append("PORTAL_TEXT_LANG.text,");
            }
            sb.Append("PORTAL_TEXTGROUP.configid,");
            sb.Append("PORTAL_CONFIG.name,");
            // Two null columns stand in for the custom configuration id and name, so both halves
            // of the UNION have the same column count.
            sb.Append("null,");
            sb.Append("null,");
            sb.Append("PORTAL_TEXTGROUP.verticalid,");
            if (page3.CheckTxtMeaningMaxChar)
            {
                sb.Append(string.Format("SUBSTRING(PORTAL_TEXT.meaning,1,{0}),", page3.TextMeaningMaxChar));
            } 
            else
            {
                sb.Append("PORTAL_TEXT.meaning,");
            }
            sb.Append("PORTAL_TEXTUSAGE_EX.src,");
            sb.Append("PORTAL_TEXTUSAGE_EX.name,");
            sb.Append("PORTAL_TEXTUSAGE_EX.addinfo");

            // Each additional language id becomes its own joined alias, such as l3 for id 3. Their
            // text columns follow the fixed ones in list order. Without additional languages, one
            // column for languageId is added instead.
            if (addLangNrs.Count != 0)
            {
                foreach (var addLangNr in addLangNrs)
                {
                    if (page3.CheckTxtMaxChar)
                    {
                        sb.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", addLangNr, page3.TextMaxChar));
                    }
                    else
                    {
                        sb.Append(",l" + addLangNr + ".text");
                    }
                }
            }
            else
            {
                if (page3.CheckTxtMaxChar)
                {
                    sb.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", languageId, page3.TextMaxChar));
                }
                else
                {
                    sb.Append(",l" + languageId + ".text");
                }
            }

            sb.Append(" FROM PORTAL_TEXTGROUP ");
            sb.Append("INNER JOIN PORTAL_TEXTGROUP_ENTRY ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid ");
            sb.Append("INNER JOIN PORTAL_TEXT ON PORTAL_TEXTGROUP_ENTRY.textid = PORTAL_TEXT.textid AND (PORTAL_TEXT.is_sealed is null or PORTAL_TEXT.is_sealed = 0) ");
            sb.Append("INNER JOIN PORTAL_CONFIG ON PORTAL_TEXTGROUP.configid = PORTAL_CONFIG.configid ");
            sb.Append("LEFT OUTER JOIN PORTAL_TEXT_LANG ON PORTAL_TEXT.textid = PORTAL_TEXT_LANG.textid AND PORTAL_TEXT_LANG.langid = " + languageId);
            sb.Append("LEFT OUTER JOIN PORTAL_TEXTUSAGE_EX ON PORTAL_TEXTUSAGE_EX.textgroupid = PORTAL_TEXTGROUP.textgroupid AND PORTAL_TEXTUSAGE_EX.textid = PORTAL_TEXTGROUP_ENTRY.nr ");
            if (addLangNrs.Count != 0)
            {
                foreach (var addLangNr in addLangNrs)
                {
                    sb.Append(" LEFT OUTER JOIN PORTAL_TEXT_LANG l" + addLangNr + " ON PORTAL_TEXT.textid = l" + addLangNr + ".textid AND l" + addLangNr + ".langid = " + addLangNr);
                }
            }
            else
            {
                sb.Append(" LEFT OUTER JOIN PORTAL_TEXT_LANG l" + languageId + " ON PORTAL_TEXT.textid = l" + languageId + ".textid AND l" + languageId + ".langid = " + languageId);
            }


            // One configuration gives "= id". Several give an IN list. For example, keys 3, 7 and
            // 12 become "IN (3,7,12)".
            List<int> allConfigIds = configurations.Keys.ToList();
            if (configurations.Count == 1)
            {
                sb.Append(" WHERE portal_textgroup.configid = " + allConfigIds[0]);
            }
            else
            {
                string configIds = string.Empty;
                // j counts the position, so a comma follows every id except the last.
                int j = 1;
                foreach (var config in allConfigIds)
                {
                    if (allConfigIds.Count == j)
                    {
                        configIds += config;
                    }
                    else
                    {
                        configIds = configIds + config + ",";
                    }
                    j++;
                }
                sb.Append(" WHERE portal_textgroup.configid IN (" + configIds + ")");
            }

            var verticals = page3.DesignerVerticals;
            // A vertical filter is added only for exactly two or three selected verticals. Any
            // other count adds no vertical condition.
            if (verticals.Count != 4)
            {
                if (verticals.Count == 2)
                {
                    sb.Append(" AND (portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + ")");
                }
                if (verticals.Count == 3)
                {
                    sb.Append(" AND (portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + " OR portal_textgroup.verticalid = " + verticals[2] + ")");
                }
            }

            // UNION removes rows that are identical in both parts. Rows that differ only in usage
            // columns remain, and are merged in the loop below.
            sb.Append(" UNION ");
            sb.Append("SELECT ");
            sb.Append("PORTAL_TEXTGROUP.textgroupid,");
            sb.Append("PORTAL_TEXTGROUP.name,");
            sb.Append("PORTAL_TEXTGROUP_ENTRY.nr,");
            sb.Append("PORTAL_TEXT.textid,");
            if (page3.CheckTxtMaxChar)
            {
                sb.Append(string.Format("SUBSTRING(ct.text,1,{0}),", page3.TextMaxChar));
                sb.Append(string.Format("SUBSTRING(PORTAL_TEXT_CUSTOM.text,1,{0}),", page3.TextMaxChar));
            }
            else
            {
                sb.Append("ct.text,");
                sb.Append("PORTAL_TEXT_CUSTOM.text,");
            }
            sb.Append("PORTAL_TEXTGROUP.configid,");
            sb.Append("PORTAL_CONFIG.name,");
            sb.Append("CUSTOMCONFIG.configid,");
            sb.Append("CUSTOMCONFIG.name, ");
            sb.Append("PORTAL_TEXTGROUP.verticalid, ");
            if (page3.CheckTxtMeaningMaxChar)
            {
                sb.Append(string.Format("SUBSTRING(PORTAL_TEXT.meaning,1,{0}),", page3.TextMeaningMaxChar));
            }
            else
            {
                sb.Append("PORTAL_TEXT.meaning,");
            }
            sb.Append("PORTAL_TEXTUSAGE_EX.src,");
            sb.Append("PORTAL_TEXTUSAGE_EX.name,");
            sb.Append("PORTAL_TEXTUSAGE_EX.addinfo ");

            if (addLangNrs.Count != 0)
            {
                foreach (var addLangNr in addLangNrs)
                {
                    if (page3.CheckTxtMaxChar)
                    {
                        sb.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", addLangNr, page3.TextMaxChar));
                    }
                    else
                    {
                        sb.Append(",l" + addLangNr + ".text");
                    }
                }
            }
            else
            {
                if (page3.CheckTxtMaxChar)
                {
                    sb.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", languageId, page3.TextMaxChar));
                }
                else
                {
                    sb.Append(",l" + languageId + ".text");
                }
            }

            sb.Append(" FROM PORTAL_TEXTGROUP ");
            sb.Append("INNER JOIN PORTAL_TEXTGROUP_ENTRY ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid ");
            sb.Append("INNER JOIN PORTAL_TEXT ON PORTAL_TEXTGROUP_ENTRY.textid = PORTAL_TEXT.textid AND (PORTAL_TEXT.is_sealed is null or PORTAL_TEXT.is_sealed = 0) ");
            sb.Append("INNER JOIN PORTAL_CONFIG ON PORTAL_TEXTGROUP.configid = PORTAL_CONFIG.configid ");
            if (configurations.Count == 1)
            {
                // ct is the custom default text for the configuration, with langid -1 and not
                // sealed. The inner join keeps only texts that have such a custom entry.
                sb.Append("INNER JOIN PORTAL_TEXT_CUSTOM ct ON PORTAL_TEXT.textid = ct.textid AND ct.langid = -1 AND (ct.is_sealed is null or ct.is_sealed = 0) AND ct.configid = " + allConfigIds[0]);
            }
            else
            {
                string configIds = string.Empty;
                int j = 1;
                foreach (var config in allConfigIds)
                {
                    if (allConfigIds.Count == j)
                    {
                        configIds += config;
                    }
                    else
                    {
                        configIds = configIds + config + ",";
                    }
                    j++;
                }
                sb.Append("INNER JOIN PORTAL_TEXT_CUSTOM ct ON PORTAL_TEXT.textid = ct.textid AND ct.langid = -1 AND (ct.is_sealed is null or ct.is_sealed = 0) AND ct.configid IN (" + configIds + ")");
            }
            sb.Append(" LEFT OUTER JOIN PORTAL_TEXTUSAGE_EX ON PORTAL_TEXTUSAGE_EX.textgroupid = PORTAL_TEXTGROUP.textgroupid AND PORTAL_TEXTUSAGE_EX.textid = PORTAL_TEXTGROUP_ENTRY.nr ");
            // The translated custom text is joined on the same configuration as ct, so a
            // translation from another configuration does not match.
            sb.Append("LEFT OUTER JOIN PORTAL_TEXT_CUSTOM ON PORTAL_TEXT.textid = PORTAL_TEXT_CUSTOM.textid AND PORTAL_TEXT_CUSTOM.langid = " + languageId + " AND PORTAL_TEXT_CUSTOM.configid = ct.configid ");
            sb.Append("LEFT OUTER JOIN PORTAL_CONFIG CUSTOMCONFIG ON ct.configid = CUSTOMCONFIG.configid ");
            if (addLangNrs.Count != 0)
            {
                foreach (var addLangNr in addLangNrs)
                {
                    sb.Append(" LEFT OUTER JOIN PORTAL_TEXT_CUSTOM l" + addLangNr + " ON PORTAL_TEXT.textid = l" + addLangNr + ".textid AND l" + addLangNr + ".langid = " + addLangNr + "AND l" + addLangNr + ".configid = ct.configid");
                }
            }
            else
            {
                sb.Append(" LEFT OUTER JOIN PORTAL_TEXT_CUSTOM l" + languageId + " ON PORTAL_TEXT.textid = l" + languageId + ".textid AND l" + languageId + ".langid = " + languageId + "AND l" + languageId + ".configid = ct.configid");
            }
            if (verticals.Count != 4)
            {
                if (verticals.Count == 2)
                {
                    sb.Append(" WHERE portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1]);
                }
                if (verticals.Count == 3)
                {
                    sb.Append(" WHERE portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + " OR portal_textgroup.verticalid = " + verticals[2]);
                }
            }
            // The designer database is always SQL Server, whatever StartPage.Mss says.
            using (var conn = new SqlConnection(_stringConnectionToDesigner))
            {
                var command = conn.CreateCommand();
                command.Connection.Open();
                command.CommandText = sb.ToString();

                SqlDataReader reader = command.ExecuteReader(); //execute sql query
                while (reader.Read())
                {
                    // The reader is read by position: 0 group id, 1 group name, 2 Nr, 3 TextId, 4
                    // default text, 5 language text, 6 and 7 configuration, 8 and 9 custom
                    // configuration, 10 vertical, 11 meaning, 12 to 14 usage source, name and
                    // extra info, then additional languages from 15. ToString turns nulls into "".
                    var design = new Designer
                    {
                        TextGroupId = (int)reader[0],
                        LangText = reader[5].ToString(),
                        TextId = (int)reader[3],
                        TextGroupName = reader[1].ToString(),
                        Nr = (int)reader[2],
                        ConfigName = reader[7].ToString(),
                        ConfigId = (int)reader[6],
                        CustomConfigName = reader[9].ToString(),
                        CustomConfigId = reader[8].ToString(),
                        VerticalId = (int)reader[10],
                        Meaning = reader[11].ToString(),
                        UsageSrc = reader[12].ToString(),
                        UsageName = reader[13].ToString(),
                        UsageAddInfo = reader[14].ToString(),
                        DefaultText = reader[4].ToString(),
                        Count = 0
                    };

                    // A group-level usage entry (empty Nr) sets Count first. An entry for this
                    // exact Nr then overrides it. When no usage data was passed, Count is -1.
                    if (textsUsedInWeb.Count > 0)
                    {
                        foreach (var textUsageWeb in textsUsedInWeb)
                        {
                            if (textUsageWeb.TextGroupId == design.TextGroupId && textUsageWeb.Nr == string.Empty)
                            {
                                design.Count = textUsageWeb.Count;
                                break;
                            }
                        }
                        foreach (var textUsageWeb in textsUsedInWeb)
                        {
                            if (textUsageWeb.TextGroupId == design.TextGroupId && textUsageWeb.Nr == design.Nr.ToString())
                            {
                                design.Count = textUsageWeb.Count;
                                break;
                            }
                        }
                    }
                    else
                    {
                        design.Count = -1;
                    }

                    // In the designer-update case, the language is kept as a name, and
                    // WriteDataToXmlFile then writes LangNo -1.
                    if (page2.ImportDesignerUpdate && page1.Format == "XML (Passolo)" && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
                    {
                        design.LanguageName = _languageNr;
                    }
                    else
                    {
                        design.LanguageNr = Convert.ToInt32(_languageNr);
                    }
                    // Additional-language texts are keyed by language id and read from column 15
                    // on, in the same order as the SELECT added them.
                    if (addLangNrs.Count != 0)
                    {
                        var column = 15;
                        design.TextInAddLang = new Dictionary<int, string>();
                        foreach (var addLangNr in addLangNrs)
                        {
                            design.TextInAddLang.Add(Convert.ToInt32(addLangNr), reader[column].ToString());
                            column++;
                        }
                    }
                    {
                        // A row whose Nr and TextId are already listed only adds its usage text to
                        // the listed object. The last matching index is used.
                        var isIn = false;
                        var indexOfDesignerText = 0;
                        for (var j = 0; j < designerTexts.Count; j++)
                        {
                            if (designerTexts[j].Nr == design.Nr & designerTexts[j].TextId == design.TextId)
                            {
                                isIn = true;
                                indexOfDesignerText = j;
                            }
                        }
                        if (isIn)
                        {
                            // Example: existing Usage "Form A (web)" plus a row with name "List
                            // B", source "web" and no extra info gives "Form A (web); List B
                            // (web)".
                            if (design.UsageAddInfo != string.Empty)
                            {
                                designerTexts[indexOfDesignerText].Usage = designerTexts[indexOfDesignerText].Usage + "; " + design.UsageName + " (" + design.UsageSrc + ", " + design.UsageAddInfo + ")";
                            }
                            else
                            {
                                designerTexts[indexOfDesignerText].Usage = designerTexts[indexOfDesignerText].Usage + "; " + design.UsageName + " (" + design.UsageSrc + ")";
                            }
                        }
                        else
                        {
                            // The first row of a text builds Usage as "name (source)" or "name
                            // (source, extra info)", or "" when it has no usage name.
                            if (design.UsageName != string.Empty)
                            {
                                if (design.UsageAddInfo != string.Empty)
                                {
                                    design.Usage = design.UsageName + " (" + design.UsageSrc + ", " + design.UsageAddInfo + ")";
                                }
                                else
                                {
                                    design.Usage = design.UsageName + " (" + design.UsageSrc + ")";
                                }
                            }
                            else
                            {
                                design.Usage = string.Empty;
                            }
                            designerTexts.Add(design);
                        }
                    }
                }
                reader.Close();
                conn.Close();
            }
            return designerTexts;
        }
        //get all designer texts for the selected language, all texts which are not translated (text = default text; text has no translation)
        public List<Designer> GetDesignerTextsForLang(List<Designer> designerTexts)
        {
            // Keeps the entries whose LangText is not "", that is, those translated in the queried
            // language. GetDesignerForXml uses this for the selected-language side of the
            // glossary.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText != string.Empty)
                {
                    designerTextsToTransfer.Add(designText);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //get all designer texts for the default language, all texts which are not translated AND default texts
        public List<Designer> GetDesignerTextsForSourceLang(List<Designer> designerTexts)
        {
            // Keeps the entries that have a language text or, failing that, a default text. This
            // list is the source side of the glossary, where CreateGlossaryFile falls back to the
            // default text.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText != string.Empty)
                {
                    designerTextsToTransfer.Add(designText);
                }
                else if (designText.DefaultText != string.Empty)
                {
                    designerTextsToTransfer.Add(designText);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //get all designer texts for the selected language, all texts which are not translated
        public List<Designer> GetDesignerTextsForLangWithoutTranslations(List<Designer> designerTexts)
        {
            // Keeps the entries whose LangText is exactly "". A text made only of spaces counts as
            // translated here.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText == string.Empty)
                {
                    designerTextsToTransfer.Add(designText);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //get all designer texts for the selected language, all texts which are translated
        public List<Designer> GetDesignerTextsForLangWithTranslations(List<Designer> designerTexts)
        {
            // Keeps the entries whose trimmed LangText is not empty. A text made only of spaces
            // passes neither this filter nor the one in
            // GetDesignerTextsForLangWithoutTranslations.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText.Trim() != string.Empty)
                {
                    designerTextsToTransfer.Add(designText);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //get all designer texts for the selected language, all texts which are not translated for the Xml file
        public List<Designer> GetDesignerTextsForLangWithoutTranslationsXml(List<Designer> designerTexts, List<Designer> designerSourceTexts)
        {
            // For every selected-language entry without translation, adds every source-language
            // entry with the same TextId. The XML file therefore carries source texts. A TextId
            // found in n selected entries and m source entries yields n times m results.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText == string.Empty)
                {
                    for (int i = 0; i < designerSourceTexts.Count(); i++)
                    {
                        if (designerSourceTexts[i].TextId == designText.TextId) //get the texts in the source language
                        {
                            designerTextsToTransfer.Add(designerSourceTexts[i]);
                        }
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //get all designer texts for the selected language, all texts which are translated for the Xml file
        public List<Designer> GetDesignerTextsForLangWithTranslationsXml(List<Designer> designerTexts, List<Designer> designerSourceTexts)
        {
            // Same pairing as the variant above, but for selected-language entries whose trimmed
            // LangText is not empty.
            var designerTextsToTransfer = new List<Designer>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = designerTexts.Count;
            foreach (var designText in designerTexts)
            {
                if (designText.LangText.Trim() != string.Empty)
                {
                    for (int i = 0; i < designerSourceTexts.Count(); i++)
                    {
                        if (designerSourceTexts[i].TextId == designText.TextId) //get the texts in the source language
                        {
                            designerTextsToTransfer.Add(designerSourceTexts[i]);
                        }
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
            }
            return designerTextsToTransfer;
        }
        //generate the Csv texts and the Summary for Designer
        public List<Designer> GetDesignerForCsv(string langId, StringBuilder logInfo)
        {
            // Builds the designer rows for CSV. Usage counts are loaded only when
            // Designer.PortalApplicationTextUsageExists reports the usage table. Then one query
            // for the selected language is run and filtered: "without translations" wins over
            // "with translations", and with neither set all texts are returned.
            var page3 = this.GetPage<Page3Export>();

            //generate the designer texts
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Designer' database for the selected language(s)";
            logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr);
            var textsUsedInWeb = new List<Designer.UsageWeb>();
            if (Designer.PortalApplicationTextUsageExists(_stringConnectionToDesigner))
            {
                textsUsedInWeb = Designer.GetTextGroupIds(_stringConnectionToDesigner);
            }
            // _addLangIds is passed, so the additional-language columns are keyed by designer
            // language id.
            var designTextLangTransfered = GetDesignerTexts(langId, _languageNr, _addLangIds, page3.Configurations, textsUsedInWeb);

            List<Designer> designExportData;
            if (page3.TextsWithoutTranslations)
            {
                logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr + " without translations");
                designExportData = GetDesignerTextsForLangWithoutTranslations(designerTexts: designTextLangTransfered); //only texts without translation...
            }
            else if (page3.TextsWithTranslations)
            {
                logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr + " with translations");
                designExportData = GetDesignerTextsForLangWithTranslations(designerTexts: designTextLangTransfered);
            }
            else
            {
                designExportData = designTextLangTransfered; //or all texts
            }
            return designExportData;
        }
        //generate the Xml texts for Designer
        public List<Designer> GetDesignerForXml(string langId, string sourceLangId, Page3Import.Texts allTransForLang, Page3Import.Texts allTransForSourceLang, StringBuilder logInfo)
        {
            //generate the designer texts
            _textBlock.Text = "Please wait... \nPreparing texts from the 'Designer' database for the selected language(s)";
            // Runs the designer query twice, once for the selected language and once for the
            // source language, both without usage counts, so Count is -1. The source-language
            // entries are what gets exported. The selected-language entries only decide which
            // source entries count as translated or untranslated.
            logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr);
            var page3 = this.GetPage<Page3Export>();
            var designTextLangTransfered = GetDesignerTexts(langId, _languageNr, _addLangIds, page3.Configurations, new List<Designer.UsageWeb>());
            var designSourceTextLangTransfered = GetDesignerTexts(sourceLangId, _sourceLanguageNr, _addLangIds, page3.Configurations, new List<Designer.UsageWeb>()); //get the source language
           
            List<Designer> designExportData;
            if (page3.TextsWithoutTranslations)
            {
                logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr + " without translations");
                designExportData = GetDesignerTextsForLangWithoutTranslationsXml(designerTexts: designTextLangTransfered, designerSourceTexts: designSourceTextLangTransfered); //only texts without translation...
            }
            else if (page3.TextsWithTranslations)
            {
                logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr + " with translations");
                designExportData = GetDesignerTextsForLangWithTranslationsXml(designerTexts: designTextLangTransfered, designerSourceTexts: designSourceTextLangTransfered);
            }
            else
            {
                // With no translation filter, every source-language entry is exported.
                designExportData = designSourceTextLangTransfered; //or all texts of the source language
            }
            if (page3.GenerateGlossaryFile)
            {
                logInfo.AppendLine("Exporting texts from designer for glossary (language: " + _languageNr + " source language: " + _sourceLanguageNr);
                // The glossary pairs translated selected-language entries with source entries that
                // have a language or default text. CreateGlossaryFile matches them by TextId.
                allTransForLang.AllDesignerTexts = GetDesignerTextsForLang(designerTexts: designTextLangTransfered); //get the selected language // A
                allTransForSourceLang.AllDesignerTexts = GetDesignerTextsForSourceLang(designerTexts: designSourceTextLangTransfered); //get the source language // B
            }
            return designExportData;
        }
        private bool WriteDataToXmlFile(IEnumerable<TextTable> texts, IEnumerable<CatalogTable> catalogs, IEnumerable<Designer> designer)
        {
            // Builds the XML document in memory and saves it to _pathToFile. Text table, catalog
            // and designer entries become Entry elements under a single pslTransList, in that
            // order. It returns false only when saving raises a CancelException or XmlException.
            // Other exceptions propagate to Export.
            var success = true; //until there is no error while exporting texts
            var page3 = this.GetPage<Page3Export>();

            var xmlDocument = new XmlDocument(); //an Xml document
            var xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null); //declaration of the Xml document
            xmlDocument.XmlResolver = null; //http://connect.microsoft.com/VisualStudio/feedback/details/97457/xmldocument-allows-external-access-in-net-4-0
            var docType = xmlDocument.CreateDocumentType("pslXMLExportImport", null, @"pslXMLExportImport.dtd", null); //attach the dtd file
            var pslXMLExportImport = xmlDocument.CreateElement("pslXMLExportImport"); //each Xml file begins and ends with this root-node
            var pslTransList = xmlDocument.CreateElement("pslTransList");
            pslTransList.SetAttribute("Id", string.Empty);
            // The source and target values come from the two Page3Export options and are written
            // as attributes of the list element.
            pslTransList.SetAttribute("Source-Language", page3.SourceLangPassolo);//here we can read in the source language
            pslTransList.SetAttribute("Target-Language", page3.DestinationLangPassolo);//here we can read in the destination language

            if (texts != null)
            {
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = texts.Count();
                //generate a child for each text 
                foreach (var text in texts)
                {
                    // Tabs and line breaks are replaced by marker text. For example, "A\tB"
                    // becomes A<PL DATA="\t">B. XmlDocument escapes the angle brackets when the
                    // text is saved.
                    var textInDb = text.Text.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    var textOfPredecessor = string.Empty;
                    if (!string.IsNullOrEmpty(text.TextOfPredecessor))
                    {
                        textOfPredecessor = text.TextOfPredecessor.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    }
                    if (!string.IsNullOrEmpty(text.DataModelInfo))
                    {
                        // Changes DataModelInfo on the text object itself: tabs become markers and
                        // line breaks are removed.
                        text.DataModelInfo = text.DataModelInfo.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "").Replace("\n", "");
                    }
                    // The Comment is built as predecessor text, then "; " and usage info. Field
                    // help is appended with no separator. For example, predecessor "Old", usage
                    // "DM: X" and help "FH: Y" give "Old; DM: XFH: Y".
                    var comment = string.Empty;
                    if (!string.IsNullOrEmpty(textOfPredecessor))
                    {
                        comment = textOfPredecessor;
                        if (!string.IsNullOrEmpty(text.DataModelInfo))
                        {
                            comment = comment + "; " + text.DataModelInfo;
                        }
                    }
                    else if (!string.IsNullOrEmpty(text.DataModelInfo))
                    {
                        comment += text.DataModelInfo;
                    }
                    if (!string.IsNullOrEmpty(text.FieldHelpInfo))
                    {
                        comment += text.FieldHelpInfo;
                    }
                    var textForAdditionalLang = string.Empty;
                    if (text.TextInAddLang.Count > 0)
                    {
                        // Only one additional-language text fits the AdditionalInfo attribute,
                        // namely the first value the dictionary enumerates.
                        textForAdditionalLang = text.TextInAddLang.Values.First();
                    }
                    var childNode = xmlDocument.CreateElement("Entry");
                    // The id joins the two split numbers. Id04 = 4294967301 gives "T_1_5".
                    childNode.SetAttribute("Id", string.Format("T_{0}_{1}", text.TextStNo, text.TextINo));
                    childNode.SetAttribute("Origin", @"text table");
                    childNode.SetAttribute("Comment", comment);
                    childNode.SetAttribute("AdditionalInfo", textForAdditionalLang);
                    childNode.SetAttribute("LangNo", text.LanguageNr.ToString());
                    childNode.InnerText = textInDb;

                    pslTransList.AppendChild(childNode);
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value });
                }
            }

            if (catalogs != null)
            {
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = catalogs.Count();
                //generate a child for each catalog
                foreach (var catalog in catalogs)
                {
                    var textInDb = catalog.Text.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    var page2 = this.GetPage<Page2Export>();
                    var childNode = xmlDocument.CreateElement("Entry");
                    // Database-independent ids use the catalog number and the base external key.
                    // Otherwise they use number, code and parent code, for example CatNo 12, Code
                    // 3 and ParentCode 0 give "C_12_3_0".
                    if (page3.DatabaseIndependent)
                    {
                        childNode.SetAttribute("Id", string.Format("C_{0}_{1}", catalog.CatNo, catalog.ExtKeyBaseLang));
                    }
                    else
                    {
                        childNode.SetAttribute("Id", string.Format("C_{0}_{1}_{2}", catalog.CatNo, catalog.Code, catalog.ParentCode));
                    }
                    // Runs after the id is built, because it changes the catalog object: the code
                    // is zeroed for database-independent output, otherwise ExtKey is cleared.
                    if (page3.DatabaseIndependent)
                    {
                        catalog.Code = 0;
                    }
                    else
                    {
                        catalog.ExtKey = string.Empty;
                    }
                    childNode.SetAttribute("Origin", @"catalog");
                    // The Comment is the catalog number, followed by ": " and the description when
                    // there is one.
                    var comment = catalog.CatNo.ToString();
                    if (catalog.Description != string.Empty)
                    {
                        comment = comment + ": " + catalog.Description;
                    }
                    childNode.SetAttribute("Comment", comment);
                    childNode.SetAttribute("LangNo", catalog.LanguageNr.ToString());
                    childNode.SetAttribute("TenantNo", catalog.TenantNr.ToString());
                    childNode.SetAttribute("BaseLang", catalog.TextInBaseLanguage); // base lang text
                    childNode.SetAttribute("CatBaseLangNo", page2.BaseLang.ToString());
                    childNode.SetAttribute("Code", catalog.Code.ToString());
                    childNode.SetAttribute("ParentCode", catalog.ParentCode.ToString());
                    childNode.SetAttribute("ExtKeyBaseLang", catalog.ExtKeyBaseLang);
                    childNode.SetAttribute("ExtKey", catalog.ExtKey);
                    childNode.InnerText = textInDb;

                    pslTransList.AppendChild(childNode);
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value });
                }
            }

            if (designer != null)
            {
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = designer.Count();
                //generate a child for each designer text
                foreach (var design in designer)
                {
                    var langText = design.LangText;
                    var usage = design.Usage;
                    var meaning = design.Meaning;
                    var defaultTextInDb = design.DefaultText;
                    langText = langText.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    usage = usage.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    meaning = meaning.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
                    defaultTextInDb = defaultTextInDb.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");

                    // An empty translation falls back to the default text, after both have been
                    // escaped.
                    if (langText == string.Empty)
                    {
                        langText = defaultTextInDb;
                    }
                    var childNode = xmlDocument.CreateElement("Entry");
                    if (page3.DatabaseIndependent)
                    {
                        // Database-independent ids use the group name and Nr. Otherwise the
                        // designer TextId is used, for example "D_42".
                        childNode.SetAttribute("Id", string.Format("D_{0}_{1}", design.TextGroupName, design.Nr));
                    }
                    else
                    {
                        childNode.SetAttribute("Id", string.Format("D_{0}", design.TextId));
                    }
                    // Clears the group name on the object after the id is built, so TextGrpName is
                    // written empty unless the output is database independent.
                    if (!page3.DatabaseIndependent)
                    {
                        design.TextGroupName = string.Empty;
                    }
                    childNode.SetAttribute("Origin", usage);
                    childNode.SetAttribute("Comment", meaning);
                    childNode.SetAttribute("Language", design.LanguageName);
                    // A number is written when no language name is set. Entries from the
                    // designer-update case carry a name and get LangNo -1.
                    if (string.IsNullOrEmpty(design.LanguageName))
                    {
                        childNode.SetAttribute("LangNo", design.LanguageNr.ToString());
                    }
                    else
                    {
                        childNode.SetAttribute("LangNo", "-1");
                    }
                    childNode.SetAttribute("ConfigId", design.ConfigId.ToString());
                    childNode.SetAttribute("ConfigName", design.ConfigName);
                    childNode.SetAttribute("CustomConfigId", design.CustomConfigId);
                    childNode.SetAttribute("CustomConfigName", design.CustomConfigName);
                    childNode.SetAttribute("TextId", design.TextId.ToString());
                    childNode.SetAttribute("TextGrpName", design.TextGroupName);
                    childNode.SetAttribute("No", design.Nr.ToString());
                    childNode.SetAttribute("VerticalId", design.VerticalId.ToString());
                    childNode.InnerText = langText;

                    pslTransList.AppendChild(childNode);
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                new object[] { RangeBase.ValueProperty, _progressBar.Value });
                }
            }

            // XmlDocument accepts the declaration only as the first node and the document type
            // only before the root element, hence this order of AppendChild calls.
            pslXMLExportImport.AppendChild(pslTransList);
            xmlDocument.AppendChild(xmlDeclaration);
            xmlDocument.AppendChild(docType);
            xmlDocument.AppendChild(pslXMLExportImport);
            
            try
            {
                xmlDocument.Save(_pathToFile);
            }
            catch (CancelException ex)
            {
                success = false;
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                _progressBar.Value = 0;//the user may click on Export again
                _cancelExport.IsEnabled = false;
                _buttonExport.IsEnabled = false;
            }
            catch (XmlException ex)
            {
                _progressBar.Value = 0;//the user may click on Export again
                success = false;
                MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                _cancelExport.IsEnabled = false;
                _textBlock.Text = string.Empty;
                if (_grayButtonDeleg != null) { _grayButtonDeleg(true); }
            }
            return success;
        }
        private bool WriteDataToCsvFile(IEnumerable<TextTable> texts, IEnumerable<CatalogTable> catalogs, IEnumerable<Designer> designer)
        {
            // Builds every line in memory, then writes them as UTF-16 text to _pathToFile,
            // replacing any existing file. All rows share 22 fixed tab-separated columns, followed
            // by one column per additional language. Only designer rows append the three usage,
            // group and vertical columns at the end. It returns false when the write fails or is
            // canceled.
            var success = true; //until there is no error while exporting texts
            var allLines = new List<string>();
            var page3 = this.GetPage<Page3Export>();
            var addLang = new Dictionary<int, string>(); //get the name and the language id of the additional languages
            string[] split = { "(", ")" };
            if (page3.AddLanguages != null)
            {
                foreach (var addLanguage in page3.AddLanguages)
                {
                    var nameOfLanguage = addLanguage.Split(new[] { " " }, StringSplitOptions.None);
                    // Example: "Swiss German (12)" splits into "Swiss", "German" and "(12)". The
                    // last word without parentheses gives 12, and the other words rejoined with
                    // spaces give "Swiss German".
                    var langNr = Convert.ToInt32(nameOfLanguage[nameOfLanguage.Length - 1].Split(split, StringSplitOptions.RemoveEmptyEntries)[0]);
                    var languageName = string.Empty;
                    for (int i = 0; i < nameOfLanguage.Length - 1; i++)
                    {
                        if (i < nameOfLanguage.Length - 2)
                        {
                            languageName = languageName + nameOfLanguage[i] + " ";
                        }
                        else
                        {
                            languageName += nameOfLanguage[i];
                        }
                    }
                    // The numbers must be distinct, because Dictionary.Add rejects a repeated key.
                    // They also have to match the TextInAddLang keys the loaders built from
                    // _addLangNrs.
                    addLang.Add(langNr, languageName);
                }
            }

            // The 22 fixed header columns, in the order the three row builders below fill them.
            var title = "Type\tDefaultText\tLanguageNo\tText\tContext\tUsage\tTextId\tTextgroupname\tNo\tCustomconfigname\tCustomconfigId\tConfigname\tConfigId\tCatBaseLangNo\tCatNo\tCode\tUcode\tExtKeyBaseLang\tExtKey\tTenantNo\tTextStNo\tTextINo";
            if (addLang.Count > 0)
            {
                foreach (var language in addLang)
                {
                    title = title + "\t" + language.Value + " (" + language.Key + ")";
                }
            }
            title = title + "\tUsageWebInstallation\tTextgroupid\tVerticalId";
            allLines.Add(title);
            if (texts != null)
            {
                //generate a child for each text 
                foreach (var text in texts)
                {
                    // Tabs, carriage returns and line feeds become #tab#, #cr# and #ln#, so each
                    // text stays inside one tab-separated cell on one line.
                    var textInBaseLanguage = text.TextInBaseLang.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    var textInDb = text.Text.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    // Only a value that is exactly one double quote is rewritten, to #".
                    if (textInBaseLanguage == "\"")
                    {
                        textInBaseLanguage = textInBaseLanguage.Replace("\"", "#\"");
                    }
                    if (textInDb == "\"")
                    {
                        textInDb = textInDb.Replace("\"", "#\"");
                    }
                    // A value starting with -, + or = gets a leading #, because a spreadsheet
                    // would read such a cell as a formula. Replacing the whole string by itself
                    // with a prefix simply prepends the #. For example, "-5" becomes "#-5".
                    if (textInDb.StartsWith("-") | textInDb.StartsWith("+") | textInDb.StartsWith("="))
                    {
                        textInDb = textInDb.Replace(textInDb, "#" + textInDb);
                    }
                    if (textInBaseLanguage.StartsWith("-") | textInBaseLanguage.StartsWith("+") | textInBaseLanguage.StartsWith("="))
                    {
                        textInBaseLanguage = textInBaseLanguage.Replace(textInBaseLanguage, "#" + textInBaseLanguage);
                    }
                    var textOfPredecessor = string.Empty;
                    if (!string.IsNullOrEmpty(text.TextOfPredecessor))
                    {
                        textOfPredecessor = text.TextOfPredecessor.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                        if (textOfPredecessor == "\"")
                        {
                            textOfPredecessor = textOfPredecessor.Replace("\"", "#\"");
                        }
                        if (textOfPredecessor.StartsWith("-") | textOfPredecessor.StartsWith("+") | textOfPredecessor.StartsWith("="))
                        {
                            textOfPredecessor = textOfPredecessor.Replace(textOfPredecessor, "#" + textOfPredecessor);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(text.DataModelInfo))
                    {
                        // Usage info keeps tabs as #tab# but drops line breaks. It shares the
                        // Usage column with the field help text.
                        text.DataModelInfo = text.DataModelInfo.Replace("\t", "#tab#").Replace("\r", "").Replace("\n", "");
                    }
                    if (!string.IsNullOrWhiteSpace(text.FieldHelpInfo))
                    {
                        text.FieldHelpInfo = text.FieldHelpInfo.Replace("\t", "#tab#").Replace("\r", "").Replace("\n", "");
                    }

                    // Core rows fill columns 1 to 6 (type, base text, language, text, predecessor
                    // as context, usage) and 20 to 22 (tenant and the two split numbers). All
                    // other columns are empty.
                    var resultLine = "Core" + "\t" + textInBaseLanguage + "\t" + text.LanguageNr.ToString() + "\t" + textInDb +
                                     "\t" + textOfPredecessor + "\t" + text.DataModelInfo + text.FieldHelpInfo + "\t" + string.Empty + "\t" + string.Empty + "\t" +
                                     string.Empty + "\t" + string.Empty + "\t" +
                                     string.Empty + "\t" + string.Empty + "\t" +
                                     string.Empty + "\t" + string.Empty + "\t" + string.Empty +
                                     "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty +
                                     "\t" + text.TenantNr.ToString() + "\t" + text.TextStNo.ToString() +
                                     "\t" + text.TextINo.ToString();
                    if (addLang.Count > 0)
                    {
                        foreach (var language in addLang)
                        {
                            // Throws KeyNotFoundException if the text has no entry for this
                            // language number. The CSV loaders add one for every additional
                            // language.
                            var textAddLang =
                                text.TextInAddLang[language.Key].Replace("\t", "#tab#").Replace("\r", "#cr#")
                                    .Replace("\n", "#ln#");
                            if (textAddLang == "\"")
                            {
                                textAddLang = textAddLang.Replace("\"", "#\"");
                            }
                            if (textAddLang.StartsWith("-") | textAddLang.StartsWith("+") | textAddLang.StartsWith("="))
                            {
                                textAddLang = textAddLang.Replace(textAddLang, "#" + textAddLang);
                            }
                            resultLine = resultLine + "\t" + textAddLang;
                        }
                        allLines.Add(resultLine);
                    }
                    // Together with the block above, this adds each Core row exactly once, whether
                    // or not there are additional languages.
                    if (addLang.Count == 0 && resultLine != string.Empty)
                    {
                        allLines.Add(resultLine);
                    }
                }
            }
            if (catalogs != null)
            {
                foreach (var catalog in catalogs)
                {
                    var textInBaseLanguage = catalog.TextInBaseLanguage.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    var textInDb = catalog.Text.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    if (textInBaseLanguage == "\"")
                    {
                        textInBaseLanguage = textInBaseLanguage.Replace("\"", "#\"");
                    }
                    if (textInDb == "\"")
                    {
                        textInDb = textInDb.Replace("\"", "#\"");
                    }
                    if (textInDb.StartsWith("-") | textInDb.StartsWith("+") | textInDb.StartsWith("="))
                    {
                        textInDb = textInDb.Replace(textInDb, "#" + textInDb);
                    }
                    if (textInBaseLanguage.StartsWith("-") | textInBaseLanguage.StartsWith("+") | textInBaseLanguage.StartsWith("="))
                    {
                        textInBaseLanguage = textInBaseLanguage.Replace(textInBaseLanguage, "#" + textInBaseLanguage);
                    }
                    var page2 = this.GetPage<Page2Export>();
                    // Database-independent output writes code 0 and keeps ExtKey. Otherwise ExtKey
                    // is cleared and the real code is written.
                    if (page3.DatabaseIndependent)
                    {
                        catalog.Code = 0;
                    }
                    else
                    {
                        catalog.ExtKey = string.Empty;
                    }
                    // Catalog rows put the description in the context column, the catalog base
                    // language in column 14, then number, code, parent code (under Ucode), both
                    // external keys and the tenant. The split-number columns stay empty.
                    var resultLine = "Catalog" + "\t" + textInBaseLanguage + "\t" + catalog.LanguageNr + "\t" + textInDb + "\t" + catalog.Description.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#") +
                                     "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty +
                                     "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + page2.BaseLang.ToString() +
                                     "\t" + catalog.CatNo.ToString() + "\t" + catalog.Code.ToString() + "\t" + catalog.ParentCode.ToString() +
                                     "\t" + catalog.ExtKeyBaseLang + "\t" + catalog.ExtKey.Trim() + "\t" + catalog.TenantNr.ToString() +
                                     "\t" + string.Empty + "\t" + string.Empty;

                    if (addLang.Count > 0)
                    {
                        foreach (var language in addLang)
                        {
                            var textAddLang = catalog.TextInAddLang[language.Key].Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                            if (textAddLang == "\"") 
                            {
                                textAddLang = textAddLang.Replace("\"", "#\"");
                            }
                            if (textAddLang.StartsWith("-") | textAddLang.StartsWith("+") | textAddLang.StartsWith("="))
                            {
                                textAddLang = textAddLang.Replace(textAddLang, "#" + textAddLang);
                            }
                            resultLine = resultLine + "\t" + textAddLang;
                        }
                        allLines.Add(resultLine);
                    }
                    if (addLang.Count == 0)
                    {
                        allLines.Add(resultLine);
                    }
                }
            }
            if (designer != null)
            {
                foreach (var designerText in designer)
                {
                    var defaultText = designerText.DefaultText;
                    var langText = designerText.LangText;
                    var usage = designerText.Usage;
                    var meaning = designerText.Meaning;
                    // For designer rows, the lone-quote check runs before the tab and line break
                    // replacement. The formula guard follows, as for the other row types.
                    if (defaultText == "\"")
                    {
                        defaultText = defaultText.Replace("\"", "#\"");
                    }
                    if (langText == "\"")
                    {
                        langText = langText.Replace("\"", "#\"");
                    }
                    if (usage == "\"")
                    {
                        usage = usage.Replace("\"", "#\"");
                    }
                    if (meaning == "\"")
                    {
                        meaning = meaning.Replace("\"", "#\"");
                    }
                    defaultText = defaultText.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    langText = langText.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    meaning = meaning.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    usage = usage.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                    if (defaultText.StartsWith("-") | defaultText.StartsWith("+") | defaultText.StartsWith("="))
                    {
                        defaultText = defaultText.Replace(defaultText, "#" + defaultText);
                    }
                    if (langText.StartsWith("-") | langText.StartsWith("+") | langText.StartsWith("="))
                    {
                        langText = langText.Replace(langText, "#" + langText);
                    }
                    if (meaning.StartsWith("-") | meaning.StartsWith("+") | meaning.StartsWith("="))
                    {
                        meaning = meaning.Replace(meaning, "#" + meaning);
                    }
                    if (usage.StartsWith("-") | usage.StartsWith("+") | usage.StartsWith("="))
                    {
                        usage = usage.Replace(usage, "#" + usage);
                    }
                    // The group name is written only for database-independent output. The object
                    // itself is cleared.
                    if (page3.DatabaseIndependent == false)
                    {
                        designerText.TextGroupName = string.Empty;
                    }
                    // Designer rows fill context with the meaning, usage, ids, group name, Nr and
                    // both configurations. The catalog and split-number columns stay empty.
                    var resultLine = "Designer" + "\t" + defaultText + "\t" + designerText.LanguageNr.ToString() + "\t" + langText +
                                     "\t" + meaning + "\t" + usage + "\t" + designerText.TextId.ToString() + "\t" + designerText.TextGroupName +
                                     "\t" + designerText.Nr.ToString() + "\t" + designerText.CustomConfigName + "\t" + designerText.CustomConfigId +
                                     "\t" + designerText.ConfigName + "\t" + designerText.ConfigId.ToString() + "\t" + string.Empty + "\t" +
                                     string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty +
                                     "\t" + string.Empty + "\t" + string.Empty + "\t" + string.Empty;
                    // Iterates over _addLangIds, so each designer text must have an entry for
                    // every id that GetLangIdAndAddLangIds resolved.
                    if (_addLangIds.Count > 0)
                    {
                        foreach (var language in _addLangIds)
                        {
                            var textAddLang = designerText.TextInAddLang[Convert.ToInt32(language)].Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                            if (textAddLang == "\"")
                            {
                                textAddLang = textAddLang.Replace("\"", "#\"");
                            }
                            if (textAddLang.StartsWith("-") | textAddLang.StartsWith("+") | textAddLang.StartsWith("="))
                            {
                                textAddLang = textAddLang.Replace(textAddLang, "#" + textAddLang);
                            }
                            resultLine = resultLine + "\t" + textAddLang;
                        }
                    }
                    // Appends usage count, group id and vertical id, matching the last three
                    // header columns.
                    resultLine = resultLine + "\t" + designerText.Count.ToString() + "\t" + designerText.TextGroupId.ToString()
                        + "\t" + designerText.VerticalId.ToString();
                    allLines.Add(resultLine);
                }
            }
            try
            {
                // false overwrites an existing file. Encoding.Unicode writes UTF-16 with a byte
                // order mark.
                using (StreamWriter outfile = new StreamWriter(_pathToFile, false, System.Text.Encoding.Unicode))
                {
                    // A cancel during writing is caught here. The lines written so far are
                    // flushed, leaving a partial file, and success becomes false.
                    try
                    {
                        _progressBar.Minimum = 0;
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                        _progressBar.Maximum = allLines.Count();
                        foreach (var line in allLines)
                        {
                            outfile.WriteLine(line);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                            DispatcherPriority.Background,
                                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
                        }
                        outfile.Close();
                    }
                    catch (CancelException ex)
                    {
                        outfile.Flush();
                        outfile.Close();
                        success = false;
                        MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                        _progressBar.Value = 0;//the user may click on Export again
                        _buttonExport.IsEnabled = false;
                        _cancelExport.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _progressBar.Value = 0;//the user may click on Export again
                success = false;
                MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                _cancelExport.IsEnabled = false;
                _buttonExport.IsEnabled = true; 
                _textBlock.Text = string.Empty;
                if (_grayButtonDeleg != null) { _grayButtonDeleg(true); }
            }
            return success;
        }
        //dictionary with all supported languages for the passolo export file
        public static Dictionary<string, string> PassoloLanguageNrs()
        {
            // Builds a new map on each call from the code strings compared with
            // Page3Export.SourceLangPassolo and DestinationLangPassolo to the strings
            // CreateGlossaryFile writes in the glossary's first line. A code missing from the map
            // leaves its half of that line empty.
            return new Dictionary<string, string>
                    {
                        {"de", "7 0"},
                        {"en", "9 0"},
                        {"sv", "29 0"},
                        {"fi", "11 0"},
                        {"fr", "12 0"},
                        {"no", "20 0"},
                        {"es", "10 0"},
                        {"tr", "31 0"},
                        {"pt", "22 0"},
                        {"hr", "26 0"},
                        {"nl", "19 0"},
                        {"sr-Latn-CS", "26 2"},
                        {"da", "6 0"},
                        {"ro", "24 0"},
                        {"it", "16 0"},
                        {"ja", "17 0"},
                        {"cs", "5 0"},
                        {"zh-CN", "4 2"},
                        {"hu", "14 0"},
                        {"ko", "18 0"},
                        {"sk", "27 0"},
                        {"bg", "2 0"},
                        {"pl", "21 0"},
                        {"th", "30 0"},
                        {"el", "8 0"},
                        {"uk", "34 0"},
                        {"sl", "36 0"},
                        {"ru", "25 0"},
                        {"sq", "28 0"}
                    };
        }
        private bool CreateGlossaryFile(string pathToFile, Page3Import.Texts sourceLangTexts, Page3Import.Texts languageTexts)
        {
            // Writes a glossary with a header line of the two mapped language values, then one
            // "source<TAB>target" line per matching pair. Text table pairs are matched by Id04,
            // catalog pairs by number, code and parent code, and designer pairs by TextId, with
            // duplicate designer lines dropped. Every value is entity-escaped. The file is UTF-16
            // and replaces any existing one.
            var success = true; //until there is no error while exporting texts
            var page3 = this.GetPage<Page3Export>();

            var allLines = new List<string>(); //all lines of the glossary file
            var sourceLangPassolo = string.Empty;
            var langPassolo = string.Empty;
            //find the language passolo numbers
            foreach (var languageNr in PassoloLanguageNrs())
            {
                if (page3.SourceLangPassolo == languageNr.Key)
                {
                    sourceLangPassolo = languageNr.Value;
                }
                if (page3.DestinationLangPassolo == languageNr.Key)
                {
                    langPassolo = languageNr.Value;
                }
            }
            allLines.Add(sourceLangPassolo + "\t" + langPassolo);

            //and now the texts
            if (sourceLangTexts.AllTexts != null)
            {
                foreach (var itemSourceLangTexts in sourceLangTexts.AllTexts)
                {
                    // languageTexts.AllTexts must be set whenever the source list is, which
                    // GetTextsForXml ensures by filling both together.
                    foreach (var itemLanguageTexts in languageTexts.AllTexts)
                    {
                        if (itemSourceLangTexts.Id04 == itemLanguageTexts.Id04)
                        {

                            // & is escaped first, so the entities added afterwards are not escaped
                            // a second time. This changes the Text of the stored objects.
                            itemSourceLangTexts.Text = itemSourceLangTexts.Text.Replace("&", "&amp;");
                            itemLanguageTexts.Text = itemLanguageTexts.Text.Replace("&", "&amp;");
                            // Tabs and line breaks become already-escaped marker entities. Then
                            // quotes, apostrophes and angle brackets are escaped. Example: "A &
                            // B<" becomes "A &amp; B&lt;".
                            var itemSLTextTextInXml = itemSourceLangTexts.Text.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemSLTextTextInXml = itemSLTextTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            var itemLangTextInXml = itemLanguageTexts.Text.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemLangTextInXml = itemLangTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            allLines.Add(itemSLTextTextInXml + "\t" + itemLangTextInXml);
                        }
                    }
                }
            }

            //and now the catalogs
            if (sourceLangTexts.AllCatalogs != null)
            {
                foreach (var itemSourceLangTexts in sourceLangTexts.AllCatalogs)
                {
                    foreach (var itemLanguageTexts in languageTexts.AllCatalogs)
                    {
                        // A catalog pair needs the same number, code and parent code. Tenant and
                        // language are not compared.
                        if (itemSourceLangTexts.CatNo == itemLanguageTexts.CatNo && itemSourceLangTexts.Code == itemLanguageTexts.Code && itemSourceLangTexts.ParentCode == itemLanguageTexts.ParentCode)
                        {

                            itemSourceLangTexts.Text = itemSourceLangTexts.Text.Replace("&", "&amp;");
                            itemLanguageTexts.Text = itemLanguageTexts.Text.Replace("&", "&amp;");
                            var itemSLTextTextInXml = itemSourceLangTexts.Text.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemSLTextTextInXml = itemSLTextTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            var itemLangTextInXml = itemLanguageTexts.Text.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemLangTextInXml = itemLangTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            allLines.Add(itemSLTextTextInXml + "\t" + itemLangTextInXml);
                        }
                    }
                }
            }
            //and now the designer
            var designerLines = new List<string>();
            if (sourceLangTexts.AllDesignerTexts != null)
            {
                foreach (var itemSourceLangTexts in sourceLangTexts.AllDesignerTexts)
                {
                    foreach (var itemLanguageTexts in languageTexts.AllDesignerTexts)
                    {
                        if (itemSourceLangTexts.TextId == itemLanguageTexts.TextId)
                        {
                            var alreadyListed = false;
                            itemSourceLangTexts.LangText = itemSourceLangTexts.LangText.Replace("&", "&amp;");
                            itemSourceLangTexts.DefaultText = itemSourceLangTexts.DefaultText.Replace("&", "&amp;");
                            itemLanguageTexts.LangText = itemLanguageTexts.LangText.Replace("&", "&amp;");
                            var itemSLTextTextInXml = itemSourceLangTexts.LangText.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemSLTextTextInXml = itemSLTextTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            var itemSLDefaultTextInXml = itemSourceLangTexts.DefaultText.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemSLDefaultTextInXml = itemSLDefaultTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            var itemLangTextInXml = itemLanguageTexts.LangText.Replace("\t", "&lt;PL DATA=&quot;\\\\t&quot;&gt;").
                                Replace("\r", "&lt;PL DATA=&quot;\\\\r&quot;&gt;").Replace("\n", "&lt;PL DATA=&quot;\\\\n&quot;&gt;");
                            itemLangTextInXml = itemLangTextInXml.Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
                            string designerText;
                            // The left side uses the source language text, or the source default
                            // text when that is empty.
                            if (itemSLTextTextInXml != string.Empty)
                            {
                                designerText = itemSLTextTextInXml + "\t" + itemLangTextInXml;
                            }
                            else
                            {
                                designerText = itemSLDefaultTextInXml + "\t" + itemLangTextInXml;
                            }
                            // Designer lines are compared as whole strings and added only once.
                            // Text table and catalog lines are not de-duplicated.
                            for (int i = 0; i < designerLines.Count; i++)
                            {
                                if (designerLines[i] == designerText)
                                {
                                    alreadyListed = true;
                                }
                            }
                            if (!alreadyListed)
                            {
                                designerLines.Add(designerText);
                            }
                        }
                    }
                }
            }
            // Designer lines follow the text table and catalog lines in the file.
            allLines.AddRange(designerLines);
            try
            {
                using (StreamWriter outfile = new StreamWriter(pathToFile, false, System.Text.Encoding.Unicode))
                {
                    // As in WriteDataToCsvFile, a cancel while writing leaves the lines written so
                    // far and returns false.
                    try
                    {
                        _progressBar.Minimum = 0;
                        _progressBar.Value = 0;
                        var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                        _progressBar.Maximum = allLines.Count();
                        foreach (var line in allLines)
                        {
                            outfile.WriteLine(line);
                            _progressBar.Value++;
                            Dispatcher.Invoke(updatePbDelegate,
                                            DispatcherPriority.Background,
                                            new object[] { RangeBase.ValueProperty, _progressBar.Value });
                        }
                        outfile.Close();
                    }
                    catch (CancelException ex)
                    {
                        outfile.Flush();
                        outfile.Close();
                        success = false;
                        MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                        _progressBar.Value = 0;//the user may click on Export again
                        _buttonExport.IsEnabled = false;
                        _cancelExport.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to open or write the file shows an error and enables Export again.
                _progressBar.Value = 0;//the user may click on Export again
                success = false;
                MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                _buttonExport.IsEnabled = true; //the user may click on Export again

            }
            return success;
        }
        private void CancelExportClick(object sender, RoutedEventArgs e)
        {
            // This can only run when the dispatcher processes input, as during the
            // Background-priority Dispatcher.Invoke calls inside the export loops. The catch
            // blocks for CancelException in Export and in the three writers handle it.
            throw new CancelException("Export canceled by the user.");
        }
        private void Page4ExportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every visibility change. It re-enables Export and clears the text and bar
            // that a previous run left behind.
            _buttonExport.IsEnabled = true;
            _textBlock.Text = string.Empty;         
            _progressBar.Value = 0;
            var page1 = this.GetPage<Page1Export>();
            var page3 = this.GetPage<Page3Export>();
            // For designer exports, warns when no selected configuration has a key of 100 or more.
            // An empty configuration list also triggers the warning.
            if (page1.DesignerTexts)
            {
                var onlyStandardConfigurations = true;
                foreach (var configuration in page3.Configurations)
                {
                    if (configuration.Key >= 100)
                    {
                        onlyStandardConfigurations = false;
                    }
                }
                var message = "WARNING!!!\nNo translations will be imported for the selected configuration(s)";
                if (onlyStandardConfigurations)
                {
                    _textBlock.Text = message;
                }
            }
        }
        public static string GetLogFromConnectionString(string connectionString, bool isOracle)
        {
            // Both arrays hold the same four keys in a different order, so the result is the same
            // for either database.
            string[] parametersToRemove;
            if (isOracle)
            {
                parametersToRemove = new string[] { "user id", "password", "uid", "pwd" };
            }
            else
            {
                parametersToRemove = new string[] { "uid", "pwd", "user id", "password" };
            }
            // Splits the string into key=value items, drops every item whose trimmed, lowercased
            // text starts with one of the keys, and rejoins the rest with ";". Example: "Data
            // Source=srv;User ID=a;Password=b" becomes "Data Source=srv".
            var sp = connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (sp == null || sp.Length == 0)
            {
                return string.Empty;
            }

            string result = string.Empty;
            foreach (string item in sp)
            {
                
                bool removeItem = false;
                foreach (string parameterToRemove in parametersToRemove)
                {
                    // This is a prefix test, so any item starting with "uid", "pwd", "user id" or
                    // "password" is dropped.
                    if (item.Trim().ToLower().StartsWith(parameterToRemove))
                    {
                        removeItem = true;
                        break;
                    }
                }
                if (!removeItem)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ";";
                    }
                    result += item;
                }
            }

            return result;
        }

        private bool CheckUsedText()
        {
            // Sets the two helper file paths for this run and asks the user whether to go on when
            // a chosen option needs a file that is missing. It returns false only when the user
            // answers No, and then disables Export.
            var page3 = this.GetPage<Page3Export>();

            //find mm_dbstr.txt and mm_fixcatno_custom.txt
            var installFolder = Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString();
            _mmdbstrPath = Path.Combine(installFolder, "db\\mm_dbstr.txt");
            _mmfixcatnocustomPath = Path.Combine(installFolder, "db\\mm_fixcatno_custom.txt");
            if (page3.UsedTexts)
            {
                // For used texts, one of the two files is enough. When at least one exists, true
                // is returned at once and the field help check below is skipped.
                if (!File.Exists(_mmdbstrPath) && !File.Exists(_mmfixcatnocustomPath))
                {
                    if (MessageBox.Show("The option 'Export only used Text Table entries' was chosen but the required files were not found.\nWould you like to continue export anyway?", "Missing files", MessageBoxButton.YesNo, MessageBoxImage.Question)
                          == MessageBoxResult.No)
                    {
                        _buttonExport.IsEnabled = false;
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            if (page3.FieldHelpInUsage)
            {
                // Field help in the usage column needs mm_dbstr.txt specifically.
                if (!File.Exists(_mmdbstrPath))
                {
                    if (MessageBox.Show(string.Format("The option 'Export field help in Usage column' was chosen but the required file was not found in:\n{0}.\nWould you like to continue export anyway?", _mmdbstrPath), "Missing 'mm_dbstr.txt' file", MessageBoxButton.YesNo, MessageBoxImage.Question)
                                                == MessageBoxResult.No)
                    {
                        _buttonExport.IsEnabled = false;
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        public List<TextTable> ReadMmdbstrFile()
        {
            // Picks the parser by the first line of mm_dbstr.txt: "FieldNo" or "InfoArea". Any
            // other header returns an empty list. An empty file makes allLines[0] throw.
            var usedTexts = new List<TextTable>();
            var allLines = File.ReadAllLines(_mmdbstrPath);
            if (allLines[0].StartsWith("FieldNo"))
            {
                usedTexts = ReadMmdbstrFileFieldNo(allLines);
            }
            if (allLines[0].StartsWith("InfoArea"))
            {
                usedTexts = ReadMmdbstrFileInfoArea(allLines);
            }
            return usedTexts;
        }

        public List<TextTable> ReadMmdbstrFileFieldNo(string[] allLines)
        {
            // Parses the block layout of mm_dbstr.txt. Each block is a dashed line, a "File ..."
            // line and another dashed line, followed by field lines up to a blank line. Field help
            // entries go into _fieldHelpsInfos. Text references of the form {stat|text} become
            // usage entries, which are then enriched with field help if that option is set and
            // merged by GetUsedTexts.
            var textUsages = new List<TextTableUsage>();
            var usedTexts = new List<TextTable>();
            _fieldHelpsInfos = new List<FieldHelp>();
            //set the progress bar and start the computation on a different thread
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = allLines.Length;

            if (allLines[0].Contains("XmlName")) 
            {
                _xmlNamesInFile = true;
            }

            for (int i = 0; i < allLines.Length; i++)
            {
                // A block starts only where a dashed line, a line beginning with "File" and
                // another dashed line follow each other.
                if (allLines[i].Equals("------------------------------------------------------------") && allLines[i + 1].StartsWith("File") && allLines[i + 2].Equals("------------------------------------------------------------"))
                {
                    var singleFieldUsageInfo = new TextTableUsage();
                    var singleFieldHelpInfo = new FieldHelp();
                    var infoAreaNameInLine = allLines[i + 1].Split(' ').ToList();
                    // A token like "(3/AB)" gives InfoAreaIndex 3 and InfoAreaNameId "AB". The
                    // field help entry for the whole info area gets FieldNr -1 and an empty field
                    // name.
                    foreach (var infoAreaName in infoAreaNameInLine) //sometimes the file name has no Id, if no Id this value is zero
                    {
                        if (infoAreaName.StartsWith("(") && infoAreaName.EndsWith(")") && infoAreaName.Contains("/"))
                        {
                            singleFieldUsageInfo.InfoAreaNameId = infoAreaName.Split('/')[1].TrimEnd(')');
                            singleFieldHelpInfo.InfoAreaIndex = Convert.ToInt32(infoAreaName.Split('/')[0].TrimStart('('));
                            singleFieldHelpInfo.Ib = singleFieldUsageInfo.InfoAreaNameId;
                            singleFieldHelpInfo.FieldNr = -1;
                            singleFieldHelpInfo.FieldName = string.Empty;
                        }
                    }
                    var useInfoForName = new List<string>();
                    useInfoForName.AddRange(infoAreaNameInLine);
                    // The last two tokens are removed, and the words from the second token on form
                    // the info area name, each followed by a space. For example, "File Company
                    // Data (1/AB) {1|5}" adds "Company " and "Data ".
                    useInfoForName.RemoveAt(useInfoForName.Count - 1);
                    useInfoForName.RemoveAt(useInfoForName.Count - 1);
                    for (int j = 1; j < useInfoForName.Count; j++)
                    {
                        if (j != useInfoForName.Count)
                        {
                            singleFieldUsageInfo.InfoAreaName = singleFieldUsageInfo.InfoAreaName + useInfoForName[j] + " ";
                        }
                        else
                        {
                            singleFieldUsageInfo.InfoAreaName += useInfoForName[j];
                        }
                    }
                    singleFieldHelpInfo.IbName = singleFieldUsageInfo.InfoAreaName;
                    // A final token such as {1|5} refers to a text used by the whole info area. It
                    // becomes a usage entry with FieldNo -1, stat number 1 and text number 5.
                    if (infoAreaNameInLine[infoAreaNameInLine.Count - 1].StartsWith("{"))
                    {
                        var statNumber = infoAreaNameInLine[infoAreaNameInLine.Count - 1].Split('|')[0].TrimStart('{');
                        var textNumber = infoAreaNameInLine[infoAreaNameInLine.Count - 1].Split('|')[1].TrimEnd('}');
                        singleFieldUsageInfo.TextStatNo = Convert.ToInt32(statNumber);
                        singleFieldUsageInfo.TextINo = Convert.ToInt32(textNumber);
                        singleFieldUsageInfo.TextId04 = singleFieldUsageInfo.ToTextId04;
                        singleFieldUsageInfo.FieldNo = -1;
                        singleFieldUsageInfo.DataModel = singleFieldUsageInfo.BuildUsage();
                        textUsages.Add(singleFieldUsageInfo);
                    }
                    // Skips the three header lines. The inner loop reads field lines until the
                    // first empty line.
                    i = i + 3;
                    for (int j = i; j < allLines.Length; j++)
                    {
                        if (string.IsNullOrEmpty(allLines[j]))
                        {
                            break;
                        }
                        // Field lines are split on ';'. The first part is the field number and the
                        // second is the field name.
                        var singleFieldInfo = allLines[j].Split(';').ToList();
                        var fieldHelp = new FieldHelp
                        {
                            Ib = singleFieldHelpInfo.Ib,
                            IbName = singleFieldHelpInfo.IbName,
                            FieldNr = Convert.ToInt32(singleFieldInfo[0].Trim()),
                            FieldName = singleFieldInfo[1].Trim(),
                            InfoAreaIndex = singleFieldHelpInfo.InfoAreaIndex
                        };
                        if (_xmlNamesInFile)
                        {
                            fieldHelp.XmlName = singleFieldInfo[singleFieldInfo.Count - 1].Trim();
                        }
                        _fieldHelpsInfos.Add(fieldHelp);

                        // The text reference sits in the last column, or in the second-last when
                        // the last holds the XmlName.
                        var textsIds = string.Empty;
                        if (_xmlNamesInFile)
                        {
                            textsIds = singleFieldInfo[singleFieldInfo.Count - 2].Trim();
                        }
                        else
                        {
                            textsIds = singleFieldInfo[singleFieldInfo.Count - 1].Trim();
                        }

                        if (!string.IsNullOrEmpty(textsIds))
                        {
                            // Example: "{1|7}" splits into stat number 1 and text number 7 for
                            // this field's usage entry.
                            var statNumber = textsIds.Split('|')[0].TrimStart('{');
                            var textNumber = textsIds.Split('|')[1].TrimEnd('}');
                            var singleTextUsageInfo = new TextTableUsage
                                               {
                                                   InfoAreaName = singleFieldUsageInfo.InfoAreaName,
                                                   InfoAreaNameId = singleFieldUsageInfo.InfoAreaNameId,
                                                   FieldNo = Convert.ToInt32(singleFieldInfo[0].Trim()),
                                                   TextStatNo = Convert.ToInt32(statNumber),
                                                   TextINo = Convert.ToInt32(textNumber),
                                               };
                            singleTextUsageInfo.DataModel = singleTextUsageInfo.BuildUsage();
                            singleTextUsageInfo.TextId04 = singleTextUsageInfo.ToTextId04;
                            textUsages.Add(singleTextUsageInfo);
                        }
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background,
                    new object[] { RangeBase.ValueProperty, _progressBar.Value }
                );
            }
            // Field help lookups run before merging, so GetUsedTexts can attach each usage's
            // FieldHelp to the merged text.
            if (textUsages.Count > 0)
            {
                var page = this.GetPage<Page3Export>();
                if (page.FieldHelpInUsage)
                {
                    GetFieldHelpForUsage(textUsages);
                }
                usedTexts = GetUsedTexts(textUsages);
            }
            return usedTexts;
        }

        public List<TextTable> ReadMmdbstrFileInfoArea(string[] allLines)
        {
            // Parses the line layout of mm_dbstr.txt: the first two lines are skipped, then each
            // line reads "Ib;FieldNr;FieldName;...". A line with FieldNr -1 names an info area,
            // whose name is carried over to the following field lines.
            if (allLines[0].Contains("XmlName")) 
            {
                _xmlNamesInFile = true;
            }

            var textUsages = new List<TextTableUsage>();
            var usedTexts = new List<TextTable>();
            _fieldHelpsInfos = new List<FieldHelp>();
            if (allLines.Length > 2)
            {
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = allLines.Length;
                string lastInfoAreaName = string.Empty;
                for (var i = 2; i < allLines.Length; i++)
                {
                    var textUsage = new TextTableUsage();
                    var fieldUsageInfo = allLines[i].Split(';').ToList();

                    var fieldHelp = new FieldHelp
                    {
                        Ib = fieldUsageInfo[0].Trim(),
                        FieldNr = Convert.ToInt32(fieldUsageInfo[1].Trim()),
                        FieldName = fieldUsageInfo[2].Trim(),
                    };
                    // Example: "AB;-1;Company;{1|5}" sets the current info area name to "Company"
                    // and records a usage of text 1/5 for the whole area. A following
                    // "AB;3;Name;{1|9}" records field 3 under "Company".
                    if (fieldHelp.FieldNr == -1)
                    {
                        lastInfoAreaName = fieldUsageInfo[2].Trim();
                        fieldHelp.FieldName = string.Empty;
                    }
                    fieldHelp.IbName = lastInfoAreaName;
                    textUsage.InfoAreaName = lastInfoAreaName;
                    if (_xmlNamesInFile)
                    {
                        fieldHelp.XmlName = fieldUsageInfo[fieldUsageInfo.Count - 1].Trim();
                    }
                    _fieldHelpsInfos.Add(fieldHelp);

                    string textIds;
                    // Info area lines keep their text reference in the last column even when
                    // XmlName is present. Field lines move it to the second-last column in that
                    // case.
                    if (fieldHelp.FieldNr == -1)
                    {
                        textIds = fieldUsageInfo[fieldUsageInfo.Count - 1].Trim();
                    }
                    else
                    {
                        if (_xmlNamesInFile) 
                        {
                            textIds = fieldUsageInfo[fieldUsageInfo.Count - 2].Trim();
                        }
                        else
                        {
                            textIds = fieldUsageInfo[fieldUsageInfo.Count - 1].Trim();
                        }
                    }
                    // Lines without a {stat|text} reference only feed the field help list.
                    if (textIds.StartsWith("{"))
                    {
                        var statNumber = textIds.Split('|')[0].TrimStart('{');
                        var textNumber = textIds.Split('|')[1].TrimEnd('}');
                        textUsage.TextStatNo = Convert.ToInt32(statNumber);
                        textUsage.TextINo = Convert.ToInt32(textNumber);
                        textUsage.InfoAreaNameId = fieldUsageInfo[0].Trim();
                        textUsage.FieldNo = Convert.ToInt32(fieldUsageInfo[1].Trim());
                        textUsage.TextId04 = textUsage.ToTextId04;
                        textUsage.DataModel = textUsage.BuildUsage();
                        textUsages.Add(textUsage);
                    }
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                        DispatcherPriority.Background,
                        new object[] { RangeBase.ValueProperty, _progressBar.Value }
                    );
                }
            }
            if (textUsages.Count > 0)
            {
                var page = this.GetPage<Page3Export>();
                if (page.FieldHelpInUsage)
                {
                    GetFieldHelpForUsage(textUsages);
                }
                usedTexts = GetUsedTexts(textUsages);
            }
            return usedTexts;
        }

        public List<TextTable> ReadMmfixcatnocustomFile()
        {
            // Parses mm_fixcatno_custom.txt, skipping the first line. Each line is split on ';'.
            // The first part is the catalog number, the third-last part is the code and the
            // second-last holds a {stat|text} reference. A line with an empty code names a catalog
            // in its second part, and that name carries over to the following code lines.
            var textUsages = new List<TextTableUsage>();
            var usedTexts = new List<TextTable>();
            var allLines = File.ReadAllLines(_mmfixcatnocustomPath);
                //set the progress bar and start the computation on a different thread
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = allLines.Length;
                string lastCatalogName = string.Empty;
                for (var i = 1; i < allLines.Length; i++)
                {
                    var textUsage = new TextTableUsage();
                    var catalogUsageInfo = allLines[i].Split(';').ToList();
                    // The code columns are counted from the end, so extra columns in the middle of
                    // a line do not shift them.
                    var codeValue = catalogUsageInfo[catalogUsageInfo.Count - 2].Trim();
                    var codeName = catalogUsageInfo[catalogUsageInfo.Count - 3].Trim();
                    if (string.IsNullOrEmpty(codeName))
                    {
                        lastCatalogName = catalogUsageInfo[1].Trim();
                    }
                    if (codeValue.StartsWith("{"))
                    {
                        var statNumber = codeValue.Split('|')[0].TrimStart('{');
                        var textNumber = codeValue.Split('|')[1].TrimEnd('}');
                        textUsage.TextStatNo = Convert.ToInt32(statNumber);
                        textUsage.TextINo = Convert.ToInt32(textNumber);
                        textUsage.CatalogNo = Convert.ToInt32(catalogUsageInfo[0].Trim());
                        textUsage.CatalogName = lastCatalogName;
                        // Catalog-level references have no code and get CatalogCode -1. Code lines
                        // parse the code as a number.
                        if (!string.IsNullOrEmpty(codeName))
                        {
                            textUsage.CatalogCode = Convert.ToInt32(codeName);
                        }
                        else
                        {
                            textUsage.CatalogCode = -1;
                        }
                        textUsage.TextId04 = textUsage.ToTextId04;
                        textUsage.DataModel = textUsage.BuildUsage();
                        textUsages.Add(textUsage);
                    }
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                        DispatcherPriority.Background,
                        new object[] { RangeBase.ValueProperty, _progressBar.Value }
                    );
                }
            if (textUsages.Count > 0)
            {
                usedTexts = GetUsedTexts(textUsages);
            }
            return usedTexts;
        }

        public List<TextTable> GetUsedTexts(List<TextTableUsage> dataModelInfos)
        {
            // Merges usage entries that point to the same TextId04 into one TextTable. The first
            // entry sets the ids and DataModelInfo, later ones append their DataModel text
            // directly, and every non-null FieldHelp is collected in FieldHelpForUsage. The lookup
            // is a linear scan of the results so far.
            var usedTexts = new List<TextTable>();
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = dataModelInfos.Count;
            for (int i = 0; i < dataModelInfos.Count; i++)
            {
                FieldHelp fieldHelp = dataModelInfos[i].FieldHelp;
                var isIn = false;
                foreach (var usedText in usedTexts)
                {
                    if (usedText.Id04 == dataModelInfos[i].TextId04)
                    {
                        isIn = true;
                        // Usage descriptions are appended as they are, with no separator added
                        // here.
                        usedText.DataModelInfo += dataModelInfos[i].DataModel;
                        if (fieldHelp != null)
                        {
                            usedText.FieldHelpForUsage.Add(fieldHelp);
                        }
                    }
                }
                if (!isIn)
                {
                    var textTable = new TextTable
                    {
                        TextStNo = dataModelInfos[i].TextStatNo,
                        TextINo = dataModelInfos[i].TextINo,
                        Id04 = dataModelInfos[i].TextId04,
                        DataModelInfo = dataModelInfos[i].DataModel,
                        FieldHelpForUsage = new List<FieldHelp>()
                    };
                    usedTexts.Add(textTable);
                    if (fieldHelp != null)
                    {
                        textTable.FieldHelpForUsage.Add(fieldHelp);
                    }
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background,
                    new object[] { RangeBase.ValueProperty, _progressBar.Value }
                );
            }
            return usedTexts;
        }

        public List<TextTable> GetUniqueTexts(List<TextTable> usedTextsInfoArea, List<TextTable> usedTextsFixedCatalogs)
        {
            // Returns the first list object itself, extended in place. Texts from the second list
            // whose Id04 is already present append their DataModelInfo, and the rest are added at
            // the end.
            var uniqueTexts = usedTextsInfoArea;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = usedTextsFixedCatalogs.Count;
            foreach (var textTable in usedTextsFixedCatalogs)
            {
                var isIn = false;
                foreach (TextTable usedText in uniqueTexts)
                {
                    if (usedText.Id04 == textTable.Id04)
                    {
                        isIn = true;
                        usedText.DataModelInfo += textTable.DataModelInfo;
                    }
                }
                if (!isIn)
                {
                    uniqueTexts.Add(textTable);
                }
                _progressBar.Value++;
                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background,
                    new object[] { RangeBase.ValueProperty, _progressBar.Value }
                );
            }
            return uniqueTexts;
        }
        //keep only the texts which exist in the base language of the database
        public List<TextTable> CheckTextsWithDatabase(List<TextTable> textsToCheck)
        {
            var textsComparedWithDb = new List<TextTable>();
            string sql = "SELECT * FROM " + _tablePrefix + "_04 Where SpracheNr = " + _baseLanguageNr;
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            var p = this.GetPage<StartPage>();
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = Convert.ToInt64(textsToCheck.Count);
                    for (int i = 0; i < textsToCheck.Count; i++)
                    {
                        command.CommandText = sql + string.Format(" AND ID_04 = {0} AND LosKZ = 0", textsToCheck[i].Id04);
                        SqlDataReader reader = command.ExecuteReader(); //execute sql query
                        if (reader.Read())
                        {
                            textsComparedWithDb.Add(textsToCheck[i]);
                        }
                        reader.Close();
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    _progressBar.Maximum = Convert.ToInt64(textsToCheck.Count);
                    for (int i = 0; i < textsToCheck.Count; i++)
                    {
                        command.CommandText = sql + string.Format(" AND ID_04 = {0} AND LosKZ = ('00')", textsToCheck[i].Id04);
                        OracleDataReader reader = command.ExecuteReader(); //execute sql query
                        if (reader.Read())
                        {
                            textsComparedWithDb.Add(textsToCheck[i]);
                        }
                        reader.Close();
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    conn.Close();
                }
            }
            return textsComparedWithDb;
        }
        //get all custTexts from mm_fixcatno_custom and mm_dbstr
        public List<TextTable> GetTextsFromFiles(StringBuilder logInfo)
        {
            // Reads whichever helper files exist and returns their used texts for the text
            // loaders. Texts from mm_dbstr.txt are marked "DM: " and can carry a field help
            // description and functionality. Texts from mm_fixcatno_custom.txt are marked "CAT: ".
            // When both files yield texts they are merged, otherwise the non-empty one is used.
            var page3 = GetPage<Page3Export>();
            var textsFromFile = new List<TextTable>();
            var textsFromDbstr = new List<TextTable>();
            var textsFromFixcat = new List<TextTable>();
            if (File.Exists(_mmdbstrPath))
            {
                textsFromDbstr = ReadMmdbstrFile();
            }
            if (File.Exists(_mmfixcatnocustomPath))
            {
                textsFromFixcat = ReadMmfixcatnocustomFile();
            }
            if (textsFromDbstr.Count > 0)
            {
                for (int i = 0; i < textsFromDbstr.Count; i++)
                {
                    textsFromDbstr[i].DataModelInfo = "DM: " + textsFromDbstr[i].DataModelInfo;
                    if (page3.FieldHelpInUsage)
                    {
                        var fieldHelps = textsFromDbstr[i].FieldHelpForUsage;
                        if (fieldHelps.Count > 0)
                        {
                            string description = string.Empty;
                            string functionality = string.Empty;
                            // Uses the first field help with a non-blank description or
                            // functionality. If none has either, the values of the last one are
                            // blank and nothing is appended.
                            for (int j = 0; j < fieldHelps.Count; j++)
                            {
                                description = fieldHelps[j].Description;
                                functionality = fieldHelps[j].Functionality;
                                if (!String.IsNullOrWhiteSpace(description) || !String.IsNullOrWhiteSpace(functionality))
                                {
                                    break;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(description))
                            {
                                // Example: usage "DM: X" with description "Shows name" becomes
                                // "DM: XDescription: Shows name ".
                                textsFromDbstr[i].DataModelInfo += string.Format("Description: {0} ", description);
                            }
                            if (!string.IsNullOrWhiteSpace(functionality))
                            {
                                textsFromDbstr[i].DataModelInfo += string.Format("Functionality: {0} ", functionality);
                            }
                        }
                    }
                }
            }
            if (textsFromFixcat.Count > 0)
            {
                for (int i = 0; i < textsFromFixcat.Count; i++)
                {
                    textsFromFixcat[i].DataModelInfo = "CAT: " + textsFromFixcat[i].DataModelInfo;
                }
            }
            if (textsFromDbstr.Count > 0 && textsFromFixcat.Count > 0)
            {
                // GetUniqueTexts extends textsFromDbstr in place, so the fixed-catalog usages join
                // the same text entries.
                textsFromFile = GetUniqueTexts(textsFromDbstr, textsFromFixcat);
                logInfo.AppendLine("mm_dbstr.txt and mm_fixcatno_custom.txt were found and used for export");
            }
            else
            {
                if(textsFromDbstr.Count > 0)
                {
                    textsFromFile = textsFromDbstr;
                    logInfo.AppendLine("mm_dbstr.txt was found and used for export");
                }
                if (textsFromFixcat.Count > 0)
                {
                    textsFromFile = textsFromFixcat;
                    logInfo.AppendLine("mm_fixcatno_custom.txt was found and used for export");
                }
            }
            return textsFromFile;
        }

        private void GetFieldHelpForUsage(List<TextTableUsage> textUsages)
        {
            // For each usage entry, looks up its field help record through
            // FieldHelp.FindFieldHelp. If one is found, it loads the description and functionality
            // texts and attaches the record to the usage. It needs _tablePrefix, the language
            // fields and _fieldHelpsInfos, which Export and the mm_dbstr.txt readers set
            // beforehand.
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            var updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = textUsages.Count;
            var p = this.GetPage<StartPage>();
            if (p.Mss)
            {
                using (var conn = new SqlConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    foreach (var textUsage in textUsages)
                    {
                        var fieldHelp = FieldHelp.FindFieldHelp(command, textUsage, _tablePrefix);
                        if (fieldHelp != null)
                        {
                            // Description and functionality are looked up over the same open
                            // command, one after the other.
                            FindTexts(command, fieldHelp, "description");
                            FindTexts(command, fieldHelp, "functionality");
                            textUsage.FieldHelp = fieldHelp;
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    command.Connection.Close();
                }
            }
            else
            {
                using (var conn = new OracleConnection(_stringConnectionToU7))
                {
                    var command = conn.CreateCommand();
                    command.Connection.Open();
                    foreach (var textUsage in textUsages)
                    {
                        var fieldHelp = FieldHelp.FindFieldHelp(command, textUsage, _tablePrefix);
                        if (fieldHelp != null)
                        {
                            FindTexts(command, fieldHelp, "description");
                            FindTexts(command, fieldHelp, "functionality");
                            textUsage.FieldHelp = fieldHelp;
                        }
                        _progressBar.Value++;
                        Dispatcher.Invoke(updatePbDelegate,
                            DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, _progressBar.Value }
                        );
                    }
                    command.Connection.Close();
                }
            }
        }

        private void FindTexts(SqlCommand command, FieldHelp fh, string type)
        {
            // Selects the text id to fetch by type: ShortTextId for "description" and LongTextId
            // for "functionality". An id of 0 skips the lookup. Otherwise it tries the base
            // language, then the selected language, then each additional language in order,
            // stopping at the first that FieldHelp.GetTextsForFieldHelp reports as found.
            string baseLanguageNr = _baseLanguageNr;
            string languageNr = _languageNr;
            List<string> addLangNumbers = _addLangNrs;
            long textId = 0;
            if (type == "description")
            {
                textId = fh.ShortTextId;
            }
            if (type == "functionality")
            {
                textId = fh.LongTextId;
            }
            if (textId != 0)
            {
                if (!FieldHelp.GetTextsForFieldHelp(command, fh, type, baseLanguageNr, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile)) 
                {
                    if (!FieldHelp.GetTextsForFieldHelp(command, fh, type, languageNr, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile))
                    {
                        foreach (var addLang in addLangNumbers)
                        {
                            if (FieldHelp.GetTextsForFieldHelp(command, fh, type, addLang, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        private void FindTexts(OracleCommand command, FieldHelp fh, string type)
        {
            // Oracle counterpart with the same fallback order: base language, then selected
            // language, then additional languages until one is found.
            string baseLanguageNr = _baseLanguageNr;
            string languageNr = _languageNr;
            List<string> addLangNumbers = _addLangNrs;
            long textId = 0;
            if (type == "description")
            {
                textId = fh.ShortTextId;
            }
            if (type == "functionality")
            {
                textId = fh.LongTextId;
            }
            if (textId != 0)
            {
                if (!FieldHelp.GetTextsForFieldHelp(command, fh, type, baseLanguageNr, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile)) 
                {
                    if (!FieldHelp.GetTextsForFieldHelp(command, fh, type, languageNr, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile))
                    {
                        foreach (var addLang in addLangNumbers)
                        {
                            if (FieldHelp.GetTextsForFieldHelp(command, fh, type, addLang, _tablePrefix, _fieldHelpsInfos, _xmlNamesInFile))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
