/*
 * Exports translatable texts from a CRM database (text table and catalogs, via SQL Server or
 * Oracle) and from a designer database (SQL Server) into one tab-separated UTF-16 file, as the
 * last page of a WPF export wizard. When the page becomes visible it rebuilds ExportSettings from
 * the earlier wizard pages. The Export click then opens a log, checks the optional usage files,
 * collects Designer, Core and Catalog rows into typed lists and writes them all in one pass. Each
 * collector reads the base language, every target language and the additional languages, then
 * joins them in memory by key, so each row carries its base text, its context and its
 * additional-language texts. Usage files in a db folder beside the application folder add
 * data-model and field-help notes to text rows, and long loops step a progress bar through the
 * dispatcher, where a CancelException from the cancel button can unwind the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TranslationTool {
    public partial class Page4ExportToCsv : DependantPage {

        #region PROPERTIES

        /// <summary>
        /// 2^32. A text table id packs two numbers into one long: the quotient by this value is the
        /// TextStNo and the remainder is the TextINo. For example, 12884901905 = 3 × 4294967296 +
        /// 17 gives TextStNo 3 and TextINo 17. The predecessor id ID_042 is split the same way.
        /// </summary>
        private const long TextIdBase = 0x100000000L;
        /// <summary>
        /// Exact line that frames each 'File ...' header in the FieldNo-style mm_dbstr.txt.
        /// ReadMmdbstrFileFieldNo starts a block only when a line equal to this is followed by a
        /// 'File' line and then by another copy of it.
        /// </summary>
        private const string FileSeparatorLine = "------------------------------------------------------------";

        /// <summary>
        /// Buffer that collects the whole log text during one export; Export's finally block writes
        /// it to Log in one piece. AppendBasicInformationToLogFile replaces it with a fresh builder
        /// on each run, and CreateLog creates one when the log file cannot be opened, so later
        /// AppendLine calls still have a target.
        /// </summary>
        public StringBuilder LogInfo;
        /// <summary>
        /// Appending writer on TranslationTool.log, opened by CreateLog and closed and disposed in
        /// Export's finally block. It stays null when opening failed and the user chose to continue
        /// anyway.
        /// </summary>
        public StreamWriter Log;

        /// <summary>
        /// Callback the host uses to gray out or re-enable its own buttons. It is called with false
        /// when an export starts and with true on the success, error and early-exit paths; when it
        /// is null, these calls are skipped.
        /// </summary>
        private GrayButtonDeleg _grayButtonDeleg;
        /// <summary>
        /// Field help entries parsed from mm_dbstr.txt. Only the two ReadMmdbstr readers set it, so
        /// it stays null unless that file was read. It is handed to the static TextTable and
        /// FieldHelp helpers that look up field help.
        /// </summary>
        private List<FieldHelp> _fieldHelpsInfos;
        /// <summary>
        /// Set to true when the first line of mm_dbstr.txt contains 'XmlName'. Each field line then
        /// carries an extra last column, so the text reference moves from the last column to the
        /// second-to-last.
        /// </summary>
        private bool _xmlNamesInFile;
        /// <summary>
        /// Full paths of the two optional usage files, filled by CheckUsedText before any data is
        /// read. GetTextsForCsv reads each file only if File.Exists finds it.
        /// </summary>
        private string _mmdbstrPath = string.Empty;
        private string _mmfixcatnocustomPath = string.Empty;

        /// <summary>
        /// The data methods branch on this flag alone, so any database type other than Mss goes
        /// down the Oracle path.
        /// </summary>
        private bool ExportFromMss {
            get { return this.ExportSettings.DatabaseSettings.DatabaseType == TranslationTool.Enums.DatabaseType.Mss; }
        }

        /// <summary>
        /// Read only when the connection details are written to the log.
        /// </summary>
        private bool ExportFromOracle {
            get { return this.ExportSettings.DatabaseSettings.DatabaseType == TranslationTool.Enums.DatabaseType.Ora; }
        }

        /// <summary>
        /// Connection string for the database that holds the text table (prefix_04), the catalog
        /// table (prefix_KA) and the field help table (prefix_FH).
        /// </summary>
        private string CrmConnectionString {
            get { return this.ExportSettings.DatabaseSettings.CrmConnectionString; }
        }

        /// <summary>
        /// Prefix glued in front of the table suffixes _04, _KA and _FH in every CRM query; for
        /// example, the prefix XY makes the text table XY_04.
        /// </summary>
        private string TablePrefix {
            get { return this.ExportSettings.DatabaseSettings.TablePrefix; }
        }

        /// <summary>
        /// Connection for the designer tables. GetDesignerTexts always opens it with SqlConnection,
        /// whatever the CRM database type.
        /// </summary>
        private string DesignerConnectionString {
            get { return this.ExportSettings.DatabaseSettings.DesignerConnectionString; }
        }

        /// <summary>
        /// These three flags choose which sources Export collects. All chosen sources go into the
        /// single output file, in the order Core, Catalog, Designer.
        /// </summary>
        private bool ExportTexts {
            get { return this.ExportSettings.ItemsToExport.Texts; }
        }

        private bool ExportCatalogs {
            get { return this.ExportSettings.ItemsToExport.Catalogs; }
        }

        private bool ExportDesigner {
            get { return this.ExportSettings.ItemsToExport.Designer; }
        }

        /// <summary>
        /// Target file path; WriteDataToCsvFile overwrites any existing file there.
        /// </summary>
        private string ExportFile {
            get { return this.ExportSettings.ExportFile; }
        }

        /// <summary>
        /// Every read projects the selected target languages into a fresh list, so loops that read
        /// it re-run the projection. Convert.ToInt32 throws if a LanguageNr cannot be converted.
        /// </summary>
        private List<int> TargetLanguagesNumbers {
            get { return this.ExportSettings.TargetLanguages.Select(language => Convert.ToInt32(language.LanguageNr)).ToList(); }
        }

        private List<string> TargetLanguagesNames {
            get { return this.ExportSettings.TargetLanguages.Select(language => language.LanguageName).ToList(); }
        }

        /// <summary>
        /// Same projection for the optional additional languages, whose texts become extra columns
        /// next to each exported row.
        /// </summary>
        private List<int> AdditionalLanguagesNumbers {
            get { return this.ExportSettings.AdditionalLanguages.Select(language => Convert.ToInt32(language.LanguageNr)).ToList(); }
        }

        private List<string> AdditionalLanguagesNames {
            get { return this.ExportSettings.AdditionalLanguages.Select(language => language.LanguageName).ToList(); }
        }

        /// <summary>
        /// Language number queried as the base language for text table rows. It is set when the
        /// page becomes visible and forced to 0 when only texts with translations are exported.
        /// </summary>
        private int TextBaseLanguageNr { get; set; }

        /// <summary>
        /// Designer LangIds of the target languages, matched by LanguageNr in
        /// GetDesignerLanguageIds. GetDesignerForCsv runs one designer query per id.
        /// </summary>
        private List<int> DesignerLanguagesIds { get; set; }

        /// <summary>
        /// Designer LangIds of the additional languages. Each id becomes an extra joined column in
        /// the designer query and a dictionary key in Designer.TextInAddLang.
        /// </summary>
        private List<int> DesignerAddLanguagesIds { get; set; }

        private TranslationTool.ExportTexts.ExportOptions Options {
            get { return this.ExportSettings.ExportOptions; }
        }

        /// <summary>
        /// Snapshot built from the earlier wizard pages on every visibility change. All the
        /// settings properties above read through it, so it must be set before Export runs.
        /// </summary>
        private TranslationTool.ExportTexts.ExportSettings ExportSettings { get; set; }

        #endregion PROPERTIES

        #region CTOR

        /// <summary>
        /// Cancel stays disabled until an export starts.
        /// </summary>
        public Page4ExportToCsv() {
            this.InitializeComponent();
            this._cancelExport.IsEnabled = false;
        }

        #endregion CTOR

        #region FUNCTIONS

        public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg) {
            this._grayButtonDeleg = grayButtonDeleg;
        }

        /// <summary>
        /// Resets only the lower bound and the value. Each caller sets Maximum right afterwards,
        /// from the count it is about to step through.
        /// </summary>
        private void ResetProgressBar() {
            this._progressBar.Minimum = 0d;
            this._progressBar.Value = 0d;
        }

        /// <summary>
        /// Increments the bar, then dispatches SetValue at Background priority and waits for it.
        /// The call is made from the UI thread inside long synchronous loops, so the wait lets the
        /// dispatcher render the new value and process queued input, such as a cancel click, before
        /// the loop continues.
        /// </summary>
        private void StepProgressBar() {
            this._progressBar.Value++;
            this.Dispatcher.Invoke(
                new UpdateProgressBarDelegate(this._progressBar.SetValue),
                DispatcherPriority.Background,
                new object[] { ProgressBar.ValueProperty, this._progressBar.Value });
        }

        /// <summary>
        /// Quotes each number and joins the results with the separator: [1, 7] with ", " gives
        /// "'1', '7'". It is used only for log lines. Aggregate throws on an empty sequence, so at
        /// least one language is needed.
        /// </summary>
        private static string JoinLanguages(IEnumerable<int> languages, string separator) {
            return languages
                .Select(language => "'" + language + "'")
                .Aggregate((progress, next) => progress + separator + next);
        }

        /// <summary>
        /// Returns the Text column when it is not empty, otherwise LongText, otherwise an empty
        /// string. DBNull.ToString() yields an empty string, so a null Text also falls through to
        /// LongText.
        /// </summary>
        private static string GetTextOrLongText(IDataRecord record) {
            if (!record["Text"].ToString().Equals("")) {
                return record["Text"].ToString();
            }
            if (!record["LongText"].ToString().Equals("")) {
                return record["LongText"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes a value fit in one tab-separated cell: tab, CR and LF become #tab#, #cr# and #ln#,
        /// so "a\tb" becomes "a#tab#b". A cell that is exactly one double quote becomes #". A
        /// leading -, + or = gets a # prefix so spreadsheet programs do not read the cell as a
        /// formula; for example, "=1+2" becomes "#=1+2". A null value throws.
        /// </summary>
        private static string EscapeCell(string value) {
            var escaped = value.Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
            if (escaped == "\"") {
                escaped = "#\"";
            }
            if (escaped.StartsWith("-") || escaped.StartsWith("+") || escaped.StartsWith("=")) {
                escaped = "#" + escaped;
            }
            return escaped;
        }

        /// <summary>
        /// Translates the selected languages' LanguageNr into designer LangIds by scanning
        /// AllLanguages and taking the first match. A language with no match is skipped, so the id
        /// lists can be shorter than the selections. Both lists are rebuilt on each call.
        /// </summary>
        private void GetDesignerLanguageIds() {
            this.DesignerLanguagesIds = new List<int>();
            this.DesignerAddLanguagesIds = new List<int>();

            foreach (LanguageTable target in this.ExportSettings.TargetLanguages) {
                foreach (LanguageTable language in this.ExportSettings.AllLanguages) {
                    if (language.LanguageNr == target.LanguageNr) {
                        this.DesignerLanguagesIds.Add(language.LangId);
                        break;
                    }
                }
            }

            // AdditionalLanguages may be null at this point, whereas the target languages above
            // are iterated without a check.
            if (this.ExportSettings.AdditionalLanguages != null) {
                foreach (LanguageTable additional in this.ExportSettings.AdditionalLanguages) {
                    foreach (LanguageTable language in this.ExportSettings.AllLanguages) {
                        if (language.LanguageNr == additional.LanguageNr) {
                            this.DesignerAddLanguagesIds.Add(language.LangId);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click handler that runs the whole export synchronously on the UI thread. The order
        /// matters: the log must exist before anything appends to LogInfo, and the usage-file check
        /// sets the paths that GetTextsForCsv reads. Rows are then collected for Designer, Texts
        /// and Catalogs, in that order, before a single write.
        /// </summary>
        private void Export(object sender, RoutedEventArgs e) {
            List<TextTable> texts = null;
            List<CatalogTable> catalogs = null;
            List<Designer> designer = null;

            this._buttonExport.IsEnabled = false;
            this._cancelExport.IsEnabled = true;
            if (this._grayButtonDeleg != null) {
                this._grayButtonDeleg(false);
            }

            // When the user declines to continue, CreateLog restores the buttons itself, so this
            // path only returns.
            if (!this.CreateLog()) {
                return;
            }
            // A declined usage-file prompt ends the export here. LogInfo is not written to the
            // file, because the finally block below is never reached on this path.
            if (!this.CheckUsedText()) {
                if (this.Log != null) {
                    this.Log.Close();
                }
                if (this._grayButtonDeleg != null) {
                    this._grayButtonDeleg(true);
                }
                return;
            }

            try {
                if (this.ExportDesigner) {
                    // The sub-language check runs only for a designer-only export. A
                    // SubLanguageDesignerException from this step or a later one is shown by the
                    // catch below under its own title.
                    if (!this.ExportTexts && !this.ExportCatalogs) {
                        Designer.CheckSubLanguages(this.GetPage<Page2Export>().Languages, this.TargetLanguagesNames, this.AdditionalLanguagesNames);
                    }
                    designer = this.GetDesignerForCsv();
                }
                if (this.ExportTexts) {
                    texts = this.GetTextsForCsv();
                }
                if (this.ExportCatalogs) {
                    catalogs = this.GetCatalogsForCsv();
                }

                // The success line is appended after any return from the write. The path is shown
                // and the buttons are disabled only when the write returns true;
                // Page4ExportIsVisibleChanged re-enables Export the next time the page is shown.
                bool exported = this.WriteDataToCsvFile(texts, catalogs, designer);
                this.LogInfo.AppendLine("*****Texts are exported successfully*****");
                if (exported) {
                    this._textBlock.Text = string.Format("File was exported to: \n{0}", this.ExportFile);
                    this.DisableExportAndCancelButtons();
                }
                if (this._grayButtonDeleg != null) {
                    this._grayButtonDeleg(true);
                }
                // Connection settings are saved only after a run that reaches this point without
                // an exception.
                this.SaveSettingsToFile();
            } catch (CancelException ex) {
                // Cancel path: shows the message as information, clears the progress bar and
                // status text, and disables both buttons.
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                this._progressBar.Value = 0d;
                this.DisableExportAndCancelButtons();
                this._textBlock.Text = string.Empty;
            } catch (CommandLine.SubLanguageDesignerException ex) {
                MessageBox.Show(ex.Message, "CRM Sub Language not assigned", MessageBoxButton.OK, MessageBoxImage.Information);
                this.LogInfo.AppendLine(ex.Message);
                this._progressBar.Value = 0d;
                this.DisableExportAndCancelButtons();
                this._textBlock.Text = string.Empty;
                if (this._grayButtonDeleg != null) {
                    this._grayButtonDeleg(true);
                }
            } catch (Exception ex) {
                // Any other failure is logged with its stack trace and leaves Export enabled, so
                // the user can retry with the same settings.
                this.LogInfo.AppendLine("Error: " + ex.Message);
                this.LogInfo.AppendLine(ex.StackTrace);
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                this._progressBar.Value = 0d;
                this.DisableExportAndCancelButtons();
                this._buttonExport.IsEnabled = true;
                this._textBlock.Text = string.Empty;
                if (this._grayButtonDeleg != null) {
                    this._grayButtonDeleg(true);
                }
            } finally {
                // Runs after every path inside the try, including cancel and errors, so each
                // export appends its LogInfo to the log file once. When the log could not be
                // opened, Log is null and the buffered text is dropped.
                if (this.Log != null) {
                    this.Log.Write(this.LogInfo.ToString());
                    this.Log.Close();
                    this.Log.Dispose();
                }
            }
        }

        #endregion FUNCTIONS

        #region TEXT TABLE

        /// <summary>
        /// Builds the additional-language cells for one text id, with one entry per additional
        /// language number. Each entry holds the matching text from textsInAddLangs or an empty
        /// string. For example, additional languages [2, 5] with only a language-2 row for the id
        /// give {2: text, 5: ""}. Two rows with the same id and language would make Dictionary.Add
        /// throw. The whole lookup list is scanned for every language on every call.
        /// </summary>
        private Dictionary<int, string> GetTextInAddLangs(long id04, List<TextTable> textsInAddLangs) {
            var result = new Dictionary<int, string>();
            for (int languageIndex = 0; languageIndex < this.AdditionalLanguagesNumbers.Count; languageIndex++) {
                bool found = false;
                for (int textIndex = 0; textIndex < textsInAddLangs.Count; textIndex++) {
                    if (textsInAddLangs[textIndex].Id04 == id04 && textsInAddLangs[textIndex].LanguageNr == this.AdditionalLanguagesNumbers[languageIndex]) {
                        found = true;
                        result.Add(textsInAddLangs[textIndex].LanguageNr, textsInAddLangs[textIndex].Text);
                    }
                }
                if (!found) {
                    result.Add(Convert.ToInt32(this.AdditionalLanguagesNumbers[languageIndex]), string.Empty);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads every text table row of TextBaseLanguageNr, then enriches each row in memory. It
        /// splits both ids with TextIdBase, finds the predecessor's text among the same base rows,
        /// attaches the additional-language texts, and copies DataModelInfo from the usage-file
        /// text with the same id. The result is the reference list that the per-language methods
        /// join against.
        /// </summary>
        private List<TextTable> GetTextsForBaseLang(List<TextTable> textsInAddLangs, List<TextTable> usedTexts) {
            var texts = new List<TextTable>();
            // The count only sizes the progress bar; the select that follows reads the rows. Both
            // queries filter on LosKZ, written as the number 0 for SQL Server and as the string
            // '00' for Oracle.
            string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + this.TextBaseLanguageNr;
            string selectQuery = "SELECT ID_04, ID_042, Text, LongText FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + this.TextBaseLanguageNr;

            this.ResetProgressBar();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery + " AND LosKZ = 0";
                    // ExecuteScalar returns the COUNT as an object, and Convert.ToInt64 accepts
                    // both integer and decimal results.
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery + " AND LosKZ = 0";
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        // The direct (long) unboxing works only when ID_04 and ID_042 come back
                        // boxed as 64-bit integers. A NULL in either column would fail the cast.
                        var text = new TextTable { Id04 = (long)reader["ID_04"], Id042 = (long)reader["ID_042"] };
                        text.Text = GetTextOrLongText(reader);
                        texts.Add(text);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery + " AND LosKZ = ('00')";
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        // Oracle NUMBER columns arrive as decimal, so the ids are read by position
                        // with GetDecimal and narrowed to long. Positions 0 and 1 follow the
                        // select list.
                        var text = new TextTable { Id04 = (long)reader.GetDecimal(0), Id042 = (long)reader.GetDecimal(1) };
                        text.Text = GetTextOrLongText(reader);
                        texts.Add(text);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            }

            // Second pass over the loaded rows. The progress bar now counts rows in memory instead
            // of database records.
            this.ResetProgressBar();
            this._progressBar.Maximum = texts.Count;
            foreach (TextTable text in texts) {
                bool predecessorFound = false;
                text.TextStNo = text.Id04 / TextIdBase;
                text.TextINo = text.Id04 % TextIdBase;
                text.PredecessorTextStNo = text.Id042 / TextIdBase;
                text.PredecessorTextINo = text.Id042 % TextIdBase;

                // An Id042 of 0 means there is no predecessor. Otherwise the predecessor is
                // searched only among the base rows; the last match wins, and a missing one leaves
                // the context empty. For example, a row with Id042 = 4294967298 takes the text of
                // the base row whose Id04 is 4294967298 (TextStNo 1, TextINo 2).
                if (text.Id042 != 0L) {
                    for (int index = 0; index < texts.Count; index++) {
                        if (texts[index].Id04 == text.Id042) {
                            predecessorFound = true;
                            text.TextOfPredecessor = texts[index].Text;
                        }
                    }
                    if (!predecessorFound) {
                        text.TextOfPredecessor = string.Empty;
                    }
                } else {
                    text.TextOfPredecessor = string.Empty;
                }

                text.TextInAddLang = this.GetTextInAddLangs(text.Id04, textsInAddLangs);

                // Linear scan over the usage-file texts. A matching id copies its data-model note,
                // which later appears in the Usage column.
                for (int index = 0; index < usedTexts.Count; index++) {
                    if (text.Id04 == usedTexts[index].Id04) {
                        text.DataModelInfo = usedTexts[index].DataModelInfo;
                    }
                }
                this.StepProgressBar();
            }
            return texts;
        }

        /// <summary>
        /// Loads the rows of one target language and turns each into a new TextTable. The new row
        /// gets its language number, the split ids, the base text and data-model note from the
        /// matching base row, the predecessor's base-language text, and the additional-language
        /// texts. Only rows that exist in this language are returned; GetTextsWithoutTransForLang
        /// adds the untranslated base texts later.
        /// </summary>
        private List<TextTable> GetTextsForLang(List<TextTable> baseTexts, int languageNr, List<TextTable> textsInAddLangs, List<TextTable> usedTexts) {
            var texts = new List<TextTable>();
            var result = new List<TextTable>();
            string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;
            string selectQuery = "SELECT ID_04, ID_042, Text, LongText FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;

            this.ResetProgressBar();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery + " AND LosKZ = 0";
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery + " AND LosKZ = 0";
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        var text = new TextTable { Id04 = (long)reader["ID_04"], Id042 = (long)reader["ID_042"] };
                        text.Text = GetTextOrLongText(reader);
                        texts.Add(text);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery + " AND LosKZ = ('00')";
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery + " AND LosKZ = ('00')";
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        var text = new TextTable { Id04 = (long)reader.GetDecimal(0), Id042 = (long)reader.GetDecimal(1) };
                        text.Text = GetTextOrLongText(reader);
                        texts.Add(text);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            }

            this.ResetProgressBar();
            this._progressBar.Maximum = texts.Count;
            foreach (TextTable source in texts) {
                var text = new TextTable {
                    Id04 = source.Id04,
                    Id042 = source.Id042,
                    TextStNo = source.Id04 / TextIdBase,
                    TextINo = source.Id04 % TextIdBase,
                    PredecessorTextStNo = source.Id042 / TextIdBase,
                    PredecessorTextINo = source.Id042 % TextIdBase,
                    LanguageNr = languageNr,
                    Text = source.Text
                };

                bool baseFound = false;
                foreach (TextTable baseText in baseTexts) {
                    if (source.Id04 == baseText.Id04) {
                        baseFound = true;
                        text.TextInBaseLang = baseText.Text;
                        text.DataModelInfo = baseText.DataModelInfo;
                    }
                }
                // The row has no base counterpart. With 'only texts with translations' its own
                // text stands in as the base text; otherwise the base column stays empty. Its
                // data-model note then comes from the usage-file texts instead.
                if (!baseFound) {
                    if (this.Options.ExportTextsWithTranslations) {
                        text.TextInBaseLang = text.Text;
                    } else {
                        text.TextInBaseLang = string.Empty;
                    }
                    for (int index = 0; index < usedTexts.Count; index++) {
                        if (source.Id04 == usedTexts[index].Id04) {
                            text.DataModelInfo = usedTexts[index].DataModelInfo;
                        }
                    }
                }

                // The context column shows the predecessor in the base language, not in the target
                // language.
                bool predecessorFound = false;
                if (source.Id042 != 0L) {
                    for (int index = 0; index < baseTexts.Count; index++) {
                        if (baseTexts[index].Id04 == source.Id042) {
                            predecessorFound = true;
                            text.TextOfPredecessor = baseTexts[index].Text;
                        }
                    }
                    if (!predecessorFound) {
                        text.TextOfPredecessor = string.Empty;
                    }
                } else {
                    text.TextOfPredecessor = string.Empty;
                }

                text.TextInAddLang = this.GetTextInAddLangs(text.Id04, textsInAddLangs);

                result.Add(text);
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Reads the rows of every additional language over one open connection, with one count and
        /// one select per language. They are returned in a single list tagged with SpracheNr. Only
        /// the id, language and text are loaded, because these rows serve only as lookup material
        /// for GetTextInAddLangs. The progress bar restarts for each language.
        /// </summary>
        private List<TextTable> GetTextsForAddLangs() {
            var texts = new List<TextTable>();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (int languageNr in this.AdditionalLanguagesNumbers) {
                        string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;
                        string selectQuery = "SELECT ID_04, Text, LongText, SpracheNr FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;
                        this.ResetProgressBar();
                        command.CommandText = countQuery + " AND LosKZ = 0";
                        this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                        command.CommandText = selectQuery + " AND LosKZ = 0";
                        SqlDataReader reader = command.ExecuteReader();
                        while (reader.Read()) {
                            // On SQL Server the (int) unboxing needs SpracheNr to arrive as a
                            // 32-bit integer. The Oracle branch reads the same column as a decimal
                            // at position 3.
                            var text = new TextTable { Id04 = (long)reader["ID_04"], LanguageNr = (int)reader["SpracheNr"] };
                            text.Text = GetTextOrLongText(reader);
                            texts.Add(text);
                            this.StepProgressBar();
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (int languageNr in this.AdditionalLanguagesNumbers) {
                        string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;
                        string selectQuery = "SELECT ID_04, Text, LongText, SpracheNr FROM " + this.TablePrefix + "_04 WHERE SpracheNr = " + languageNr;
                        this.ResetProgressBar();
                        command.CommandText = countQuery + " AND LosKZ = ('00')";
                        this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                        command.CommandText = selectQuery + " AND LosKZ = ('00')";
                        OracleDataReader reader = command.ExecuteReader();
                        while (reader.Read()) {
                            var text = new TextTable { Id04 = (long)reader.GetDecimal(0), LanguageNr = (int)reader.GetDecimal(3) };
                            text.Text = GetTextOrLongText(reader);
                            texts.Add(text);
                            this.StepProgressBar();
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            return texts;
        }

        /// <summary>
        /// Finds the base rows whose Id04 has no row in textsLang and turns each one into a
        /// placeholder for languageNr. The placeholder has an empty translation, the base text, the
        /// predecessor's base text, and the base row's data-model note and additional-language
        /// dictionary; the dictionary is shared with the base row rather than copied. For example,
        /// base ids {A, B, C} and language ids {A, C} yield one placeholder, for B.
        /// </summary>
        private List<TextTable> GetTextsWithoutTransForLang(List<TextTable> textsLang, List<TextTable> baseTexts, int languageNr) {
            var result = new List<TextTable>();
            this.ResetProgressBar();
            this._progressBar.Maximum = baseTexts.Count;

            for (int baseIndex = 0; baseIndex < baseTexts.Count; baseIndex++) {
                bool translated = false;
                bool predecessorFound = false;
                for (int index = 0; index < textsLang.Count; index++) {
                    // There is no break, so the whole list is scanned even after a match; only the
                    // flag is used.
                    if (baseTexts[baseIndex].Id04 == textsLang[index].Id04) {
                        translated = true;
                    }
                }

                if (!translated) {
                    var text = new TextTable();
                    text.Id04 = baseTexts[baseIndex].Id04;
                    text.Id042 = baseTexts[baseIndex].Id042;
                    text.TextStNo = baseTexts[baseIndex].TextStNo;
                    text.TextINo = baseTexts[baseIndex].TextINo;
                    text.PredecessorTextStNo = baseTexts[baseIndex].PredecessorTextStNo;
                    text.PredecessorTextINo = baseTexts[baseIndex].PredecessorTextINo;
                    text.LanguageNr = languageNr;
                    text.DataModelInfo = baseTexts[baseIndex].DataModelInfo;
                    text.Text = string.Empty;
                    text.TextInBaseLang = baseTexts[baseIndex].Text;

                    if (baseTexts[baseIndex].Id042 != 0L) {
                        for (int index = 0; index < baseTexts.Count; index++) {
                            if (baseTexts[baseIndex].Id042 == baseTexts[index].Id04) {
                                predecessorFound = true;
                                text.TextOfPredecessor = baseTexts[index].Text;
                            }
                        }
                        if (!predecessorFound) {
                            text.TextOfPredecessor = string.Empty;
                        }
                    } else {
                        text.TextOfPredecessor = string.Empty;
                    }

                    text.TextInAddLang = baseTexts[baseIndex].TextInAddLang;
                    result.Add(text);
                }
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Asks the field help table whether each text is referenced through ID_04, ID_042 or
        /// ID_043, with one query per column over one connection. TextTable.GetFieldHelpInfo fills
        /// in the query placeholders and records the result on the text. A text that ends up with
        /// field help info gets the 'FH: ' prefix once, after all three lookups.
        /// </summary>
        private void GetTextsUsedForFieldHelp(List<TextTable> texts) {
            this.ResetProgressBar();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    this._progressBar.Maximum = Convert.ToInt64(texts.Count);
                    for (int index = 0; index < texts.Count; index++) {
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_04 = {1} AND LosKZ = 0", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_042 = {1} AND LosKZ = 0", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_043 = {1} AND LosKZ = 0", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        if (!string.IsNullOrWhiteSpace(texts[index].FieldHelpInfo)) {
                            texts[index].FieldHelpInfo = "FH: " + texts[index].FieldHelpInfo;
                        }
                        this.StepProgressBar();
                    }
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    this._progressBar.Maximum = Convert.ToInt64(texts.Count);
                    for (int index = 0; index < texts.Count; index++) {
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_04 = {1} AND LosKZ = ('00')", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_042 = {1} AND LosKZ = ('00')", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        TextTable.GetFieldHelpInfo(command, "SELECT * FROM {0}_FH WHERE ID_043 = {1} AND LosKZ = ('00')", texts[index], this.TablePrefix, this._fieldHelpsInfos);
                        if (!string.IsNullOrWhiteSpace(texts[index].FieldHelpInfo)) {
                            texts[index].FieldHelpInfo = "FH: " + texts[index].FieldHelpInfo;
                        }
                        this.StepProgressBar();
                    }
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Builds the Core rows for all target languages. The usage files are read once, up front.
        /// Then, for each target language, field help is resolved for that language, the usage
        /// texts are rebuilt, the base and language rows are reloaded, untranslated placeholders
        /// are derived and field help references are marked. The export options then decide which
        /// rows reach the result, which holds the rows of all target languages one after another.
        /// </summary>
        private List<TextTable> GetTextsForCsv() {
            var dbstrUsages = new List<TextTableUsage>();
            var fixCatUsages = new List<TextTableUsage>();
            var usedInfoAreaTexts = new List<TextTable>();
            var usedFixCatTexts = new List<TextTable>();
            string languages = JoinLanguages(this.TargetLanguagesNumbers, ", ");

            this._textBlock.Text = "Please wait... \nPreparing texts from the 'Text Table' database for the selected language(s)";

            var textsInAddLangs = new List<TextTable>();
            var result = new List<TextTable>();
            // Additional-language rows are loaded once and reused for every target language.
            if (this.AdditionalLanguagesNumbers.Count != 0) {
                this.LogInfo.AppendLine("Exporting texts from 'TEXT TABLE' for additional language(s):");
                textsInAddLangs = this.GetTextsForAddLangs();
            }
            this.LogInfo.AppendLine("Exporting texts from 'TEXT TABLE' for language: " + languages);

            // A missing usage file leaves its usage list empty, so texts get no data-model note
            // from it.
            if (File.Exists(this._mmdbstrPath)) {
                dbstrUsages = this.ReadMmdbstrFile();
            }
            if (File.Exists(this._mmfixcatnocustomPath)) {
                fixCatUsages = this.ReadMmfixcatnocustomFile();
            }

            foreach (int languageNr in this.TargetLanguagesNumbers) {
                // Field help texts depend on the language, so they are fetched inside the loop,
                // before GetUsedTexts copies them from the usages onto the texts.
                if (dbstrUsages.Count > 0) {
                    if (this.Options.ExportFieldHelpToUsage) {
                        this.GetFieldHelpForUsage(dbstrUsages, languageNr);
                    }
                    usedInfoAreaTexts = this.GetUsedTexts(dbstrUsages);
                }
                if (fixCatUsages.Count > 0) {
                    usedFixCatTexts = this.GetUsedTexts(fixCatUsages);
                }

                // These steps must run in this order: the usage texts feed the base rows, and the
                // base rows feed both the language rows and the untranslated placeholders.
                List<TextTable> usedTexts = this.GetTextsFromFiles(usedInfoAreaTexts, usedFixCatTexts);
                List<TextTable> baseTexts = this.GetTextsForBaseLang(textsInAddLangs, usedTexts);
                List<TextTable> langTexts = this.GetTextsForLang(baseTexts, languageNr, textsInAddLangs, usedTexts);
                this.GetTextsUsedForFieldHelp(langTexts);
                List<TextTable> withoutTranslations = this.GetTextsWithoutTransForLang(langTexts, baseTexts, languageNr);
                this.GetTextsUsedForFieldHelp(withoutTranslations);

                // allTexts is the same list object as langTexts, so adding the placeholders here
                // also extends langTexts. With 'only texts with translations' the placeholders are
                // left out.
                List<TextTable> allTexts = langTexts;
                if (!this.Options.ExportTextsWithTranslations) {
                    allTexts.AddRange(withoutTranslations);
                }

                // The field help exclusion filters whichever list is exported next: the
                // placeholders when only untranslated texts are wanted, otherwise the combined
                // list.
                if (this.Options.ExcludeTextsUsedForFieldHelp) {
                    if (this.Options.ExportTextsWithoutTranslations) {
                        withoutTranslations = TextTable.ExcludeFieldHelp(withoutTranslations);
                    } else {
                        allTexts = TextTable.ExcludeFieldHelp(allTexts);
                    }
                }

                // Precedence of the options: 'only without translations' exports the placeholders,
                // narrowed to used texts if that option is also set. Otherwise 'only used texts'
                // narrows the combined list, and with neither option the combined list is exported
                // as it is. For example, 'only without translations' plus 'only used texts' gives
                // GetUsedTextsForLang(placeholders).
                if (this.Options.ExportTextsWithoutTranslations) {
                    if (this.Options.ExportUsedTexts) {
                        result.AddRange(TextTable.GetUsedTextsForLang(withoutTranslations));
                    } else {
                        result.AddRange(withoutTranslations);
                    }
                } else if (this.Options.ExportUsedTexts) {
                    result.AddRange(TextTable.GetUsedTextsForLang(allTexts));
                } else {
                    result.AddRange(allTexts);
                }
            }

            // These log lines reflect the usage lists of the last target language processed.
            if (usedInfoAreaTexts.Count > 0 && usedFixCatTexts.Count > 0) {
                this.LogInfo.AppendLine("mm_dbstr.txt and mm_fixcatno_custom.txt were found and used for export");
            } else {
                if (usedInfoAreaTexts.Count > 0) {
                    this.LogInfo.AppendLine("mm_dbstr.txt was found and used for export");
                }
                if (usedFixCatTexts.Count > 0) {
                    this.LogInfo.AppendLine("mm_fixcatno_custom.txt was found and used for export");
                }
            }
            return result;
        }

        #endregion TEXT TABLE

        #region CATALOGS

        /// <summary>
        /// Catalog counterpart of GetTextInAddLangs. A catalog value is identified by catalog
        /// number, code and parent code together, so all three plus the language must match. A
        /// missing language maps to an empty string, and a duplicate match would make
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, string> GetCatalogTextInAddLangs(CatalogTable catalog, List<CatalogTable> textsInAddLangs) {
            var result = new Dictionary<int, string>();
            for (int languageIndex = 0; languageIndex < this.AdditionalLanguagesNumbers.Count; languageIndex++) {
                bool found = false;
                for (int textIndex = 0; textIndex < textsInAddLangs.Count; textIndex++) {
                    if (textsInAddLangs[textIndex].CatNo == catalog.CatNo &&
                        textsInAddLangs[textIndex].LanguageNr == this.AdditionalLanguagesNumbers[languageIndex] &&
                        textsInAddLangs[textIndex].Code == catalog.Code &&
                        textsInAddLangs[textIndex].ParentCode == catalog.ParentCode) {
                        found = true;
                        result.Add(textsInAddLangs[textIndex].LanguageNr, textsInAddLangs[textIndex].Text);
                    }
                }
                if (!found) {
                    result.Add(Convert.ToInt32(this.AdditionalLanguagesNumbers[languageIndex]), string.Empty);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the catalog values stored under SpracheNr 0, which serve as the catalog base rows,
        /// including the fields that only base rows carry: external key, description and lock flag.
        /// Each row then gets its additional-language texts. GetCatalogsForLang and
        /// GetCatalogsWithoutTransForLang both join against this list.
        /// </summary>
        public List<CatalogTable> GetCatalogsForBaseLang(List<CatalogTable> textsInAddLangs) {
            var catalogs = new List<CatalogTable>();
            string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_KA WHERE SpracheNr = 0";
            string selectQuery = "SELECT * FROM " + this.TablePrefix + "_KA WHERE SpracheNr = 0";

            this.ResetProgressBar();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery;
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery;
                    SqlDataReader reader = command.ExecuteReader();
                    // On SQL Server the lock flag is read as a bool. The other direct casts expect
                    // int and string columns, and a NULL in any of them throws
                    // InvalidCastException.
                    while (reader.Read()) {
                        var catalog = new CatalogTable {
                            CatNo = (int)reader["KatNr"],
                            Code = (int)reader["Code"],
                            Text = (string)reader["Text"],
                            ExtKeyBaseLang = (string)reader["ExtKey"],
                            ParentCode = (int)reader["Unterkat1"],
                            TenantNr = (int)reader["MandNr"],
                            Description = reader["Beschreibung"].ToString(),
                            LockedCatalogInBaseLanguage = (bool)reader["KatSperre"]
                        };
                        catalogs.Add(catalog);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery;
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        // On Oracle the columns are converted rather than cast, and the lock flag
                        // arrives as a byte array. Its first byte is converted, so any nonzero
                        // first byte means locked.
                        var catalog = new CatalogTable {
                            CatNo = Convert.ToInt32(reader["KATNR"]),
                            Text = reader["TEXT"].ToString(),
                            Code = Convert.ToInt32(reader["CODE"]),
                            ExtKeyBaseLang = reader["EXTKEY"].ToString(),
                            ParentCode = Convert.ToInt32(reader["UNTERKAT1"]),
                            TenantNr = Convert.ToInt32(reader["MANDNR"]),
                            Description = reader["BESCHREIBUNG"].ToString(),
                            LockedCatalogInBaseLanguage = Convert.ToBoolean(((byte[])reader["KATSPERRE"])[0])
                        };
                        catalogs.Add(catalog);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            }

            // Additional-language texts are attached only after all rows are read, matching on
            // catalog number, code and parent code.
            this.ResetProgressBar();
            this._progressBar.Maximum = catalogs.Count;
            foreach (CatalogTable catalog in catalogs) {
                catalog.TextInAddLang = this.GetCatalogTextInAddLangs(catalog, textsInAddLangs);
                this.StepProgressBar();
            }
            return catalogs;
        }

        /// <summary>
        /// Loads the catalog values for one target language and rebuilds each with the requested
        /// language number, the base text and base-only fields from the matching base row, and the
        /// additional-language texts. When the target equals CatalogBaseLanguageNr, the query reads
        /// SpracheNr 0 and each row is its own base text. For example, with CatalogBaseLanguageNr 1
        /// and languageNr 1 the query uses SpracheNr = 0, yet the rows still carry LanguageNr 1.
        /// </summary>
        public List<CatalogTable> GetCatalogsForLang(List<CatalogTable> baseTexts, long languageNr, List<CatalogTable> textsInAddLangs) {
            long queryLanguageNr = languageNr;
            var catalogs = new List<CatalogTable>();
            var result = new List<CatalogTable>();
            if (this.ExportSettings.CatalogBaseLanguageNr == queryLanguageNr) {
                queryLanguageNr = 0L;
            }
            string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + queryLanguageNr;
            string selectQuery = "SELECT * FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + queryLanguageNr;

            this.ResetProgressBar();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery;
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery;
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        var catalog = new CatalogTable {
                            CatNo = (int)reader["KatNr"],
                            Code = (int)reader["Code"],
                            Text = (string)reader["Text"],
                            ExtKey = (string)reader["ExtKey"],
                            ParentCode = (int)reader["Unterkat1"],
                            TenantNr = (int)reader["MandNr"],
                            LanguageNr = Convert.ToInt32(languageNr),
                            LockedCatalog = (bool)reader["KatSperre"]
                        };
                        catalogs.Add(catalog);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = countQuery;
                    this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                    command.CommandText = selectQuery;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read()) {
                        var catalog = new CatalogTable {
                            CatNo = Convert.ToInt32(reader["KATNR"]),
                            Text = reader["TEXT"].ToString(),
                            Code = Convert.ToInt32(reader["CODE"]),
                            ExtKey = reader["EXTKEY"].ToString(),
                            ParentCode = Convert.ToInt32(reader["UNTERKAT1"]),
                            TenantNr = Convert.ToInt32(reader["MANDNR"]),
                            LanguageNr = Convert.ToInt32(languageNr),
                            LockedCatalog = Convert.ToBoolean(((byte[])reader["KATSPERRE"])[0])
                        };
                        catalogs.Add(catalog);
                        this.StepProgressBar();
                    }
                    reader.Close();
                    connection.Close();
                }
            }

            this.ResetProgressBar();
            this._progressBar.Maximum = catalogs.Count;
            foreach (CatalogTable source in catalogs) {
                var catalog = new CatalogTable();
                catalog.CatNo = source.CatNo;
                catalog.Code = source.Code;
                catalog.ParentCode = source.ParentCode;
                catalog.Text = source.Text;
                catalog.LanguageNr = source.LanguageNr;
                catalog.ExtKey = source.ExtKey;
                catalog.TenantNr = source.TenantNr;
                catalog.LockedCatalog = source.LockedCatalog;

                // queryLanguageNr is 0 exactly when the target is the catalog base language; in
                // that case the row's own text doubles as the base text.
                if (queryLanguageNr != 0L) {
                    bool baseFound = false;
                    foreach (CatalogTable baseText in baseTexts) {
                        if (source.Code == baseText.Code && source.CatNo == baseText.CatNo && source.ParentCode == baseText.ParentCode) {
                            baseFound = true;
                            catalog.TextInBaseLanguage = baseText.Text;
                        }
                    }
                    if (!baseFound) {
                        catalog.TextInBaseLanguage = string.Empty;
                    }
                } else {
                    catalog.TextInBaseLanguage = source.Text;
                }

                // External key, description and base lock flag exist only on base rows. They are
                // copied from the match even when the target language is the base language.
                foreach (CatalogTable baseText in baseTexts) {
                    if (source.Code == baseText.Code && source.CatNo == baseText.CatNo && source.ParentCode == baseText.ParentCode) {
                        catalog.ExtKeyBaseLang = baseText.ExtKeyBaseLang;
                        catalog.Description = baseText.Description;
                        catalog.LockedCatalogInBaseLanguage = baseText.LockedCatalogInBaseLanguage;
                    }
                }

                catalog.TextInAddLang = this.GetCatalogTextInAddLangs(source, textsInAddLangs);

                result.Add(catalog);
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Catalog counterpart of GetTextsForAddLangs: one connection and one count and select per
        /// additional language, returning lookup rows with the key fields, text and language. The
        /// explicit column list fixes the positions that the Oracle branch reads by index: 0 KatNr,
        /// 1 Text, 2 Code, 3 ExtKey, 4 Unterkat1, 5 MandNr, 6 SpracheNr.
        /// </summary>
        public List<CatalogTable> GetCatalogsForAddLangs() {
            var catalogs = new List<CatalogTable>();
            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (int languageNr in this.AdditionalLanguagesNumbers) {
                        string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + languageNr;
                        string selectQuery = "SELECT KatNr, Text, Code, ExtKey, Unterkat1, MandNr, SpracheNr FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + languageNr;
                        this.ResetProgressBar();
                        command.CommandText = countQuery;
                        this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                        command.CommandText = selectQuery;
                        SqlDataReader reader = command.ExecuteReader();
                        while (reader.Read()) {
                            var catalog = new CatalogTable {
                                CatNo = (int)reader["KatNr"],
                                Code = (int)reader["Code"],
                                Text = (string)reader["Text"],
                                ExtKey = (string)reader["ExtKey"],
                                ParentCode = (int)reader["Unterkat1"],
                                TenantNr = (int)reader["MandNr"],
                                LanguageNr = (int)reader["SpracheNr"]
                            };
                            catalogs.Add(catalog);
                            this.StepProgressBar();
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (int languageNr in this.AdditionalLanguagesNumbers) {
                        string countQuery = "SELECT COUNT (*) FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + languageNr;
                        string selectQuery = "SELECT KatNr, Text, Code, ExtKey, Unterkat1, MandNr, SpracheNr FROM " + this.TablePrefix + "_KA WHERE SpracheNr = " + languageNr;
                        this.ResetProgressBar();
                        command.CommandText = countQuery;
                        this._progressBar.Maximum = Convert.ToInt64(command.ExecuteScalar());
                        command.CommandText = selectQuery;
                        OracleDataReader reader = command.ExecuteReader();
                        while (reader.Read()) {
                            var catalog = new CatalogTable {
                                CatNo = (int)reader.GetDecimal(0),
                                Text = reader.GetString(1),
                                Code = (int)reader.GetDecimal(2),
                                ExtKey = reader.GetString(3),
                                ParentCode = (int)reader.GetDecimal(4),
                                TenantNr = (int)reader.GetDecimal(5),
                                LanguageNr = (int)reader.GetDecimal(6)
                            };
                            catalogs.Add(catalog);
                            this.StepProgressBar();
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            return catalogs;
        }

        /// <summary>
        /// Finds the base catalog values with no row of the same catalog number, code and parent
        /// code in textsLang. Each becomes a placeholder for languageNr with an empty translation
        /// and external key, the base text and description, and the additional-language dictionary
        /// shared with the base row.
        /// </summary>
        public List<CatalogTable> GetCatalogsWithoutTransForLang(List<CatalogTable> textsLang, List<CatalogTable> baseTexts, List<CatalogTable> textsInAddLangs, long languageNr) {
            var result = new List<CatalogTable>();
            this.ResetProgressBar();
            this._progressBar.Maximum = baseTexts.Count;

            for (int baseIndex = 0; baseIndex < baseTexts.Count; baseIndex++) {
                bool translated = false;
                for (int index = 0; index < textsLang.Count; index++) {
                    if (baseTexts[baseIndex].CatNo == textsLang[index].CatNo &&
                        baseTexts[baseIndex].Code == textsLang[index].Code &&
                        baseTexts[baseIndex].ParentCode == textsLang[index].ParentCode) {
                        translated = true;
                    }
                }

                if (!translated) {
                    var catalog = new CatalogTable {
                        CatNo = baseTexts[baseIndex].CatNo,
                        Code = baseTexts[baseIndex].Code,
                        ParentCode = baseTexts[baseIndex].ParentCode,
                        ExtKeyBaseLang = baseTexts[baseIndex].ExtKeyBaseLang,
                        ExtKey = string.Empty,
                        TenantNr = baseTexts[baseIndex].TenantNr,
                        Description = baseTexts[baseIndex].Description,
                        Text = string.Empty,
                        TextInBaseLanguage = baseTexts[baseIndex].Text,
                        LanguageNr = (int)languageNr,
                        TextInAddLang = baseTexts[baseIndex].TextInAddLang
                    };
                    result.Add(catalog);
                }
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Builds the Catalog rows. Additional-language rows and base rows are loaded once; then
        /// each target language adds its translated rows, its placeholders, or both, depending on
        /// the options. 'Only without translations' takes precedence over 'only with translations',
        /// and with neither option both sets are exported.
        /// </summary>
        public List<CatalogTable> GetCatalogsForCsv() {
            string languages = JoinLanguages(this.TargetLanguagesNumbers, ", ");
            this._textBlock.Text = "Please wait... \nPreparing texts from the 'Catalog Table' database for the selected language(s)";

            var result = new List<CatalogTable>();
            var textsInAddLangs = new List<CatalogTable>();
            if (this.AdditionalLanguagesNumbers.Count != 0) {
                this.LogInfo.AppendLine("Exporting texts from 'CATALOGUE' for additional language(s):");
                textsInAddLangs = this.GetCatalogsForAddLangs();
            }
            this.LogInfo.AppendLine("Exporting texts from 'CATALOGUE' for language(s): " + languages);

            List<CatalogTable> baseTexts = this.GetCatalogsForBaseLang(textsInAddLangs);
            foreach (int languageNr in this.TargetLanguagesNumbers) {
                List<CatalogTable> langTexts = this.GetCatalogsForLang(baseTexts, languageNr, textsInAddLangs);
                List<CatalogTable> withoutTranslations = this.GetCatalogsWithoutTransForLang(langTexts, baseTexts, textsInAddLangs, languageNr);
                if (this.Options.ExportTextsWithoutTranslations) {
                    result.AddRange(withoutTranslations);
                } else {
                    result.AddRange(langTexts);
                    if (!this.Options.ExportTextsWithTranslations) {
                        result.AddRange(withoutTranslations);
                    }
                }
                // The lock filter runs over the whole accumulated result after every language, so
                // the rows of earlier languages pass through it again.
                if (this.Options.ExcludeLockedCatalogs) {
                    result = CatalogTable.ExcludeLockedCatalogs(result);
                }
            }
            return result;
        }

        #endregion CATALOGS

        #region DESIGNER

        /// <summary>
        /// Loads the designer texts for one designer LangId with a single SQL Server query and
        /// merges rows that differ only in usage. The query is a UNION. The first SELECT returns
        /// standard texts with their default text and translation. The second returns texts
        /// overridden per configuration in PORTAL_TEXT_CUSTOM, where the langid -1 row supplies the
        /// default text. Both SELECTs must keep the same column order, because the reader maps
        /// columns by position.
        /// </summary>
        public List<Designer> GetDesignerTexts(long languageId, List<Designer.UsageWeb> textsUsedInWeb) {
            var texts = new List<Designer>();
            var query = new StringBuilder();

            query.Append("SELECT ");
            query.Append("PORTAL_TEXTGROUP.textgroupid,");
            query.Append("PORTAL_TEXTGROUP.name,");
            query.Append("PORTAL_TEXTGROUP_ENTRY.nr,");
            query.Append("PORTAL_TEXT.textid,");
            // A TruncateTextAt of -1 or less means no truncation. Otherwise SUBSTRING(x,1,n) keeps
            // the first n characters; for example, n = 50 keeps characters 1 to 50.
            if (this.ExportSettings.TruncateTextAt > -1) {
                query.Append(string.Format("SUBSTRING(PORTAL_TEXT.default_text,1,{0}),", this.ExportSettings.TruncateTextAt));
                query.Append(string.Format("SUBSTRING(PORTAL_TEXT_LANG.text,1,{0}),", this.ExportSettings.TruncateTextAt));
            } else {
                query.Append("PORTAL_TEXT.default_text,");
                query.Append("PORTAL_TEXT_LANG.text,");
            }
            query.Append("PORTAL_TEXTGROUP.configid,");
            query.Append("PORTAL_CONFIG.name,");
            // These two NULLs hold positions 8 and 9, which the second SELECT fills with the
            // custom configuration id and name.
            query.Append("null,");
            query.Append("null,");
            query.Append("PORTAL_TEXTGROUP.verticalid,");
            if (this.ExportSettings.TruncateMeaningAt > -1) {
                query.Append(string.Format("SUBSTRING(PORTAL_TEXT.meaning,1,{0}),", this.ExportSettings.TruncateMeaningAt));
            } else {
                query.Append("PORTAL_TEXT.meaning,");
            }
            query.Append("PORTAL_TEXTUSAGE_EX.src,");
            query.Append("PORTAL_TEXTUSAGE_EX.name,");
            query.Append("PORTAL_TEXTUSAGE_EX.addinfo");

            // Columns from position 15 on hold one text per additional LangId, aliased l<id>.
            // Without additional languages, one extra column for the target language itself is
            // added; the reader never reads it.
            if (this.DesignerAddLanguagesIds.Count != 0) {
                foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                    if (this.ExportSettings.TruncateTextAt > -1) {
                        query.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", addLanguageId, this.ExportSettings.TruncateTextAt));
                    } else {
                        query.Append(",l" + addLanguageId + ".text");
                    }
                }
            } else if (this.ExportSettings.TruncateTextAt > -1) {
                query.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", languageId, this.ExportSettings.TruncateTextAt));
            } else {
                query.Append(",l" + languageId + ".text");
            }

            query.Append(" FROM PORTAL_TEXTGROUP ");
            query.Append("INNER JOIN PORTAL_TEXTGROUP_ENTRY ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid ");
            query.Append("INNER JOIN PORTAL_TEXT ON PORTAL_TEXTGROUP_ENTRY.textid = PORTAL_TEXT.textid AND (PORTAL_TEXT.is_sealed is null or PORTAL_TEXT.is_sealed = 0) ");
            query.Append("INNER JOIN PORTAL_CONFIG ON PORTAL_TEXTGROUP.configid = PORTAL_CONFIG.configid ");
            // The translation join is a left outer join, so texts without a translation still
            // appear, with an empty column 5. The later filters use that column to tell translated
            // texts from untranslated ones.
            query.Append("LEFT OUTER JOIN PORTAL_TEXT_LANG ON PORTAL_TEXT.textid = PORTAL_TEXT_LANG.textid AND PORTAL_TEXT_LANG.langid = " + languageId);
            // Each usage row of a text produces a separate result row; the reader below folds
            // those rows into one Usage string.
            query.Append("LEFT OUTER JOIN PORTAL_TEXTUSAGE_EX ON PORTAL_TEXTUSAGE_EX.textgroupid = PORTAL_TEXTGROUP.textgroupid AND PORTAL_TEXTUSAGE_EX.textid = PORTAL_TEXTGROUP_ENTRY.nr ");

            // Each additional language gets its own aliased join; for example, LangId 3 becomes
            // PORTAL_TEXT_LANG l3 joined on langid = 3.
            if (this.DesignerAddLanguagesIds.Count != 0) {
                foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                    query.Append(" LEFT OUTER JOIN PORTAL_TEXT_LANG l" + addLanguageId + " ON PORTAL_TEXT.textid = l" + addLanguageId + ".textid AND l" + addLanguageId + ".langid = " + addLanguageId);
                }
            } else {
                query.Append(" LEFT OUTER JOIN PORTAL_TEXT_LANG l" + languageId + " ON PORTAL_TEXT.textid = l" + languageId + ".textid AND l" + languageId + ".langid = " + languageId);
            }

            // With one configuration the filter is an equality test; otherwise it is an IN list,
            // such as IN (1,105).
            List<int> configIds = this.ExportSettings.DesignerConfigurations.Keys.ToList();
            if (this.ExportSettings.DesignerConfigurations.Count == 1) {
                query.Append(" WHERE portal_textgroup.configid = " + configIds[0]);
            } else {
                query.Append(" WHERE portal_textgroup.configid IN (" + string.Join(",", configIds) + ")");
            }

            // Four selected verticals mean no filter. Two or three add OR conditions on
            // verticalid, and any other count adds no vertical condition.
            List<int> verticals = this.ExportSettings.DesignerVerticals;
            if (verticals.Count != 4) {
                if (verticals.Count == 2) {
                    query.Append(" AND (portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + ")");
                }
                if (verticals.Count == 3) {
                    query.Append(" AND (portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + " OR portal_textgroup.verticalid = " + verticals[2] + ")");
                }
            }

            // Second half of the UNION, for configuration-specific texts. Here the configuration
            // filter sits in the join on ct rather than in a WHERE clause, so this half has a
            // WHERE only when a vertical filter applies.
            query.Append(" UNION ");
            query.Append("SELECT ");
            query.Append("PORTAL_TEXTGROUP.textgroupid,");
            query.Append("PORTAL_TEXTGROUP.name,");
            query.Append("PORTAL_TEXTGROUP_ENTRY.nr,");
            query.Append("PORTAL_TEXT.textid,");
            if (this.ExportSettings.TruncateTextAt > -1) {
                query.Append(string.Format("SUBSTRING(ct.text,1,{0}),", this.ExportSettings.TruncateTextAt));
                query.Append(string.Format("SUBSTRING(PORTAL_TEXT_CUSTOM.text,1,{0}),", this.ExportSettings.TruncateTextAt));
            } else {
                query.Append("ct.text,");
                query.Append("PORTAL_TEXT_CUSTOM.text,");
            }
            query.Append("PORTAL_TEXTGROUP.configid,");
            query.Append("PORTAL_CONFIG.name,");
            // Filled only in this half. The first half returns NULL here, which the reader turns
            // into an empty CustomConfigId.
            query.Append("CUSTOMCONFIG.configid,");
            query.Append("CUSTOMCONFIG.name, ");
            query.Append("PORTAL_TEXTGROUP.verticalid, ");
            if (this.ExportSettings.TruncateMeaningAt > -1) {
                query.Append(string.Format("SUBSTRING(PORTAL_TEXT.meaning,1,{0}),", this.ExportSettings.TruncateMeaningAt));
            } else {
                query.Append("PORTAL_TEXT.meaning,");
            }
            query.Append("PORTAL_TEXTUSAGE_EX.src,");
            query.Append("PORTAL_TEXTUSAGE_EX.name,");
            query.Append("PORTAL_TEXTUSAGE_EX.addinfo ");

            if (this.DesignerAddLanguagesIds.Count != 0) {
                foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                    if (this.ExportSettings.TruncateTextAt > -1) {
                        query.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", addLanguageId, this.ExportSettings.TruncateTextAt));
                    } else {
                        query.Append(",l" + addLanguageId + ".text");
                    }
                }
            } else if (this.ExportSettings.TruncateTextAt > -1) {
                query.Append(string.Format(",SUBSTRING(l{0}.text,1,{1})", languageId, this.ExportSettings.TruncateTextAt));
            } else {
                query.Append(",l" + languageId + ".text");
            }

            query.Append(" FROM PORTAL_TEXTGROUP ");
            query.Append("INNER JOIN PORTAL_TEXTGROUP_ENTRY ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid ");
            query.Append("INNER JOIN PORTAL_TEXT ON PORTAL_TEXTGROUP_ENTRY.textid = PORTAL_TEXT.textid AND (PORTAL_TEXT.is_sealed is null or PORTAL_TEXT.is_sealed = 0) ");
            query.Append("INNER JOIN PORTAL_CONFIG ON PORTAL_TEXTGROUP.configid = PORTAL_CONFIG.configid ");
            if (this.ExportSettings.DesignerConfigurations.Count == 1) {
                query.Append("INNER JOIN PORTAL_TEXT_CUSTOM ct ON PORTAL_TEXT.textid = ct.textid AND ct.langid = -1 AND (ct.is_sealed is null or ct.is_sealed = 0) AND ct.configid = " + configIds[0]);
            } else {
                query.Append("INNER JOIN PORTAL_TEXT_CUSTOM ct ON PORTAL_TEXT.textid = ct.textid AND ct.langid = -1 AND (ct.is_sealed is null or ct.is_sealed = 0) AND ct.configid IN (" + string.Join(",", configIds) + ")");
            }
            query.Append(" LEFT OUTER JOIN PORTAL_TEXTUSAGE_EX ON PORTAL_TEXTUSAGE_EX.textgroupid = PORTAL_TEXTGROUP.textgroupid AND PORTAL_TEXTUSAGE_EX.textid = PORTAL_TEXTGROUP_ENTRY.nr ");
            // The translation of a custom text is taken from the same configuration as its
            // default-text row ct.
            query.Append("LEFT OUTER JOIN PORTAL_TEXT_CUSTOM ON PORTAL_TEXT.textid = PORTAL_TEXT_CUSTOM.textid AND PORTAL_TEXT_CUSTOM.langid = " + languageId + " AND PORTAL_TEXT_CUSTOM.configid = ct.configid ");
            query.Append("LEFT OUTER JOIN PORTAL_CONFIG CUSTOMCONFIG ON ct.configid = CUSTOMCONFIG.configid ");

            if (this.DesignerAddLanguagesIds.Count != 0) {
                foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                    query.Append(" LEFT OUTER JOIN PORTAL_TEXT_CUSTOM l" + addLanguageId + " ON PORTAL_TEXT.textid = l" + addLanguageId + ".textid AND l" + addLanguageId + ".langid = " + addLanguageId + "AND l" + addLanguageId + ".configid = ct.configid");
                }
            } else {
                query.Append(" LEFT OUTER JOIN PORTAL_TEXT_CUSTOM l" + languageId + " ON PORTAL_TEXT.textid = l" + languageId + ".textid AND l" + languageId + ".langid = " + languageId + "AND l" + languageId + ".configid = ct.configid");
            }

            if (verticals.Count != 4) {
                if (verticals.Count == 2) {
                    query.Append(" WHERE portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1]);
                }
                if (verticals.Count == 3) {
                    query.Append(" WHERE portal_textgroup.verticalid = " + verticals[0] + " OR portal_textgroup.verticalid = " + verticals[1] + " OR portal_textgroup.verticalid = " + verticals[2]);
                }
            }

            // The designer database is always read through SqlConnection.
            using (var connection = new SqlConnection(this.DesignerConnectionString)) {
                SqlCommand command = connection.CreateCommand();
                command.Connection.Open();
                command.CommandText = query.ToString();
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read()) {
                    // Column positions: 0 group id, 1 group name, 2 entry number, 3 text id, 4
                    // default text, 5 translation, 6 config id, 7 config name, 8 and 9 custom
                    // config id and name, 10 vertical, 11 meaning, 12 to 14 usage source, name and
                    // extra info. ToString turns NULL columns into empty strings, while the direct
                    // int casts expect non-null integer columns.
                    var text = new Designer {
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

                    // Usage counts come from the web usage list. An entry for the whole group
                    // (empty Nr) sets the count first, and an entry for this exact entry number
                    // overrides it; for example, a group count of 4 and an entry count of 1 give
                    // Count 1. Without any usage list Count is -1, and that value reaches the
                    // UsageWebInstallation column.
                    if (textsUsedInWeb.Count > 0) {
                        foreach (Designer.UsageWeb usage in textsUsedInWeb) {
                            if (usage.TextGroupId == text.TextGroupId && usage.Nr == string.Empty) {
                                text.Count = usage.Count;
                                break;
                            }
                        }
                        foreach (Designer.UsageWeb usage in textsUsedInWeb) {
                            if (usage.TextGroupId == text.TextGroupId && usage.Nr == text.Nr.ToString()) {
                                text.Count = usage.Count;
                                break;
                            }
                        }
                    } else {
                        text.Count = -1;
                    }

                    // The target language number is looked up from the LangId. FirstOrDefault
                    // gives the type's default value when no language matches.
                    text.LanguageNr = (int)this.ExportSettings.AllLanguages
                        .Where(language => language.LangId == languageId)
                        .Select(language => language.LanguageNr)
                        .FirstOrDefault();

                    // Additional-language texts are keyed by designer LangId, not by language
                    // number, which is how WriteDataToCsvFile reads them.
                    if (this.DesignerAddLanguagesIds.Count != 0) {
                        int column = 15;
                        text.TextInAddLang = new Dictionary<int, string>();
                        foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                            text.TextInAddLang.Add(addLanguageId, reader[column].ToString());
                            column++;
                        }
                    }

                    // Rows count as the same text when both the entry number and the text id
                    // match; if several stored rows match, the last one is used. Such repeats come
                    // from several usage rows, or from a standard and a custom row sharing both
                    // keys. They only extend the Usage string of the row already stored.
                    bool exists = false;
                    int existingIndex = 0;
                    for (int index = 0; index < texts.Count; index++) {
                        if (texts[index].Nr == text.Nr & texts[index].TextId == text.TextId) {
                            exists = true;
                            existingIndex = index;
                        }
                    }

                    // Merged usage is appended as '; name (src, addinfo)', or as '; name (src)'
                    // when there is no extra info. For example, usages Form1/Web and then
                    // Form2/Web give 'Form1 (Web); Form2 (Web)'.
                    if (exists) {
                        if (text.UsageAddInfo != string.Empty) {
                            texts[existingIndex].Usage = texts[existingIndex].Usage + "; " + text.UsageName + " (" + text.UsageSrc + ", " + text.UsageAddInfo + ")";
                        } else {
                            texts[existingIndex].Usage = texts[existingIndex].Usage + "; " + text.UsageName + " (" + text.UsageSrc + ")";
                        }
                    } else {
                        // A first row with no usage name gets an empty Usage.
                        if (text.UsageName != string.Empty) {
                            if (text.UsageAddInfo != string.Empty) {
                                text.Usage = text.UsageName + " (" + text.UsageSrc + ", " + text.UsageAddInfo + ")";
                            } else {
                                text.Usage = text.UsageName + " (" + text.UsageSrc + ")";
                            }
                        } else {
                            text.Usage = string.Empty;
                        }
                        texts.Add(text);
                    }
                }
                reader.Close();
                connection.Close();
            }
            return texts;
        }

        /// <summary>
        /// Keeps the designer texts whose translation column is not empty.
        /// </summary>
        public List<Designer> GetDesignerTextsForLang(List<Designer> designerTexts) {
            var result = new List<Designer>();
            this.ResetProgressBar();
            this._progressBar.Maximum = designerTexts.Count;
            foreach (Designer text in designerTexts) {
                if (text.LangText != string.Empty) {
                    result.Add(text);
                }
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Keeps the texts whose translation is exactly empty; whitespace-only translations are not
        /// included.
        /// </summary>
        public List<Designer> GetDesignerTextsForLangWithoutTranslations(List<Designer> designerTexts) {
            var result = new List<Designer>();
            this.ResetProgressBar();
            this._progressBar.Maximum = designerTexts.Count;
            foreach (Designer text in designerTexts) {
                if (text.LangText == string.Empty) {
                    result.Add(text);
                }
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Keeps the texts whose translation has non-whitespace content, so whitespace-only
        /// translations count as untranslated.
        /// </summary>
        public List<Designer> GetDesignerTextsForLangWithTranslations(List<Designer> designerTexts) {
            var result = new List<Designer>();
            this.ResetProgressBar();
            this._progressBar.Maximum = designerTexts.Count;
            foreach (Designer text in designerTexts) {
                if (text.LangText.Trim() != string.Empty) {
                    result.Add(text);
                }
                this.StepProgressBar();
            }
            return result;
        }

        /// <summary>
        /// Builds the Designer rows. It loads the web usage counts if the usage table exists,
        /// queries every target LangId, concatenates the results and applies the translation
        /// filter. 'Only without translations' is checked first, so it wins when both options are
        /// set; with neither option every text is exported.
        /// </summary>
        public List<Designer> GetDesignerForCsv() {
            string languages = JoinLanguages(this.TargetLanguagesNumbers, ", ");
            this._textBlock.Text = "Please wait... \nPreparing texts from the 'Designer' database for the selected language(s)";
            this.LogInfo.AppendLine("Exporting texts from 'DESIGNER' for language(s): " + languages);

            List<Designer> result;
            var textsUsedInWeb = new List<Designer.UsageWeb>();
            if (Designer.PortalApplicationTextUsageExists(this.DesignerConnectionString)) {
                textsUsedInWeb = Designer.GetTextGroupIds(this.DesignerConnectionString);
            }

            var allTexts = new List<Designer>();
            foreach (int languageId in this.DesignerLanguagesIds) {
                allTexts.AddRange(this.GetDesignerTexts(languageId, textsUsedInWeb));
            }

            if (this.Options.ExportTextsWithoutTranslations) {
                this.LogInfo.AppendLine("Exporting texts from 'DESIGNER' for language(s): " + languages + " without translations");
                result = this.GetDesignerTextsForLangWithoutTranslations(allTexts);
            } else if (this.Options.ExportTextsWithTranslations) {
                this.LogInfo.AppendLine("Exporting texts from 'DESIGNER' for language(s): " + languages + " with translations");
                result = this.GetDesignerTextsForLangWithTranslations(allTexts);
            } else {
                result = allTexts;
            }
            return result;
        }

        #endregion DESIGNER

        #region WRITE

        /// <summary>
        /// Formats all collected rows as tab-separated lines in one list, then writes them in
        /// UTF-16 (Encoding.Unicode), overwriting the export file. Each row has the 22 fixed header
        /// columns, then one column per additional language; designer rows add three trailing
        /// columns. Returns false when the write is cancelled or the file cannot be opened or
        /// written, and handles the messages and buttons for those cases itself.
        /// </summary>
        private bool WriteDataToCsvFile(IEnumerable<TextTable> texts, IEnumerable<CatalogTable> catalogs, IEnumerable<Designer> designer) {
            this._textBlock.Text = "Please wait... \nExporting texts to file";
            this.LogInfo.AppendLine(string.Format("Exporting texts to file:\n{0}", this.ExportFile));

            bool success = true;
            var lines = new List<string>();
            // 22 fixed columns. Each row type fills its own subset and leaves the rest empty, so
            // the columns line up across Core, Catalog and Designer rows.
            string header = "Type\tDefaultText\tLanguageNo\tText\tContext\tUsage\tTextId\tTextgroupname\tNo\tCustomconfigname\tCustomconfigId\tConfigname\tConfigId\tCatBaseLangNo\tCatNo\tCode\tUcode\tExtKeyBaseLang\tExtKey\tTenantNo\tTextStNo\tTextINo";
            // Additional language columns are titled 'name (number)', in the order of
            // ExportSettings.AdditionalLanguages.
            if (this.ExportSettings.AdditionalLanguages.Count > 0) {
                foreach (LanguageTable language in this.ExportSettings.AdditionalLanguages) {
                    header = header + "\t" + language.LanguageName + " (" + language.LanguageNr + ")";
                }
            }
            // Only designer rows fill these last three columns; Core and Catalog lines end before
            // them.
            header += "\tUsageWebInstallation\tTextgroupid\tVerticalId";
            lines.Add(header);

            if (texts != null) {
                foreach (TextTable text in texts) {
                    string baseText = EscapeCell(text.TextInBaseLang);
                    string translation = EscapeCell(text.Text);
                    string context = string.Empty;
                    if (!string.IsNullOrEmpty(text.TextOfPredecessor)) {
                        context = EscapeCell(text.TextOfPredecessor);
                    }
                    // In usage notes, tabs are escaped but CR and LF are removed rather than
                    // escaped, and the text object itself is updated.
                    if (!string.IsNullOrWhiteSpace(text.DataModelInfo)) {
                        text.DataModelInfo = text.DataModelInfo.Replace("\t", "#tab#").Replace("\r", "").Replace("\n", "");
                    }
                    if (!string.IsNullOrWhiteSpace(text.FieldHelpInfo)) {
                        text.FieldHelpInfo = text.FieldHelpInfo.Replace("\t", "#tab#").Replace("\r", "").Replace("\n", "");
                    }

                    // Core layout: type, base text, language, translation, predecessor as context,
                    // and data-model plus field-help note as usage. Then come 13 empty designer
                    // and catalog columns, followed by tenant, TextStNo and TextINo.
                    string line = string.Join("\t", new[] {
                        "Core",
                        baseText,
                        text.LanguageNr.ToString(),
                        translation,
                        context,
                        text.DataModelInfo + text.FieldHelpInfo,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                        text.TenantNr.ToString(),
                        text.TextStNo.ToString(),
                        text.TextINo.ToString()
                    });

                    if (this.ExportSettings.AdditionalLanguages.Count > 0) {
                        foreach (LanguageTable language in this.ExportSettings.AdditionalLanguages) {
                            // GetTextInAddLangs stores a key for every additional language number,
                            // so each column finds its value.
                            line = line + "\t" + EscapeCell(text.TextInAddLang[Convert.ToInt32(language.LanguageNr)]);
                        }
                    }
                    lines.Add(line);
                }
            }

            if (catalogs != null) {
                foreach (CatalogTable catalog in catalogs) {
                    string baseText = EscapeCell(catalog.TextInBaseLanguage);
                    string translation = EscapeCell(catalog.Text);
                    // Database-independent exports keep the external key and set the code to zero;
                    // otherwise the code is kept and the external key is blanked. The catalog
                    // object itself is changed.
                    if (this.Options.DatabaseIndependent) {
                        catalog.Code = 0;
                    } else {
                        catalog.ExtKey = string.Empty;
                    }

                    // Catalog layout: the description goes into the Context column, CatBaseLangNo
                    // is the configured catalog base language, and ParentCode fills Ucode.
                    string line = string.Join("\t", new[] {
                        "Catalog",
                        baseText,
                        catalog.LanguageNr.ToString(),
                        translation,
                        EscapeCell(catalog.Description ?? string.Empty),
                        string.Empty, string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty,
                        this.ExportSettings.CatalogBaseLanguageNr.ToString(),
                        catalog.CatNo.ToString(),
                        catalog.Code.ToString(),
                        catalog.ParentCode.ToString(),
                        catalog.ExtKeyBaseLang,
                        catalog.ExtKey.Trim(),
                        catalog.TenantNr.ToString(),
                        string.Empty,
                        string.Empty
                    });

                    if (this.ExportSettings.AdditionalLanguages.Count > 0) {
                        foreach (LanguageTable language in this.ExportSettings.AdditionalLanguages) {
                            line = line + "\t" + EscapeCell(catalog.TextInAddLang[Convert.ToInt32(language.LanguageNr)]);
                        }
                    }
                    lines.Add(line);
                }
            }

            if (designer != null) {
                foreach (Designer text in designer) {
                    string defaultText = EscapeCell(text.DefaultText);
                    string translation = EscapeCell(text.LangText);
                    string usage = EscapeCell(text.Usage);
                    string meaning = EscapeCell(text.Meaning);
                    // The text group name is exported only in database-independent mode.
                    if (!this.Options.DatabaseIndependent) {
                        text.TextGroupName = string.Empty;
                    }

                    // Designer layout: meaning as context, usage, text id, group name, entry
                    // number, and configuration names and ids, followed by nine empty catalog and
                    // Core columns.
                    string line = string.Join("\t", new[] {
                        "Designer",
                        defaultText,
                        text.LanguageNr.ToString(),
                        translation,
                        meaning,
                        usage,
                        text.TextId.ToString(),
                        text.TextGroupName,
                        text.Nr.ToString(),
                        text.CustomConfigName,
                        text.CustomConfigId,
                        text.ConfigName,
                        text.ConfigId.ToString(),
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty
                    });

                    // The keys here are designer LangIds, taken in the order of
                    // DesignerAddLanguagesIds.
                    if (this.DesignerAddLanguagesIds.Count > 0) {
                        foreach (int addLanguageId in this.DesignerAddLanguagesIds) {
                            line = line + "\t" + EscapeCell(text.TextInAddLang[Convert.ToInt32(addLanguageId)]);
                        }
                    }
                    // Web usage count, group id and vertical fill the last three header columns.
                    line = line + "\t" + text.Count + "\t" + text.TextGroupId + "\t" + text.VerticalId;
                    lines.Add(line);
                }
            }

            // The outer catch handles failures to open or write the file; the inner one handles a
            // cancel while lines are being written.
            try {
                using (var writer = new StreamWriter(this.ExportFile, false, Encoding.Unicode)) {
                    try {
                        this.ResetProgressBar();
                        this._progressBar.Maximum = lines.Count;
                        foreach (string line in lines) {
                            writer.WriteLine(line);
                            this.StepProgressBar();
                        }
                        writer.Close();
                    } catch (CancelException ex) {
                        // A cancel keeps the lines written so far, flushed into the file, disables
                        // both buttons and returns false.
                        writer.Flush();
                        writer.Close();
                        success = false;
                        MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                        this._progressBar.Value = 0d;
                        this._buttonExport.IsEnabled = false;
                        this._cancelExport.IsEnabled = false;
                    }
                }
            } catch (Exception ex) {
                this._progressBar.Value = 0d;
                success = false;
                MessageBox.Show(ex.Message, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                this._cancelExport.IsEnabled = false;
                this._buttonExport.IsEnabled = true;
                this._textBlock.Text = string.Empty;
                if (this._grayButtonDeleg != null) {
                    this._grayButtonDeleg(true);
                }
            }
            return success;
        }

        #endregion WRITE

        #region EVENTS

        /// <summary>
        /// Throws instead of setting a flag. The exception surfaces in whichever loop is pumping
        /// the dispatcher at that moment, such as the wait in StepProgressBar, and Export or
        /// WriteDataToCsvFile catches it as CancelException.
        /// </summary>
        private void CancelExportClick(object sender, RoutedEventArgs e) {
            throw new CancelException("Export canceled by the user.");
        }

        /// <summary>
        /// Rebuilds ExportSettings from the start page and export pages 1 to 3 on every visibility
        /// change, so each return to this page picks up edited choices. It then resets the controls
        /// for a new run.
        /// </summary>
        private void Page4ExportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            this.ExportSettings = TranslationTool.ExportTexts.ExportSettings.GetExportSettings(
                this.GetPage<StartPage>(),
                this.GetPage<Page1Export>(),
                this.GetPage<Page2Export>(),
                this.GetPage<Page3ExportToCsv>());

            if (this.ExportDesigner) {
                this.GetDesignerLanguageIds();
            }
            if (this.ExportTexts) {
                this.TextBaseLanguageNr = Convert.ToInt32(this.ExportSettings.TextTableBaseLanguage.LanguageNr);
                // With 'only texts with translations' the text base language becomes 0, so
                // GetTextsForBaseLang reads the language 0 rows instead of the selected base
                // language.
                if (this.ExportSettings.ExportOptions.ExportTextsWithTranslations) {
                    this.TextBaseLanguageNr = 0;
                }
            }

            this._buttonExport.IsEnabled = true;
            this._textBlock.Text = string.Empty;
            this._progressBar.Value = 0d;

            // Only configuration ids of 100 or more clear the warning; a selection made up
            // entirely of ids below 100 shows it.
            if (this.ExportDesigner) {
                bool onlyStandardConfigurations = true;
                foreach (KeyValuePair<int, string> configuration in this.ExportSettings.DesignerConfigurations) {
                    if (configuration.Key >= 100) {
                        onlyStandardConfigurations = false;
                    }
                }
                if (onlyStandardConfigurations) {
                    this._textBlock.Text = "WARNING!!!\nNo translations will be imported for the selected configuration(s)";
                }
            }
        }

        #endregion EVENTS

        #region LOG

        /// <summary>
        /// Makes a connection string printable for the log by dropping every ';'-separated part
        /// whose trimmed, lower-cased form starts with 'user id', 'password', 'uid' or 'pwd'. For
        /// example, 'Data Source=db1;User Id=u;Password=p' gives 'Data Source=db1'. Kept parts are
        /// joined with ';' unchanged, and a string with no parts gives an empty result.
        /// </summary>
        public static string GetLogFromConnectionString(string connectionString, bool isOracle) {
            string[] secretKeys = new[] { "user id", "password", "uid", "pwd" };
            string[] parts = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts == null || parts.Length == 0) {
                return string.Empty;
            }

            string result = string.Empty;
            foreach (string part in parts) {
                bool isSecret = false;
                foreach (string key in secretKeys) {
                    if (part.Trim().ToLower().StartsWith(key)) {
                        isSecret = true;
                        break;
                    }
                }
                if (!isSecret) {
                    if (!string.IsNullOrEmpty(result)) {
                        result += ";";
                    }
                    result += part;
                }
            }
            return result;
        }

        /// <summary>
        /// Opens TranslationTool.log for appending and builds the log header in LogInfo. The
        /// default location is the application folder. If a 'db' folder is found two GetParent
        /// steps up, the log goes there instead; when BaseDirectory ends with a separator, the
        /// first GetParent returns the folder itself. Any failure while probing keeps the default
        /// path. Returns false only when opening fails and the user declines to continue.
        /// </summary>
        private bool CreateLog() {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");
            try {
                DirectoryInfo baseDirectory = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (baseDirectory != null) {
                    DirectoryInfo parentDirectory = Directory.GetParent(baseDirectory.ToString());
                    if (parentDirectory != null) {
                        string dbDirectory = Path.Combine(parentDirectory.ToString(), "db");
                        if (Directory.Exists(dbDirectory)) {
                            logPath = Path.Combine(dbDirectory, "TranslationTool.log");
                        }
                    }
                }
            } catch (Exception) {
            }

            try {
                this.Log = new StreamWriter(logPath, true);
                this.AppendBasicInformationToLogFile();
            } catch (Exception ex) {
                if (MessageBox.Show(string.Format("{0}\n\n Would you like to continue export anyway?", ex.Message), "Missing required privileges to access the path ", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
                    this._buttonExport.IsEnabled = true;
                    this._cancelExport.IsEnabled = false;
                    this._textBlock.Text = string.Empty;
                    if (this._grayButtonDeleg != null) {
                        this._grayButtonDeleg(true);
                    }
                    return false;
                }
                // When the header was never built, an empty buffer is created so the export can
                // still log. Log may stay null, in which case the finally block in Export skips
                // writing.
                if (this.LogInfo == null) {
                    this.LogInfo = new StringBuilder();
                }
            }
            return true;
        }

        /// <summary>
        /// Starts a fresh LogInfo for this export. It records the time, tool version, selected
        /// sources, connection details without credentials, languages, designer configurations,
        /// truncation limits and every export option. JoinLanguages and the configuration Aggregate
        /// each need at least one entry.
        /// </summary>
        private void AppendBasicInformationToLogFile() {
            string languages = JoinLanguages(this.TargetLanguagesNumbers, ", ");

            this.LogInfo = new StringBuilder();
            this.LogInfo.AppendLine("*****" + DateTime.Now + "*****");
            this.LogInfo.AppendLine(string.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version));
            this.LogInfo.AppendLine(string.Format("Export: Text Table - {0}, Catalogs - {1}, Designer - {2}", this.ExportTexts, this.ExportCatalogs, this.ExportDesigner));
            this.LogInfo.AppendLine("CSV (Excel) as output format");

            bool isOracle = this.ExportFromOracle;
            if (this.CrmConnectionString != string.Empty) {
                this.LogInfo.AppendLine("update CRM database connection:");
                this.LogInfo.AppendLine(GetLogFromConnectionString(this.CrmConnectionString, isOracle));
                this.LogInfo.AppendLine("Table prefix: " + this.TablePrefix);
            }
            if (this.DesignerConnectionString != string.Empty) {
                this.LogInfo.AppendLine("designer database connection:");
                this.LogInfo.AppendLine(GetLogFromConnectionString(this.DesignerConnectionString, isOracle));
            }

            this.LogInfo.AppendLine("Language(s) to translate: " + languages);
            if (this.AdditionalLanguagesNumbers.Count > 0) {
                this.LogInfo.AppendLine(string.Format("Additional language(s): {0}", JoinLanguages(this.AdditionalLanguagesNumbers, "; ")));
            }

            LanguageTable textBaseLanguage = this.ExportSettings.TextTableBaseLanguage;
            if (this.ExportTexts) {
                this.LogInfo.AppendLine("Base language for 'Text Table': " + textBaseLanguage.LanguageName + " (" + textBaseLanguage.LanguageNr + ")");
            }

            if (this.ExportDesigner) {
                string configurations = this.ExportSettings.DesignerConfigurations
                    .Select(configuration => "'" + configuration.Value + " (" + configuration.Key + ")'")
                    .Aggregate((progress, next) => progress + ", " + next);
                this.LogInfo.AppendLine(string.Format("Designer configuration(s): {0}", configurations));
                if (this.ExportSettings.TruncateTextAt > -1) {
                    this.LogInfo.AppendLine("Truncate Texts at Character: " + this.ExportSettings.TruncateTextAt);
                }
                if (this.ExportSettings.TruncateMeaningAt > -1) {
                    this.LogInfo.AppendLine("Truncate Meaning at Character: " + this.ExportSettings.TruncateMeaningAt);
                }
            }

            this.LogInfo.AppendLine("Further options");
            this.LogInfo.AppendLine("Database independent: " + this.Options.DatabaseIndependent);
            this.LogInfo.AppendLine("Only export texts with translations: " + this.Options.ExportTextsWithTranslations);
            this.LogInfo.AppendLine("Only export texts without translations: " + this.Options.ExportTextsWithoutTranslations);
            this.LogInfo.AppendLine("Only export used Text Table entries: " + this.Options.ExportUsedTexts);
            this.LogInfo.AppendLine("Exclude text table entries used for on-line field help: " + this.Options.ExcludeTextsUsedForFieldHelp);
            this.LogInfo.AppendLine("Export field help in usage column: " + this.Options.ExportFieldHelpToUsage);
            this.LogInfo.AppendLine("Exclude locked catalog entries: " + this.Options.ExcludeLockedCatalogs);
        }

        #endregion LOG

        #region USAGE FILES

        /// <summary>
        /// Points the two usage-file paths at the 'db' folder beside the application folder and
        /// asks whether to continue when an option needs a missing file. With
        /// ExcludeTextsUsedForFieldHelp it returns true as soon as either file exists, without
        /// reaching the field help check. If both files are missing and the user continues, the
        /// field help check still runs. Declining disables both buttons and returns false.
        /// </summary>
        private bool CheckUsedText() {
            // GetDirectoryName on the full base path drops the trailing separator, so GetParent
            // lands on the parent of the application folder. For a base directory ending in \bin\,
            // the files are looked up in the db folder beside bin.
            string rootDirectory = Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString();
            this._mmdbstrPath = Path.Combine(rootDirectory, "db\\mm_dbstr.txt");
            this._mmfixcatnocustomPath = Path.Combine(rootDirectory, "db\\mm_fixcatno_custom.txt");

            if (this.Options.ExcludeTextsUsedForFieldHelp) {
                if (!File.Exists(this._mmdbstrPath) && !File.Exists(this._mmfixcatnocustomPath)) {
                    if (MessageBox.Show("The option 'Export only used Text Table entries' was chosen but the required files were not found.\nWould you like to continue export anyway?", "Missing files", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
                        this._buttonExport.IsEnabled = false;
                        this._cancelExport.IsEnabled = false;
                        return false;
                    }
                } else {
                    return true;
                }
            }

            if (this.Options.ExportFieldHelpToUsage) {
                if (!File.Exists(this._mmdbstrPath)) {
                    if (MessageBox.Show(string.Format("The option 'Export field help in Usage column' was chosen but the required file was not found in:\n{0}.\nWould you like to continue export anyway?", this._mmdbstrPath), "Missing 'mm_dbstr.txt' file", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
                        this._buttonExport.IsEnabled = false;
                        this._cancelExport.IsEnabled = false;
                        return false;
                    }
                } else {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Chooses the parser by the first line: a header starting with 'FieldNo' means the block
        /// format, and one starting with 'InfoArea' means one line per field. Any other header
        /// yields no usages, and an empty file makes allLines[0] throw.
        /// </summary>
        private List<TextTableUsage> ReadMmdbstrFile() {
            var usages = new List<TextTableUsage>();
            string[] allLines = File.ReadAllLines(this._mmdbstrPath);
            if (allLines[0].StartsWith("FieldNo")) {
                usages = this.ReadMmdbstrFileFieldNo(allLines);
            }
            if (allLines[0].StartsWith("InfoArea")) {
                usages = this.ReadMmdbstrFileInfoArea(allLines);
            }
            return usages;
        }

        /// <summary>
        /// Parses the block format: a separator line, a 'File ...' line describing an info area,
        /// another separator, then one line per field up to an empty line. The header line supplies
        /// the info area index and id from a '(index/id)' token and its name from the words between
        /// 'File' and the last two words. When its last word is '{stat|ino}', it also yields an
        /// info-area usage with FieldNo -1. Each field line adds a FieldHelp entry, plus a field
        /// usage when it has a text reference.
        /// </summary>
        private List<TextTableUsage> ReadMmdbstrFileFieldNo(string[] allLines) {
            var usages = new List<TextTableUsage>();
            this._fieldHelpsInfos = new List<FieldHelp>();
            this.ResetProgressBar();
            this._progressBar.Maximum = allLines.Length;

            if (allLines[0].Contains("XmlName")) {
                this._xmlNamesInFile = true;
            }

            for (int lineIndex = 0; lineIndex < allLines.Length; lineIndex++) {
                // The next two lines are read only after the current line equals the separator; a
                // separator on the last or second-to-last line would index past the array.
                if (allLines[lineIndex].Equals(FileSeparatorLine) &&
                    allLines[lineIndex + 1].StartsWith("File") &&
                    allLines[lineIndex + 2].Equals(FileSeparatorLine)) {
                    var infoAreaUsage = new TextTableUsage();
                    var infoAreaHelp = new FieldHelp();
                    List<string> words = allLines[lineIndex + 1].Split(' ').ToList();

                    foreach (string word in words) {
                        // For example, the token '(12/AB)' gives InfoAreaIndex 12 and
                        // InfoAreaNameId 'AB'.
                        if (word.StartsWith("(") && word.EndsWith(")") && word.Contains("/")) {
                            infoAreaUsage.InfoAreaNameId = word.Split('/')[1].TrimEnd(')');
                            infoAreaHelp.InfoAreaIndex = Convert.ToInt32(word.Split('/')[0].TrimStart('('));
                            infoAreaHelp.Ib = infoAreaUsage.InfoAreaNameId;
                            infoAreaHelp.FieldNr = -1;
                            infoAreaHelp.FieldName = string.Empty;
                        }
                    }

                    // Drops the last two words (the id token and the text reference) and skips
                    // word 0 ('File'). For example, 'File Sales Order (12/AB) {3|40}' yields the
                    // name 'Sales Order ' with a trailing space.
                    var nameWords = new List<string>();
                    nameWords.AddRange(words);
                    nameWords.RemoveAt(nameWords.Count - 1);
                    nameWords.RemoveAt(nameWords.Count - 1);
                    for (int wordIndex = 1; wordIndex < nameWords.Count; wordIndex++) {
                        infoAreaUsage.InfoAreaName = infoAreaUsage.InfoAreaName + nameWords[wordIndex] + " ";
                    }
                    infoAreaHelp.IbName = infoAreaUsage.InfoAreaName;

                    // '{3|40}' splits at '|' into TextStatNo 3 and TextINo 40; ToTextId04 then
                    // supplies the id used to match text table rows.
                    if (words[words.Count - 1].StartsWith("{")) {
                        string textStatNo = words[words.Count - 1].Split('|')[0].TrimStart('{');
                        string textINo = words[words.Count - 1].Split('|')[1].TrimEnd('}');
                        infoAreaUsage.TextStatNo = Convert.ToInt32(textStatNo);
                        infoAreaUsage.TextINo = Convert.ToInt32(textINo);
                        infoAreaUsage.TextId04 = infoAreaUsage.ToTextId04;
                        infoAreaUsage.FieldNo = -1L;
                        infoAreaUsage.DataModel = infoAreaUsage.BuildUsage();
                        usages.Add(infoAreaUsage);
                    }

                    // Skips the three header lines. The field loop below runs to the next empty
                    // line; the outer loop then resumes right after the header and passes over the
                    // field lines, because none of them equals the separator.
                    lineIndex += 3;
                    for (int fieldLine = lineIndex; fieldLine < allLines.Length; fieldLine++) {
                        if (string.IsNullOrEmpty(allLines[fieldLine])) {
                            break;
                        }

                        // Field line columns: 0 is the field number and 1 the field name; the text
                        // reference comes last, followed by the XML name when the header announced
                        // one.
                        List<string> fields = allLines[fieldLine].Split(';').ToList();
                        var fieldHelp = new FieldHelp {
                            Ib = infoAreaHelp.Ib,
                            IbName = infoAreaHelp.IbName,
                            FieldNr = Convert.ToInt32(fields[0].Trim()),
                            FieldName = fields[1].Trim(),
                            InfoAreaIndex = infoAreaHelp.InfoAreaIndex
                        };
                        if (this._xmlNamesInFile) {
                            fieldHelp.XmlName = fields[fields.Count - 1].Trim();
                        }
                        this._fieldHelpsInfos.Add(fieldHelp);

                        string textReference = this._xmlNamesInFile ? fields[fields.Count - 2].Trim() : fields[fields.Count - 1].Trim();
                        // Fields without a text reference still get a FieldHelp entry, but no
                        // usage.
                        if (!string.IsNullOrEmpty(textReference)) {
                            string textStatNo = textReference.Split('|')[0].TrimStart('{');
                            string textINo = textReference.Split('|')[1].TrimEnd('}');
                            var fieldUsage = new TextTableUsage {
                                InfoAreaName = infoAreaUsage.InfoAreaName,
                                InfoAreaNameId = infoAreaUsage.InfoAreaNameId,
                                FieldNo = Convert.ToInt32(fields[0].Trim()),
                                TextStatNo = Convert.ToInt32(textStatNo),
                                TextINo = Convert.ToInt32(textINo)
                            };
                            fieldUsage.DataModel = fieldUsage.BuildUsage();
                            fieldUsage.TextId04 = fieldUsage.ToTextId04;
                            usages.Add(fieldUsage);
                        }
                    }
                }
                this.StepProgressBar();
            }
            return usages;
        }

        /// <summary>
        /// Parses the flat format, starting at the third line, where each line is
        /// 'id;fieldNr;name;...;reference[;xml]'. A line with field number -1 opens an info area
        /// and supplies the name used by the field lines that follow. Every line becomes a
        /// FieldHelp entry, and a line whose reference starts with '{' also becomes a usage. Files
        /// of two lines or fewer yield nothing.
        /// </summary>
        private List<TextTableUsage> ReadMmdbstrFileInfoArea(string[] allLines) {
            if (allLines[0].Contains("XmlName")) {
                this._xmlNamesInFile = true;
            }

            var usages = new List<TextTableUsage>();
            this._fieldHelpsInfos = new List<FieldHelp>();
            if (allLines.Length > 2) {
                this.ResetProgressBar();
                this._progressBar.Maximum = allLines.Length;

                string infoAreaName = string.Empty;
                for (int lineIndex = 2; lineIndex < allLines.Length; lineIndex++) {
                    var usage = new TextTableUsage();
                    List<string> fields = allLines[lineIndex].Split(';').ToList();
                    var fieldHelp = new FieldHelp {
                        Ib = fields[0].Trim(),
                        FieldNr = Convert.ToInt32(fields[1].Trim()),
                        FieldName = fields[2].Trim()
                    };
                    if (fieldHelp.FieldNr == -1) {
                        infoAreaName = fields[2].Trim();
                        fieldHelp.FieldName = string.Empty;
                    }
                    fieldHelp.IbName = infoAreaName;
                    usage.InfoAreaName = infoAreaName;
                    if (this._xmlNamesInFile) {
                        fieldHelp.XmlName = fields[fields.Count - 1].Trim();
                    }
                    this._fieldHelpsInfos.Add(fieldHelp);

                    string textReference;
                    // Info-area lines take the reference from the last column even when XML names
                    // are present. Field lines take it from the second-to-last column in that
                    // case.
                    if (fieldHelp.FieldNr == -1) {
                        textReference = fields[fields.Count - 1].Trim();
                    } else {
                        textReference = this._xmlNamesInFile ? fields[fields.Count - 2].Trim() : fields[fields.Count - 1].Trim();
                    }

                    if (textReference.StartsWith("{")) {
                        string textStatNo = textReference.Split('|')[0].TrimStart('{');
                        string textINo = textReference.Split('|')[1].TrimEnd('}');
                        usage.TextStatNo = Convert.ToInt32(textStatNo);
                        usage.TextINo = Convert.ToInt32(textINo);
                        usage.InfoAreaNameId = fields[0].Trim();
                        usage.FieldNo = Convert.ToInt32(fields[1].Trim());
                        usage.TextId04 = usage.ToTextId04;
                        usage.DataModel = usage.BuildUsage();
                        usages.Add(usage);
                    }
                    this.StepProgressBar();
                }
            }
            return usages;
        }

        /// <summary>
        /// Parses the fixed catalog usage file from its second line. Column 0 is the catalog number
        /// and column 1 a name; counted from the end, the third-last column is the catalog code and
        /// the second-last the text reference. A line with an empty code names the catalog for the
        /// lines that follow and, if it has a reference, becomes a catalog-level usage with code
        /// -1. For example, '7;Status;;{2|9};x' gives catalog 7 named Status, code -1, TextStatNo 2
        /// and TextINo 9.
        /// </summary>
        private List<TextTableUsage> ReadMmfixcatnocustomFile() {
            var usages = new List<TextTableUsage>();
            string[] allLines = File.ReadAllLines(this._mmfixcatnocustomPath);
            this.ResetProgressBar();
            this._progressBar.Maximum = allLines.Length;

            string catalogName = string.Empty;
            for (int lineIndex = 1; lineIndex < allLines.Length; lineIndex++) {
                var usage = new TextTableUsage();
                List<string> fields = allLines[lineIndex].Split(';').ToList();
                string textReference = fields[fields.Count - 2].Trim();
                string catalogCode = fields[fields.Count - 3].Trim();
                if (string.IsNullOrEmpty(catalogCode)) {
                    catalogName = fields[1].Trim();
                }

                if (textReference.StartsWith("{")) {
                    string textStatNo = textReference.Split('|')[0].TrimStart('{');
                    string textINo = textReference.Split('|')[1].TrimEnd('}');
                    usage.TextStatNo = Convert.ToInt32(textStatNo);
                    usage.TextINo = Convert.ToInt32(textINo);
                    usage.CatalogNo = Convert.ToInt32(fields[0].Trim());
                    usage.CatalogName = catalogName;
                    if (!string.IsNullOrEmpty(catalogCode)) {
                        usage.CatalogCode = Convert.ToInt32(catalogCode);
                    } else {
                        usage.CatalogCode = -1;
                    }
                    usage.TextId04 = usage.ToTextId04;
                    usage.DataModel = usage.BuildUsage();
                    usages.Add(usage);
                }
                this.StepProgressBar();
            }
            return usages;
        }

        /// <summary>
        /// Groups usages by text id into one TextTable per text. The first usage creates the text
        /// with its split numbers and data-model note; later usages of the same id append their
        /// notes and field help entries. For example, two usages of one id with notes 'A' and 'B'
        /// give DataModelInfo 'AB'.
        /// </summary>
        private List<TextTable> GetUsedTexts(List<TextTableUsage> dataModelInfos) {
            var texts = new List<TextTable>();
            this.ResetProgressBar();
            this._progressBar.Maximum = dataModelInfos.Count;

            for (int index = 0; index < dataModelInfos.Count; index++) {
                FieldHelp fieldHelp = dataModelInfos[index].FieldHelp;
                bool exists = false;
                foreach (TextTable text in texts) {
                    if (text.Id04 == dataModelInfos[index].TextId04) {
                        exists = true;
                        text.DataModelInfo += dataModelInfos[index].DataModel;
                        if (fieldHelp != null) {
                            text.FieldHelpForUsage.Add(fieldHelp);
                        }
                    }
                }
                if (!exists) {
                    var text = new TextTable {
                        TextStNo = dataModelInfos[index].TextStatNo,
                        TextINo = dataModelInfos[index].TextINo,
                        Id04 = dataModelInfos[index].TextId04,
                        DataModelInfo = dataModelInfos[index].DataModel,
                        FieldHelpForUsage = new List<FieldHelp>()
                    };
                    texts.Add(text);
                    if (fieldHelp != null) {
                        text.FieldHelpForUsage.Add(fieldHelp);
                    }
                }
                this.StepProgressBar();
            }
            return texts;
        }

        /// <summary>
        /// Merges the catalog usage texts into the info area list itself. A catalog text whose id
        /// is already present appends its note; otherwise the catalog text object is added. The
        /// returned list is the same object as usedTextsInfoArea.
        /// </summary>
        private List<TextTable> GetUniqueTexts(List<TextTable> usedTextsInfoArea, List<TextTable> usedTextsFixedCatalogs) {
            List<TextTable> texts = usedTextsInfoArea;
            this.ResetProgressBar();
            this._progressBar.Maximum = usedTextsFixedCatalogs.Count;

            foreach (TextTable catalogText in usedTextsFixedCatalogs) {
                bool exists = false;
                foreach (TextTable text in texts) {
                    if (text.Id04 == catalogText.Id04) {
                        exists = true;
                        text.DataModelInfo += catalogText.DataModelInfo;
                    }
                }
                if (!exists) {
                    texts.Add(catalogText);
                }
                this.StepProgressBar();
            }
            return texts;
        }

        /// <summary>
        /// Prefixes usage notes with their source, 'DM: ' for the data model file and 'CAT: ' for
        /// the catalog file, then merges the two lists. When the option is set, field help
        /// description and functionality are added to data model notes. A text found in both files
        /// gets 'DM: ... CAT: ...', and when both lists are empty the result is empty.
        /// </summary>
        private List<TextTable> GetTextsFromFiles(List<TextTable> usedTextsInfoArea, List<TextTable> usedTextsFixedCatalog) {
            var texts = new List<TextTable>();

            if (usedTextsInfoArea.Count > 0) {
                for (int index = 0; index < usedTextsInfoArea.Count; index++) {
                    usedTextsInfoArea[index].DataModelInfo = "DM: " + usedTextsInfoArea[index].DataModelInfo;
                    if (this.Options.ExportFieldHelpToUsage) {
                        List<FieldHelp> fieldHelps = usedTextsInfoArea[index].FieldHelpForUsage;
                        if (fieldHelps.Count > 0) {
                            string description = string.Empty;
                            string functionality = string.Empty;
                            // Takes the first field help entry with a non-blank description or
                            // functionality. If no entry has one, the last entry's blank values
                            // remain and nothing is appended. A resulting note looks like 'DM:
                            // note Description: d Functionality: f '.
                            for (int helpIndex = 0; helpIndex < fieldHelps.Count; helpIndex++) {
                                description = fieldHelps[helpIndex].Description;
                                functionality = fieldHelps[helpIndex].Functionality;
                                if (!string.IsNullOrWhiteSpace(description) || !string.IsNullOrWhiteSpace(functionality)) {
                                    break;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(description)) {
                                usedTextsInfoArea[index].DataModelInfo += string.Format("Description: {0} ", description);
                            }
                            if (!string.IsNullOrWhiteSpace(functionality)) {
                                usedTextsInfoArea[index].DataModelInfo += string.Format("Functionality: {0} ", functionality);
                            }
                        }
                    }
                }
            }

            if (usedTextsFixedCatalog.Count > 0) {
                for (int index = 0; index < usedTextsFixedCatalog.Count; index++) {
                    usedTextsFixedCatalog[index].DataModelInfo = "CAT: " + usedTextsFixedCatalog[index].DataModelInfo;
                }
            }

            // When only one source has texts, that list is returned as it is.
            if (usedTextsInfoArea.Count > 0 && usedTextsFixedCatalog.Count > 0) {
                texts = this.GetUniqueTexts(usedTextsInfoArea, usedTextsFixedCatalog);
            } else {
                if (usedTextsInfoArea.Count > 0) {
                    texts = usedTextsInfoArea;
                }
                if (usedTextsFixedCatalog.Count > 0) {
                    texts = usedTextsFixedCatalog;
                }
            }
            return texts;
        }

        /// <summary>
        /// For every usage, looks up its field help record over one connection. When one is found,
        /// its description and functionality texts are loaded for languageNr and it is attached to
        /// the usage, where GetUsedTexts picks it up.
        /// </summary>
        private void GetFieldHelpForUsage(List<TextTableUsage> textUsages, int languageNr) {
            this.ResetProgressBar();
            this._progressBar.Maximum = textUsages.Count;

            if (this.ExportFromMss) {
                using (var connection = new SqlConnection(this.CrmConnectionString)) {
                    SqlCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (TextTableUsage usage in textUsages) {
                        FieldHelp fieldHelp = FieldHelp.FindFieldHelp(command, usage, this.TablePrefix);
                        if (fieldHelp != null) {
                            this.FindTexts(command, fieldHelp, languageNr, "description");
                            this.FindTexts(command, fieldHelp, languageNr, "functionality");
                            usage.FieldHelp = fieldHelp;
                        }
                        this.StepProgressBar();
                    }
                    command.Connection.Close();
                }
            } else {
                using (var connection = new OracleConnection(this.CrmConnectionString)) {
                    OracleCommand command = connection.CreateCommand();
                    command.Connection.Open();
                    foreach (TextTableUsage usage in textUsages) {
                        FieldHelp fieldHelp = FieldHelp.FindFieldHelp(command, usage, this.TablePrefix);
                        if (fieldHelp != null) {
                            this.FindTexts(command, fieldHelp, languageNr, "description");
                            this.FindTexts(command, fieldHelp, languageNr, "functionality");
                            usage.FieldHelp = fieldHelp;
                        }
                        this.StepProgressBar();
                    }
                    command.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Loads one kind of field help text: 'description' through ShortTextId or 'functionality'
        /// through LongTextId. It tries the text base language first, then the target language,
        /// then each additional language, stopping at the first for which GetTextsForFieldHelp
        /// returns true. A text id of 0, or any other type string, skips the lookup.
        /// </summary>
        private void FindTexts(SqlCommand command, FieldHelp fh, int languageNr, string type) {
            string baseLanguage = this.TextBaseLanguageNr.ToString();
            string language = languageNr.ToString();
            List<int> additionalLanguages = this.AdditionalLanguagesNumbers;
            long textId = 0L;
            if (type == "description") {
                textId = fh.ShortTextId;
            }
            if (type == "functionality") {
                textId = fh.LongTextId;
            }

            if (textId != 0L &&
                !FieldHelp.GetTextsForFieldHelp(command, fh, type, baseLanguage, this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile) &&
                !FieldHelp.GetTextsForFieldHelp(command, fh, type, language, this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile)) {
                foreach (int additionalLanguage in additionalLanguages) {
                    if (FieldHelp.GetTextsForFieldHelp(command, fh, type, additionalLanguage.ToString(), this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile)) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Oracle overload, with the same language order and stopping rule as the SQL Server
        /// version above.
        /// </summary>
        private void FindTexts(OracleCommand command, FieldHelp fh, int languageNr, string type) {
            string baseLanguage = this.TextBaseLanguageNr.ToString();
            string language = languageNr.ToString();
            List<int> additionalLanguages = this.AdditionalLanguagesNumbers;
            long textId = 0L;
            if (type == "description") {
                textId = fh.ShortTextId;
            }
            if (type == "functionality") {
                textId = fh.LongTextId;
            }

            if (textId != 0L &&
                !FieldHelp.GetTextsForFieldHelp(command, fh, type, baseLanguage, this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile) &&
                !FieldHelp.GetTextsForFieldHelp(command, fh, type, language, this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile)) {
                foreach (int additionalLanguage in additionalLanguages) {
                    if (FieldHelp.GetTextsForFieldHelp(command, fh, type, additionalLanguage.ToString(), this.TablePrefix, this._fieldHelpsInfos, this._xmlNamesInFile)) {
                        return;
                    }
                }
            }
        }

        #endregion USAGE FILES

        #region HELPERS

        /// <summary>
        /// Settings are written only when the user chose to save them; the argument tells the
        /// settings object whether SQL Server was used.
        /// </summary>
        private void SaveSettingsToFile() {
            var settings = this.ExportSettings.DatabaseSettings.Settings;
            if (settings.SaveSettings) {
                settings.SetSettings(this.ExportFromMss);
            }
        }

        /// <summary>
        /// Used when a run ends; Page4ExportIsVisibleChanged re-enables Export the next time the
        /// page is shown.
        /// </summary>
        private void DisableExportAndCancelButtons() {
            this._buttonExport.IsEnabled = false;
            this._cancelExport.IsEnabled = false;
        }

        /// <summary>
        /// Marks a user cancel, so the export catch blocks can tell it apart from errors and show
        /// it as information.
        /// </summary>
        public class CancelException : Exception {
            public CancelException(string msg)
                : base(msg) {
            }
        }

        /// <summary>
        /// Signature matching ProgressBar.SetValue(DependencyProperty, object), used for the
        /// dispatched update in StepProgressBar.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        #endregion HELPERS
    }
}
