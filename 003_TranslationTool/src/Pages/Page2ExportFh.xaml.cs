/*
 * Drives the second step of a field-help export. The user picks a target language and optional
 * change filters, and the export then reads the field-help rows and their texts from a SQL Server
 * or Oracle database. It adds info area and field names from an mm_dbstr.txt file and writes
 * everything to an Excel workbook. Export is the entry point: it validates the options, locks the
 * controls, then calls a database reader, GetNames, CreateLink and WriteDataToExcel in that order
 * on one shared FieldHelp list, collecting a text log that is appended to TranslationTool.log at
 * the end. Connection string, table prefix, language list and target path come from Page1ExportFh,
 * while the filter flags and selected language numbers are page properties kept in step with the
 * checkboxes by the click handlers. All work runs on the UI thread, and the long loops pump the
 * dispatcher so the progress bar repaints and the cancel button, which throws a CancelException,
 * can interrupt them.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OracleClient;

using Excel = Microsoft.Office.Interop.Excel;

namespace TranslationTool
{
    /// <summary>
    /// Interaction logic for Page2ExportFh.xaml
    /// </summary>
    public partial class Page2ExportFh : DependantPage
    {
        //delegate for updating the UI
        delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);

        /// <summary>
        /// Callback supplied by the host through SetGrayButtonDeleg; Export passes false once the
        /// long work starts and true when the controls are handed back, and every call is guarded
        /// because it stays null until set.
        /// </summary>
        private GrayButtonDeleg _grayButtonDeleg = null;
        /// <summary>
        /// Set to true by either mm_dbstr.txt parser when the file's first line contains XmlName;
        /// the parsers then read the last column of each row as the XML name, and
        /// GetNames(IEnumerable, string) uses the flag to decide whether an unresolved XML-name
        /// placeholder is kept as it is.
        /// </summary>
        private bool _xmlNamesInFile;
        /// <summary>
        /// Record which time box last lost keyboard focus; each preview handler sets its own flag
        /// and clears the other, so UpClick and DownClick step only that box and do nothing before
        /// either box has had focus.
        /// </summary>
        private bool _lostFocusHourControl;
        private bool _lostFocusMinuteControl;

        /// <summary>
        /// Resets the page after a failure or cancel: shows the message, zeroes the progress bar
        /// and disables both the export and cancel buttons. Unlike EnableControlsAfterExport it
        /// does not re-enable the option controls, so a caller that wants them back calls that
        /// method afterwards, as the general catch in Export does.
        /// </summary>
        private void SetControlsForException(string message)
        {
            MessageBox.Show(message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
            _progressBar.Value = 0;
            _buttonExport.IsEnabled = false;
            _cancelExport.IsEnabled = false;
            _textBlock.Text = string.Empty;
        }

        /// <summary>
        /// Re-enables the options that Export locked, following the same rules as the click
        /// handlers: date, time and check-updates controls only while ItemsChangedAfter is checked,
        /// the update-language box only when CheckUpdatesForLanguage is also set, and the
        /// texts-changed box only when TextsChangedAfter is set.
        /// </summary>
        private void EnableControlsAfterExport()
        {
            _buttonExport.IsEnabled = true;
            _languages.IsEnabled = true;
            _itemsChangedAfter.IsEnabled = true;

            if (ItemsChangedAfter)
            {
                _selectedDate.IsEnabled = true;
                _hour.IsEnabled = true;
                _minute.IsEnabled = true;
                _up.IsEnabled = true;
                _down.IsEnabled = true;
                _checkUpdatesForLanguage.IsEnabled = true;

                if (CheckUpdatesForLanguage)
                {
                    _updatesForLanguage.IsEnabled = true;
                }

                if (TextsChangedAfter)
                {
                    _textsChangedAfter.IsEnabled = true;
                }
            }

            _replacePlaceholder.IsEnabled = true;
            _exportXmlNames.IsEnabled = true;

            // Gives the host its buttons back, matching the call with false made when the export
            // started.
            if (_grayButtonDeleg != null)
            {
                _grayButtonDeleg(true);
            }
        }

        /// <summary>
        /// Lets the host register the callback that grays out its own buttons while an export runs;
        /// passing null turns the calls off.
        /// </summary>
        public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg)
        {
            _grayButtonDeleg = grayButtonDeleg;
        }

        public Page2ExportFh()
        {
            InitializeComponent();

            //disble all future dates
            _selectedDate.BlackoutDates.Add(new CalendarDateRange(
                DateTime.Now.AddDays(1), /* from tomorrow */
                DateTime.MaxValue));
        }

        // selected language
        private long SelectedLanguage
        {
            // Language number of the export target, set by LanguagesSelectionChanged from the
            // number in the chosen item; it is stored as LanguageNo on every item and used in
            // every text query except the update-check one.
            get;
            set;
        }

        private bool ItemsChangedAfter
        {
            get
            {
                // Read live from the checkbox on every access, unlike TextsChangedAfter and
                // CheckUpdatesForLanguage, which the click handlers copy into stored flags.
                return _itemsChangedAfter.IsChecked.Value;
            }            
        }

        private long ItemsChangedAfterDate
        {
            // Cutoff built by GetDateTime; record and text Neu and Upd values are compared against
            // it with >=, so a change exactly at the cutoff counts as changed.
            get;
            set;
        }

        private bool TextsChangedAfter
        {
            // Stored flag written by the three click handlers, which clear it whenever the
            // items-changed or check-updates box is unchecked; when true the readers return only
            // items whose text was updated at or after the cutoff.
            get;
            set;
        }

        private bool CheckUpdatesForLanguage
        {
            // Stored flag mirrored from the check-updates box; while set, GetTextForFieldHelp
            // reads change timestamps from SelectedLanguageForUpdates instead of the target
            // language, and Export requires that language to be chosen and different from the
            // target.
            get;
            set;
        }

        private long SelectedLanguageForUpdates
        {
            // Language number parsed from the update-language combo box by
            // UpdatesForLanguageSelectionChanged.
            get;
            set;
        }

        private bool ReplacePlaceholder
        {
            get
            {
                // Live checkbox value; when set, GetNames resolves placeholders in the texts and
                // Export requires mm_dbstr.txt to be present.
                return _replacePlaceholder.IsChecked.Value;
            }         
        }

        private bool ExportXmlFieldNames
        {
            get
            {
                // Live checkbox value; when set, the mm_dbstr.txt header must contain XmlName,
                // GetNames copies XML names onto the items and the workbook gets a fourteenth
                // column.
                return _exportXmlNames.IsChecked.Value;
            }
        }

        private void LanguagesLoaded(object sender, RoutedEventArgs e)
        {
            // Only warns; nothing else is changed when the list is empty at load time.
            if (_languages.Items.Count == 0)
            {
                MessageBox.Show("No languages are available", "No Languages Available", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// format: Language(LanguageNr)
        /// </summary>
        private void LanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();

            if (_languages.SelectedIndex >  -1)
            {
                // The combo text is set to the full item so the clash checks here, in
                // UpdatesForLanguageSelectionChanged and in Export compare whole Name (Nr)
                // strings.
                string selectedLanguage = _languages.Items[_languages.SelectedIndex].ToString();
                _languages.Text = selectedLanguage;

                // Separator.
                string[] b = { " (", ")" };
                // Items have the form Name (Nr), as built by RefreshLanguages, so splitting on "
                // (" and ")" with empty entries removed leaves the number last: "Name (4)" gives
                // ["Name", "4"] and selected is "4".
                string[] b1 = selectedLanguage.Split(b, StringSplitOptions.RemoveEmptyEntries);
                string selected = b1[b1.Length - 1];

                // The number is matched as a string against every known language; if none matches,
                // SelectedLanguage keeps its earlier value.
                for (int i = 0; i < page1ExportFh.Languages.Count; i++)
                {
                    if (page1ExportFh.Languages[i].LanguageNr.ToString() == selected)
                    {
                        SelectedLanguage = page1ExportFh.Languages[i].LanguageNr;
                    }
                }

                // prevent the selection of the same languages
                if ((_languages.Text == _updatesForLanguage.Text) && _languages.Text != string.Empty && _updatesForLanguage.IsEnabled)
                {
                    // The clash is checked only while the update-language box is enabled, so a
                    // value left in a disabled box does not block the choice; on a clash the
                    // target text is cleared and export stays disabled until another language is
                    // picked.
                    MessageBox.Show("Please select a language which is different than the 'language to check update'", "Select different language", MessageBoxButton.OK, MessageBoxImage.Information);
                    _languages.Text = string.Empty;
                    _buttonExport.IsEnabled = false;
                    return;
                }

                // Any valid target enables export here; the date and update-language rules are
                // checked again in Export before anything runs.
                _buttonExport.IsEnabled = true;
            }
        }

        /// <summary>
        /// Rebuilds both language combo boxes when no target language is chosen or when their items
        /// no longer match Page1ExportFh.Languages; when the counts match and every expected Name
        /// (Nr) string is present, the lists are left alone so the current selection survives.
        /// </summary>
        private void LanguagesIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();

            // An empty selection always refreshes, which also picks up any change to
            // Page1ExportFh.Languages since the list was built.
            if (! string.IsNullOrEmpty(_languages.Text))
            {
                bool diferentLanguage = false;
                List<LanguageTable> languages = page1ExportFh.Languages;

                // Equal counts plus every expected string being present means the sets agree; a
                // count difference refreshes straight away.
                if (languages.Count == _languages.Items.Count)
                {
                    for (int i = 0; i < languages.Count; i++)
                    {
                        bool existingLanguage = false;
                        for (int j = 0; j < _languages.Items.Count; j++)
                        {
                            string language = languages[i].LanguageName + " (" + languages[i].LanguageNr.ToString() + ")";
                            if (_languages.Items[j].ToString() == language)
                            {
                                existingLanguage = true;
                            }
                        }

                        if (existingLanguage == false)
                        {
                            diferentLanguage = true;
                        }
                    }

                    if (diferentLanguage)
                    {
                        RefreshLanguages();
                    }
                }
                else
                {
                    RefreshLanguages();
                }
            }
            else
            {
                RefreshLanguages();
            }
        }

        // clear and repopulate the data in the languages combo box
        private void RefreshLanguages()
        {
            // Both combo boxes get the same items in the same order, in the Name (Nr) form the
            // selection handlers parse; clearing the items also drops any current selection.
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();

            _languages.Items.Clear();
            _updatesForLanguage.Items.Clear();

            // populate list of languages
            foreach (LanguageTable language in page1ExportFh.Languages)
            {
                string item = language.LanguageName + " (" + language.LanguageNr.ToString() + ")";
                _languages.Items.Add(item);
                _updatesForLanguage.Items.Add(item);
            }
        }

        /// <summary>
        /// Validates the options, then runs the whole export synchronously on the UI thread. The
        /// mm_dbstr.txt prompt, the option file checks and the date and language checks all return
        /// before any control is locked. The log text is gathered in a StringBuilder and written in
        /// one piece in the finally block, so it reaches the file only when the log could be
        /// opened.
        /// </summary>
        private void Export(object sender, RoutedEventArgs e)
        {
            // Looks for mm_dbstr.txt in a db folder beside the application folder: with a
            // BaseDirectory of X\bin\, GetDirectoryName gives X\bin, its parent is X, and the file
            // expected is X\db\mm_dbstr.txt. A missing file only costs the names, so the user may
            // go on without it.
            string mmdbstrFilePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString(), "db\\mm_dbstr.txt");
            if (File.Exists(mmdbstrFilePath) == false)
            {
                if (MessageBox.Show($"The names for info areas and fields are taken from mm_dbstr.txt file which was not found in:\n\n{mmdbstrFilePath}\n\n\nWould you like to continue export anyway?", "Missing file", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    return;
                }                
            }

            // Both options need the file's contents, so CheckFileExistance can still stop the
            // export after the user agreed above to go on without the file; with the XML option it
            // also checks that the header lists XML names.
            if (ReplacePlaceholder || ExportXmlFieldNames)
            {
                if (! CheckFileExistance())
                {
                    return;
                }
            }

            if (ItemsChangedAfter)
            {
                if (string.IsNullOrWhiteSpace(_selectedDate.Text))
                {
                    MessageBox.Show("Please select a date", "No date selected", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // Builds ItemsChangedAfterDate from the date and time boxes; the empty-date check
                // above must come first because GetDateTime keeps the old cutoff when no date is
                // selected.
                GetDateTime();

                if (CheckUpdatesForLanguage)
                {
                    if (string.IsNullOrWhiteSpace(_updatesForLanguage.Text))
                    {
                        MessageBox.Show("Please select a language to check update", "No language selected", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Same rule as in the selection handlers, enforced once more before anything
                    // is locked.
                    if ((_languages.Text == _updatesForLanguage.Text) && _languages.Text != string.Empty && _updatesForLanguage.IsEnabled)
                    {
                        MessageBox.Show("Please select a language which is different than the 'language to export'", "Select different language", MessageBoxButton.OK, MessageBoxImage.Information);
                        _buttonExport.IsEnabled = false;
                        return;
                    }
                }
            }

            // From here on the option controls are locked so the flags read during the export
            // cannot change; EnableControlsAfterExport re-enables them after a completed export or
            // an unexpected error.
            _buttonExport.IsEnabled = false;
            _cancelExport.IsEnabled = true;
            _textBlock.Text = string.Empty;

            _languages.IsEnabled = false;
            _itemsChangedAfter.IsEnabled = false;
            _textsChangedAfter.IsEnabled = false;
            _selectedDate.IsEnabled = false;
            _hour.IsEnabled = false;
            _minute.IsEnabled = false;
            _up.IsEnabled = false;
            _down.IsEnabled = false;
            _checkUpdatesForLanguage.IsEnabled = false;
            _updatesForLanguage.IsEnabled = false;
            _replacePlaceholder.IsEnabled = false;
            _exportXmlNames.IsEnabled = false;
            _progressBar.Value = 0;

            StartPage startPage = this.GetPage<StartPage>();
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();

            // Target workbook path chosen on Page1ExportFh; it is tested for being locked and then
            // passed to SaveAs.
            string path = page1ExportFh.PathToExportFile;

            bool isOpen = false;
            string errorMessage = string.Empty;
            string errorMessageExcel = string.Empty;


            // exception log
            string finalLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");

            // get parent directory
            try
            {
                // Prefers the db folder also used for mm_dbstr.txt: GetParent of X\bin\ returns
                // X\bin because of the trailing separator, its parent is X, giving
                // X\db\TranslationTool.log; if that folder is missing or any lookup throws, the
                // log stays in the application folder.
                var baseDir = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (baseDir != null)
                {
                    var parentDir = Directory.GetParent(baseDir.ToString());

                    if (parentDir != null)
                    {
                        // get db directory
                        string dbDirectory = Path.Combine(parentDir.ToString(), "db");

                        if (Directory.Exists(dbDirectory))
                        {
                            finalLogPath = Path.Combine(dbDirectory, "TranslationTool.log");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            StreamWriter streamWriter = null;

            try
            {
                // Opened in append mode so each export adds a block to the existing log. If it
                // cannot be opened the user may go on without a log: streamWriter stays null, the
                // text is still collected and the finally block skips writing it.
                streamWriter = new StreamWriter(finalLogPath, true);
            }
            catch (Exception ex)
            {
                if (MessageBox.Show($"{ex.Message}\n\n Would you like to continue export anyway?", "Missing required privileges to access the path ", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    // Declining abandons the export and gives the export button and the host's
                    // buttons back.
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

            StringBuilder logInfo = new StringBuilder();


            try
            {
                // check if file is open or if exception
                isOpen = CheckFileOpen(path, ref errorMessage);

                // if file is not open, continue export
                if (isOpen == false)
                {
                    // The log block starts with a timestamp header and the tool version, then the
                    // connection string as returned by Page4Export.GetLogFromConnectionString, the
                    // table prefix and every option in effect, so each entry can be matched to the
                    // settings that produced it.
                    logInfo.AppendLine("*****" + DateTime.Now.ToString() + "*****");

                    logInfo.AppendLine($"translation tool: {Assembly.GetExecutingAssembly().GetName().Version}");

                    logInfo.AppendLine("Export: Online Field Help");
                    logInfo.AppendLine("update CRM database connection:");

                    string connectionString = Page4Export.GetLogFromConnectionString(page1ExportFh.ConnectionString, startPage.Oracle);
                    logInfo.AppendLine(connectionString);
                    logInfo.AppendLine("Table prefix: " + page1ExportFh.TablePrefix);
                    logInfo.AppendLine("Target Language: " + SelectedLanguage.ToString());

                    if (ItemsChangedAfter)
                    {
                        logInfo.AppendLine(string.Format("Only export items changed after: {0}, {1}:{2}", _selectedDate.Text, _hour.Text, _minute.Text));
                        logInfo.AppendLine("Use this language to check update: " + SelectedLanguageForUpdates.ToString());
                        logInfo.AppendLine("Export changed texts in language to check: " + TextsChangedAfter.ToString());
                    }

                    if (ReplacePlaceholder)
                    {
                        logInfo.AppendLine("The option 'Resolve placeholders for fields and info areas' was chosen");
                    }

                    if (ExportXmlFieldNames)
                    {
                        logInfo.AppendLine("The option 'Export XML field names' was chosen");
                    }

                    // The host's buttons are grayed only after validation and the open-file check
                    // have passed.
                    _textBlock.Text = "Please wait... \nPreparing data from the Field Help table for the selected language";

                    if (_grayButtonDeleg != null)
                    {
                       _grayButtonDeleg(false);
                    }

                    List<FieldHelp> data = new List<FieldHelp>();
                    // oracle or mss db
                    if (startPage.Mss)
                    {
                        // Either reader applies the change filters itself and records failures in
                        // errorMessage instead of throwing, so the steps below run on whatever
                        // list comes back.
                        data = ReadDataFromMssDatabase(logInfo, ref errorMessage);
                    }
                    else
                    {
                        // Any connection not flagged Mss by the start page is treated as Oracle.
                        data = ReadDataFromOracleDatabase(logInfo, ref errorMessage);
                    }

                    // Order matters: GetNames fills the names and reorders the list, CreateLink
                    // then computes each reference's worksheet row from that final order, and
                    // WriteDataToExcel writes rows in the same order, so the hyperlinks land on
                    // the right rows. data is passed by ref because GetNames replaces the list
                    // when it sorts.
                    GetNames(ref data, logInfo);

                    CreateLink(data);
                    WriteDataToExcel(path, data, logInfo, ref errorMessageExcel);

                    // db save settings
                    Settings settings = page1ExportFh.GetSettings();
                    // Settings are saved after the workbook step whether or not that step
                    // succeeded, since WriteDataToExcel reports failures instead of throwing.
                    if (settings.SaveSettings)
                    {
                        settings.SetSettings(startPage.Mss);
                    }

                    // Success is reported only when neither the database step nor the workbook
                    // step recorded an error; a deleted reference also sets errorMessage, so such
                    // an export ends with the see-the-log text instead.
                    if (errorMessage == string.Empty && errorMessageExcel == string.Empty)
                    {
                        _textBlock.Text = "Data was exported successfully to file \n" + path;
                        logInfo.AppendLine("*****Data was exported successfully*****");
                    }

                    // A database error shows this pointer to the log; a workbook error alone
                    // leaves the text empty, as WriteDataToExcel's handlers cleared it.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        _textBlock.Text = "Export finished.\nPlease see the log file for more details.";
                    }

                    logInfo.AppendLine();

                    // Controls come back after every export that reached this point, including
                    // ones whose steps recorded errors.
                    EnableControlsAfterExport();
                }
                else
                {
                    // A locked or unreadable target file stops the export before any database
                    // work; only the export and cancel buttons are restored here.
                    MessageBox.Show(errorMessage, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                    _buttonExport.IsEnabled = true;
                    _cancelExport.IsEnabled = false;
                }
            }
            catch (Page4Export.CancelException ex)
            {
                // A cancel that escapes the helpers leaves export and cancel disabled; the log
                // lines are added only when the export had entered the work above.
                SetControlsForException(ex.Message);

                // if users choose to delete or modify file while export process export will still be executed
                if (isOpen == false)
                {
                    logInfo.AppendLine(ex.Message);
                    logInfo.AppendLine(ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                // Any other failure is shown and logged, and the controls are restored so the user
                // can try again.
                SetControlsForException(ex.Message);
                logInfo.AppendLine(ex.Message);
                logInfo.AppendLine(ex.StackTrace);
                EnableControlsAfterExport();
            }
            finally
            {
                // The whole log block is written here in one call, on success, cancel and error
                // alike.
                if (streamWriter != null)
                {
                    streamWriter.Write(logInfo.ToString());
                    streamWriter.Close();
                }
            }
        }

        private List<FieldHelp> ReadDataFromMssDatabase(StringBuilder logInfo, ref string errorMessage)
        {
            // Loads field help from SQL Server in two passes over one connection and one reused
            // command. The first pass counts the rows of the prefix_FH table whose LosKZ is 0 for
            // the progress bar, reads each into a FieldHelp and flags rows created or updated
            // after the cutoff. The second pass loads each item's texts, resolves its reference
            // and collects items for the active filters. Errors and cancels are caught here,
            // recorded in errorMessage and the log, and the full list is cleared.
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();
            string conString = page1ExportFh.ConnectionString;
            string tablePrefix = page1ExportFh.TablePrefix;

            List<FieldHelp> data = new List<FieldHelp>();

            // items (records) are changed
            List<FieldHelp> itemsChanged = new List<FieldHelp>();

            // only texts updated
            List<FieldHelp> textsUpdated = new List<FieldHelp>();

            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            // Bound to SetValue so the Dispatcher.Invoke calls can pass the progress value;
            // invoking at Background priority from the UI thread lets pending rendering and input
            // run first, which repaints the bar and lets the cancel button's handler interrupt the
            // loop.
            UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);

            logInfo.AppendLine("Preparing data from the Field Help table for the selected language");

            using (SqlConnection con = new SqlConnection(conString))
            {
                SqlCommand command = con.CreateCommand();

                try
                {
                    command.Connection.Open();

                    string queryTableCount = string.Format("SELECT COUNT (*) FROM {0}_FH Where LosKZ = 0", tablePrefix);
                    string queryTable = string.Format("SELECT * FROM {0}_FH Where LosKZ = 0", tablePrefix);
                    command.CommandText = queryTableCount;
                    object num = command.ExecuteScalar();
                    // The count only sizes the progress bar; the rows themselves come from the
                    // separate SELECT below.
                    _progressBar.Maximum = Convert.ToInt64(num);

                    // Execute the Command and get the result returned.
                    command.CommandText = queryTable;
                    // This reader must be closed before the command runs another query, since a
                    // SqlConnection without multiple active result sets serves one open reader at
                    // a time.
                    SqlDataReader reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        // Texts are not stored in this table: ID_04, ID_042 and ID_043 are text
                        // IDs resolved later against the _04 table, and ID_FH is the ID of another
                        // row of this table that the item refers to. InfoAreaIndex starts at -1,
                        // meaning not yet found in mm_dbstr.txt.
                        FieldHelp fieldHelp = new FieldHelp
                        {
                            Ib = reader["TableCode"].ToString().Trim(),
                            FieldNr = Convert.ToInt32(reader["Field"]),
                            ShortTextId = Convert.ToInt64(reader["ID_04"]),
                            LongTextId = Convert.ToInt64(reader["ID_042"]),
                            AdminTextId = Convert.ToInt64(reader["ID_043"]),
                            AstNo = Convert.ToInt32(reader["AstNr"]),
                            Comment = reader["Comment"].ToString().Trim(),
                            DoNotUpdate = Convert.ToBoolean(reader["Core"]),
                            ReferenceId = Convert.ToInt64(reader["ID_FH"]),
                            Id = Convert.ToInt64(reader["ID"]),
                            LanguageNo = SelectedLanguage,
                            InfoAreaIndex = -1,
                            CreatedAt = Convert.ToInt64(reader["Neu"].ToString()),
                            UpdatedAt = Convert.ToInt64(reader["Upd"].ToString())
                        };

                        // Excel treats a leading apostrophe as a text marker and hides it, so
                        // doubling it keeps the original apostrophe visible: 'abc is stored as
                        // ''abc.
                        if (fieldHelp.Comment.StartsWith("'"))
                        {
                            fieldHelp.Comment = fieldHelp.Comment.Insert(0, "'");
                        }

                        if (ItemsChangedAfter)
                        {
                            // A row counts as changed when it was created or updated at or after
                            // the cutoff; the text lookups in the second pass can also set
                            // IsChanged, so the item filter is applied only after them.
                            if (fieldHelp.CreatedAt >= ItemsChangedAfterDate || fieldHelp.UpdatedAt >= ItemsChangedAfterDate)
                            {
                                fieldHelp.IsChanged = true;
                            }
                        }

                        // Report progress
                        data.Add(fieldHelp);
                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                    }
                    reader.Close();

                    // reset progress for the second pass over the data
                    _progressBar.Minimum = 0;
                    _progressBar.Value = 0;
                    // The second pass has one step per loaded item, independent of the earlier
                    // COUNT.
                    _progressBar.Maximum = data.Count;

                    for (int i = 0; i < data.Count; i++)
                    {
                        // A text ID of 0 means the item has no text of that kind, so the field is
                        // set to empty rather than queried.
                        if (data[i].ShortTextId != 0)
                        {
                            // get description
                            GetTextForFieldHelp(command, data[i], "description");
                        }
                        else
                        {
                            data[i].Description = string.Empty;
                        }

                        if (data[i].LongTextId != 0)
                        {
                            // get functionality
                            GetTextForFieldHelp(command, data[i], "functionality");
                        }
                        else
                        {
                            data[i].Functionality = string.Empty;
                        }

                        if (data[i].AdminTextId != 0)
                        {
                            // get administrator info
                            GetTextForFieldHelp(command, data[i], "administratorInfo");
                        }
                        else
                        {
                            data[i].AdministratorInfo = string.Empty;
                        }

                        // get data about reference
                        if (data[i].ReferenceId > 0)
                        {
                            // Reads the referenced row from this table with the same LosKZ filter;
                            // if no row comes back, Reference keeps the unset value the first pass
                            // left, which is handled below as a deleted reference.
                            string queryRefTable = String.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = 0", tablePrefix, data[i].ReferenceId);
                            command.CommandText = queryRefTable;

                            reader = command.ExecuteReader();
                            while (reader.Read())
                            {
                                data[i].Reference = new ReferenceInfo
                                {
                                    InfoArea = reader["TableCode"].ToString().Trim(),
                                    FieldNr = Convert.ToInt32(reader["Field"]),
                                    DescriptionId = Convert.ToInt64(reader["ID_04"]),
                                    FunctionalityId = Convert.ToInt64(reader["ID_042"])
                                };
                            }

                            reader.Close();

                            if (data[i].Reference != null)
                            {
                                if (data[i].Reference.DescriptionId > 0)
                                {
                                    // Referenced texts are read in the target language by ID
                                    // alone, without the change-date logic of GetTextForFieldHelp,
                                    // and the workbook shows them in this item's Description and
                                    // Functionality columns.
                                    data[i].Reference.Description = GetReferencedTextForFieldHelp(command, data[i].Reference.DescriptionId);
                                }

                                if (data[i].Reference.FunctionalityId > 0)
                                {
                                    data[i].Reference.Functionality = GetReferencedTextForFieldHelp(command, data[i].Reference.FunctionalityId);
                                }

                                // Marks the target item as referenced by this one by appending
                                // "Ib,FieldNr; ": an item referenced by AB field 5 and CD field 2
                                // ends with "AB,5; CD,2; ". The search runs over the full,
                                // unfiltered list.
                                FieldHelp fieldHelpReference = data.Where(ci => ci.Id == data[i].ReferenceId).FirstOrDefault();
                                fieldHelpReference.ReferencedBy = fieldHelpReference.ReferencedBy + data[i].Ib + ","+ data[i].FieldNr + "; ";

                            }
                            else
                            {
                                // An unresolved reference gets an empty ReferenceInfo so later
                                // code can read Reference.InfoArea directly; setting errorMessage
                                // turns the final status into the see-the-log message.
                                data[i].Reference = new ReferenceInfo { InfoArea = string.Empty };
                                logInfo.AppendLine(string.Format("Field help for info area: {0} and field {1} contains reference to deleted field help", data[i].Ib, data[i].FieldNr));
                                errorMessage = "Deleted Reference";
                            }
                        }
                        else
                        {
                            // Items without a reference also get an empty ReferenceInfo, so every
                            // item this loop finishes leaves it with Reference set.
                            data[i].Reference = new ReferenceInfo { InfoArea = string.Empty };
                        }

                        // filter by date
                        if (ItemsChangedAfter)
                        {
                            // Collected after the texts are loaded, because GetTextForFieldHelp
                            // may have set IsChanged from the text timestamps.
                            if (data[i].IsChanged)
                            {
                                itemsChanged.Add(data[i]);
                            }
                        }

                        // filter by date
                        if (TextsChangedAfter)
                        {
                            // TextUpdated is set only by GetTextForFieldHelp, when a text was
                            // updated at or after the cutoff under the texts filter.
                            if (data[i].TextUpdated)
                            {
                                textsUpdated.Add(data[i]);
                            }
                        }

                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                    }
                }
                catch (Page4Export.CancelException ex)
                {
                    // The cancel is not rethrown: the controls are reset, the full list is cleared
                    // and Export carries on with its remaining steps.
                    errorMessage = ex.Message;
                    SetControlsForException(ex.Message);
                    logInfo.AppendLine(ex.Message);
                    logInfo.AppendLine(ex.StackTrace);
                    data.Clear();
                }
                catch (Exception ex)
                {
                    // Database errors are handled the same way; the message reaches Export through
                    // errorMessage.
                    errorMessage = ex.Message;
                    SetControlsForException(ex.Message);
                    logInfo.AppendLine(ex.Message);
                    logInfo.AppendLine(ex.StackTrace);
                    data.Clear();
                }
                finally
                {
                    // Close connection
                    command.Connection.Close();
                }
            }

            // return only items which have text updated
            if (TextsChangedAfter)
            {
                // The texts filter takes precedence over the item filter; with neither option the
                // whole list is returned.
                return textsUpdated;
            }

            // return only items which are updated
            if (ItemsChangedAfter)
            {
                return itemsChanged;
            }

            return data;
        }

        private List<FieldHelp> ReadDataFromOracleDatabase(StringBuilder logInfo, ref string errorMessage)
        {
            // Oracle counterpart of ReadDataFromMssDatabase with the same two passes, filters and
            // error handling; it differs in upper-case column names, the LosKZ comparison written
            // as '00', the comment taken from the TEXT column and the CORE flag read as a byte
            // array.
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();
            string conString = page1ExportFh.ConnectionString;
            string tablePrefix = page1ExportFh.TablePrefix;

            List<FieldHelp> data = new List<FieldHelp>();

            // items (records) are changed
            List<FieldHelp> itemsChanged = new List<FieldHelp>();

            // only texts updated
            List<FieldHelp> textsUpdated = new List<FieldHelp>();

            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);

            logInfo.AppendLine("Preparing data from the Field Help table for the selected language");

            using (OracleConnection con = new OracleConnection(conString))
            {
                // The command is reused for every query of both passes and handed to the Oracle
                // overloads of the text lookups, so each reader is closed before the next query
                // runs.
                OracleCommand command = con.CreateCommand();

                try
                {
                    command.Connection.Open();

                    string queryTableCount = string.Format("SELECT COUNT (*) FROM {0}_FH Where LosKZ = ('00')", tablePrefix);
                    string queryTable = string.Format("SELECT * FROM {0}_FH Where LosKZ = ('00')", tablePrefix);
                    command.CommandText = queryTableCount;
                    object num = command.ExecuteScalar();
                    _progressBar.Maximum = Convert.ToInt64(num);

                    // Execute the Command and get the result returned.
                    command.CommandText = queryTable;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())

                    {
                        // Same mapping as the SQL Server reader; Convert.ToBoolean on the first
                        // byte of CORE is true for any non-zero value.
                        FieldHelp fieldHelp = new FieldHelp
                        {
                            Ib = reader["TABLECODE"].ToString().Trim(),
                            FieldNr = Convert.ToInt32(reader["FIELD"]),
                            ShortTextId = Convert.ToInt64(reader["ID_04"]),
                            LongTextId = Convert.ToInt64(reader["ID_042"]),
                            AdminTextId = Convert.ToInt64(reader["ID_043"]),
                            AstNo = Convert.ToInt32(reader["ASTNR"]),
                            Comment = reader["TEXT"].ToString().Trim(),
                            DoNotUpdate = Convert.ToBoolean(((byte[])reader["CORE"])[0]),
                            ReferenceId = Convert.ToInt64(reader["ID_FH"]),
                            Id = Convert.ToInt64(reader["ID"]),
                            LanguageNo = SelectedLanguage,
                            InfoAreaIndex = -1,
                            CreatedAt = Convert.ToInt64(reader["NEU"]),
                            UpdatedAt = Convert.ToInt64(reader["UPD"])
                        };

                        // Same apostrophe doubling as the SQL Server reader, so Excel keeps the
                        // leading apostrophe visible.
                        if (fieldHelp.Comment.StartsWith("'"))
                        {
                            fieldHelp.Comment = fieldHelp.Comment.Insert(0, "'");
                        }

                        if (ItemsChangedAfter)
                        {
                            if (fieldHelp.CreatedAt >= ItemsChangedAfterDate || fieldHelp.UpdatedAt >= ItemsChangedAfterDate)
                            {
                                fieldHelp.IsChanged = true;
                            }
                        }

                        // Report progress
                        data.Add(fieldHelp);
                        // One progress step per loaded row, as in the SQL Server reader.
                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                    }
                    reader.Close();

                    // reset progress for the second pass over the data
                    _progressBar.Minimum = 0;
                    _progressBar.Value = 0;
                    // Progress is resized to one step per loaded item for the text and reference
                    // pass.
                    _progressBar.Maximum = data.Count;

                    for (int i = 0; i < data.Count; i++)
                    {
                        if (data[i].ShortTextId != 0)
                        {
                            // get description
                            GetTextForFieldHelp(command, data[i], "description");
                        }
                        else
                        {
                            data[i].Description = string.Empty;
                        }

                        if (data[i].LongTextId != 0)
                        {
                            // get functionality
                            GetTextForFieldHelp(command, data[i], "functionality");
                        }
                        else
                        {
                            data[i].Functionality = string.Empty;
                        }

                        if (data[i].AdminTextId != 0)
                        {
                            // get administrator info
                            GetTextForFieldHelp(command, data[i], "administratorInfo");
                        }
                        else
                        {
                            data[i].AdministratorInfo = string.Empty;
                        }

                        // get data about reference
                        if (data[i].ReferenceId > 0)
                        {
                            // The reference lookup uses the same LosKZ filter, so a referenced row
                            // that fails the filter is reported as a deleted reference.
                            string queryRefTable = String.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = ('00')", tablePrefix, data[i].ReferenceId);
                            command.CommandText = queryRefTable;

                            reader = command.ExecuteReader();
                            while (reader.Read())
                            {
                                data[i].Reference = new ReferenceInfo
                                {
                                    InfoArea = reader["TABLECODE"].ToString().Trim(),
                                    FieldNr = Convert.ToInt32(reader["FIELD"]),
                                    DescriptionId = Convert.ToInt64(reader["ID_04"]),
                                    FunctionalityId = Convert.ToInt64(reader["ID_042"])
                                };
                            }
                            reader.Close();

                            if (data[i].Reference != null)
                            {
                                if (data[i].Reference.DescriptionId > 0)
                                {
                                    data[i].Reference.Description = GetReferencedTextForFieldHelp(command, data[i].Reference.DescriptionId);
                                }

                                if (data[i].Reference.FunctionalityId > 0)
                                {
                                    data[i].Reference.Functionality = GetReferencedTextForFieldHelp(command, data[i].Reference.FunctionalityId);
                                }

                                // Same ReferencedBy bookkeeping as the SQL Server reader:
                                // "Ib,FieldNr; " is appended to the referenced item.
                                FieldHelp fieldHelpReference = data.Where(ci => ci.Id == data[i].ReferenceId).FirstOrDefault();
                                fieldHelpReference.ReferencedBy = fieldHelpReference.ReferencedBy + data[i].Ib + "," + data[i].FieldNr + "; ";

                            }
                            else
                            {
                                data[i].Reference = new ReferenceInfo { InfoArea = string.Empty };
                                logInfo.AppendLine(string.Format("Field help for info area: {0} and field {1} contains reference to deleted field help", data[i].Ib, data[i].FieldNr));
                                // Only the status is set; the export goes on and the log names the
                                // affected item.
                                errorMessage = "Deleted Reference";
                            }
                        }
                        else
                        {
                            data[i].Reference = new ReferenceInfo { InfoArea = string.Empty };
                        }

                        // filter by date
                        if (ItemsChangedAfter)
                        {
                            if (data[i].IsChanged)
                            {
                                itemsChanged.Add(data[i]);
                            }
                        }

                        // filter by date
                        if (TextsChangedAfter)
                        {
                            if (data[i].TextUpdated)
                            {
                                textsUpdated.Add(data[i]);
                            }
                        }

                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                    }
                }
                catch (Page4Export.CancelException ex)
                {
                    // A cancel is handled as in the SQL Server reader and not rethrown.
                    errorMessage = ex.Message;
                    SetControlsForException(ex.Message);
                    logInfo.AppendLine(ex.Message);
                    logInfo.AppendLine(ex.StackTrace);
                    data.Clear();
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    SetControlsForException(ex.Message);
                    logInfo.AppendLine(ex.Message);
                    logInfo.AppendLine(ex.StackTrace);
                    data.Clear();
                }
                finally
                {
                    // Close connection
                    command.Connection.Close();
                }
            }

            // return only items which have text updated
            if (TextsChangedAfter) {
                // Same precedence as the SQL Server reader: texts filter first, then item filter,
                // otherwise all rows.
                return textsUpdated;
            }

            // return only items which are updated
            if (ItemsChangedAfter)
            {
                return itemsChanged;
            }

            return data;
        }

        /// <summary>
        /// Get texts for field help: description, functionality,administrator info
        /// </summary>
        private void GetTextForFieldHelp(SqlCommand command, FieldHelp fh, string type)
        {
            // Resolves one of the three texts of fh, chosen by type, from the prefix_04 table and
            // updates the change flags on the way. With the item filter on, it first reads the row
            // in the update-check language (or the target language), keeps its Neu and Upd, and
            // under the texts filter may take that row's text. If the texts filter is on and that
            // row was updated at or after the cutoff, the item is marked TextUpdated and the
            // method stops; otherwise the target-language text is read and overwrites what was
            // set.
            string tablePrefix = this.GetPage<Page1ExportFh>().TablePrefix;
            long iD04 = 0;

            // type must be one of the three strings below; any other value leaves iD04 at 0, which
            // queries text ID 0.
            switch (type)
            {
                case "description":
                    iD04 = fh.ShortTextId;
                    break;
                case "functionality":
                    iD04 = fh.LongTextId;
                    break;
                case "administratorInfo":
                    iD04 = fh.AdminTextId;
                    break;
            }

            // Stay 0 when the item filter is off or no row is found, so the comparisons below then
            // see no change for a positive cutoff.
            long createdAt = 0;
            long updatedAt = 0;

            if (ItemsChangedAfter)
            {
                if (CheckUpdatesForLanguage)
                {
                    command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0", tablePrefix, iD04, SelectedLanguageForUpdates);
                }
                else
                {
                    command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0", tablePrefix, iD04, SelectedLanguage);
                }

                // Only the last row's timestamps survive the loop when several rows match.
                SqlDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    createdAt = Convert.ToInt64(reader["Neu"].ToString());
                    updatedAt = Convert.ToInt64(reader["Upd"].ToString());

                    if (TextsChangedAfter)
                    {
                        // Under the texts filter a text updated at or after the cutoff is taken
                        // from this row, which is the update-check language row when
                        // CheckUpdatesForLanguage is set; Text is preferred and LongText is used
                        // only when Text is empty.
                        if (updatedAt >= ItemsChangedAfterDate)
                        {
                            string text = reader["Text"].ToString().Trim();
                            string longText = reader["LongText"].ToString().Trim();

                            if (text != string.Empty) {
                                if (text.StartsWith("'"))
                                {
                                    text = text.Insert(0, "'");
                                }

                                SetTextForFieldHelp(fh, type, text);
                            }
                            else
                            {
                                if (longText.StartsWith("'"))
                                {
                                    longText = longText.Insert(0, "'");
                                }

                                SetTextForFieldHelp(fh, type, longText);
                            }
                               
                        }                                       
                    }                 
                }

                // Closed before the same command runs the target-language query below.
                reader.Close();

                // Text changes mark the whole item as changed: with a cutoff C, a text row with
                // Upd equal to C is enough for the item filter to keep the item even if its own
                // row is older.
                if (createdAt >= ItemsChangedAfterDate || updatedAt >= ItemsChangedAfterDate)
                {
                    fh.IsChanged = true;
                }
            }

            if (TextsChangedAfter)
            {
                // Returning here keeps the text taken from the update-check row and skips the
                // target-language read below.
                if (updatedAt >= ItemsChangedAfterDate)
                {
                    fh.TextUpdated = true;
                    return;
                }
            }

            // Normal path: the target-language text, again preferring Text over LongText and
            // doubling a leading apostrophe; if no row exists the field is left as it was.
            command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0", tablePrefix, iD04, SelectedLanguage);
            SqlDataReader reader2 = command.ExecuteReader();

            // Write the output.
            while (reader2.Read())
            {
                string text = reader2["Text"].ToString().Trim();
                string longText = reader2["LongText"].ToString().Trim();


                if (text != string.Empty)
                {
                    if (text.StartsWith("'"))
                    {
                        text = text.Insert(0, "'");
                    }

                    SetTextForFieldHelp(fh, type, text);
                }
                else
                {
                    if (longText.StartsWith("'"))
                    {
                        longText = longText.Insert(0, "'");
                    }

                    SetTextForFieldHelp(fh, type, longText);
                }
            }

            reader2.Close();
        }

        /// <summary>
        /// Get texts for referenced field help
        /// </summary>
        private string GetReferencedTextForFieldHelp(SqlCommand command, long textId)
        {
            // Returns the target-language text with the given ID, preferring Text over LongText
            // and doubling a leading apostrophe; no matching row gives an empty string, and with
            // several rows the last one wins. Unlike GetTextForFieldHelp it ignores the change
            // filters.
            string tablePrefix = this.GetPage<Page1ExportFh>().TablePrefix;
            string text = string.Empty;

            // Reuses the caller's command, so any reader the caller opened on it must already be
            // closed, as the readers ensure before calling.
            command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0", tablePrefix, textId, SelectedLanguage);
            SqlDataReader reader = command.ExecuteReader();

            // Write the output.
            while (reader.Read())
            {
                string textReference = reader["Text"].ToString().Trim();
                string longTextReference = reader["LongText"].ToString().Trim();

                if (textReference != string.Empty)
                {
                    text = textReference;
                    if (textReference.StartsWith("'"))
                    {
                        text = textReference.Insert(0, "'");
                    }
                }
                else
                {
                    text = longTextReference;
                    if (longTextReference.StartsWith("'"))
                    {
                        text = longTextReference.Insert(0, "'");
                    }
                }               
            }

            reader.Close();

            return text;
        }

        /// <summary>
        /// Get texts for field help: description, functionality,administrator info
        /// </summary>
        private void GetTextForFieldHelp(OracleCommand command, FieldHelp fh, string type)
        {
            // Oracle version of the text lookup with the same flag and precedence rules; only the
            // LosKZ filter is written as '00' and the readers are OracleDataReader.
            string tablePrefix = this.GetPage<Page1ExportFh>().TablePrefix;
            long iD04 = 0;

            switch (type)
            {
                case "description":
                    iD04 = fh.ShortTextId;
                    break;
                case "functionality":
                    iD04 = fh.LongTextId;
                    break;
                case "administratorInfo":
                    iD04 = fh.AdminTextId;
                    break;
            }

            long createdAt = 0;
            long updatedAt = 0;

            // As in the SQL Server overload, the update-check language supplies the timestamps
            // and, under the texts filter, possibly the text.
            if (ItemsChangedAfter)
            {
                if (CheckUpdatesForLanguage)
                {
                    command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", tablePrefix, iD04, SelectedLanguageForUpdates);
                }
                else
                {
                    command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", tablePrefix, iD04, SelectedLanguage);
                }

                OracleDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    createdAt = Convert.ToInt64(reader["Neu"].ToString());
                    updatedAt = Convert.ToInt64(reader["Upd"].ToString());

                    if (TextsChangedAfter)
                    {
                        if (updatedAt >= ItemsChangedAfterDate)
                        {
                            string text = reader["Text"].ToString().Trim();
                            string longText = reader["LongText"].ToString().Trim();

                            if (text != string.Empty)
                            {
                                if (text.StartsWith("'"))
                                {
                                    text = text.Insert(0, "'");
                                }

                                SetTextForFieldHelp(fh, type, text);
                            }
                            else
                            {
                                if (longText.StartsWith("'"))
                                {
                                    longText = longText.Insert(0, "'");
                                }

                                SetTextForFieldHelp(fh, type, longText);
                            }

                        }
                    }
                }

                reader.Close();

                if (createdAt >= ItemsChangedAfterDate || updatedAt >= ItemsChangedAfterDate)
                {
                    fh.IsChanged = true;
                }
            }
            
            // Early return under the texts filter, as in the SQL Server overload, so the
            // target-language text is not read.
            if (TextsChangedAfter)
            {
                if (updatedAt >= ItemsChangedAfterDate)
                {
                    fh.TextUpdated = true;
                    return;
                }
            }


            command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", tablePrefix, iD04, SelectedLanguage);
            OracleDataReader reader2 = command.ExecuteReader();

            // Write the output.
            while (reader2.Read())
            {
                string text = reader2["Text"].ToString().Trim();
                string longText = reader2["LongText"].ToString().Trim();


                if (text != string.Empty)
                {
                    if (text.StartsWith("'"))
                    {
                        text = text.Insert(0, "'");
                    }

                    SetTextForFieldHelp(fh, type, text);
                }
                else
                {
                    if (longText.StartsWith("'"))
                    {
                        longText = longText.Insert(0, "'");
                    }

                    SetTextForFieldHelp(fh, type, longText);
                }
            }

            reader2.Close();
        }

        /// <summary>
        /// Get texts for referenced field help
        /// </summary>
        private string GetReferencedTextForFieldHelp(OracleCommand command, long textId)
        {
            // Oracle version of the referenced-text lookup; returns an empty string when no row
            // matches.
            string tablePrefix = this.GetPage<Page1ExportFh>().TablePrefix;
            string text = string.Empty;

            command.CommandText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", tablePrefix, textId, SelectedLanguage);
            OracleDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                string textReference = reader["Text"].ToString().Trim();
                string longTextReference = reader["LongText"].ToString().Trim();

                if (textReference != string.Empty)
                {
                    text = textReference;
                    if (textReference.StartsWith("'"))
                    {
                        text = textReference.Insert(0, "'");
                    }
                }
                else
                {
                    text = longTextReference;
                    if (longTextReference.StartsWith("'"))
                    {
                        text = longTextReference.Insert(0, "'");
                    }
                }               
            }
            reader.Close();

            return text;
        }

        private void GetNames(ref List<FieldHelp> data, StringBuilder logInfo)
        {
            // Fills IbName, FieldName, InfoAreaIndex and optionally XmlName on each item from
            // mm_dbstr.txt, optionally resolves placeholders, then reorders the list by the file's
            // info-area order. An empty list is left untouched, and without the file the list
            // keeps its database order and only a log line is written. The file's first line picks
            // the parser, FieldNo or InfoArea; any other header gives no names, so every item
            // keeps index -1.
            string mmdbstrFilePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString(), "db\\mm_dbstr.txt");
            if (data.Count > 0)
            {
                if (File.Exists(mmdbstrFilePath))
                {
                    logInfo.AppendLine("File 'mm_dbstr.txt' was found and used for export");

                    List<FieldHelp> dataTitlesNames = new List<FieldHelp>();

                    // Read completely because both parsers look ahead of the current line.
                    string[] allLines = File.ReadAllLines(mmdbstrFilePath);

                    if (allLines[0].StartsWith("FieldNo"))
                    {
                        dataTitlesNames = ReadMmdbstrFileFieldNo(allLines);
                    }

                    if (allLines[0].StartsWith("InfoArea"))
                    {
                        dataTitlesNames = ReadMmdbstrFileInfoArea(allLines);
                    }

                    _progressBar.Minimum = 0;
                    _progressBar.Value = 0;
                    UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);

                    // One progress step per exported item; the parsers above sized the bar by the
                    // file's line count.
                    _progressBar.Maximum = data.Count;

                    for (int i = 0; i < data.Count; i++)
                    {
                        // Every entry with the same info area sets the area name and index, so
                        // items whose field is missing from the file still get their area's name
                        // and position; an entry that also matches the field number sets the field
                        // and XML names and ends the search. For AB field 7 when the file lists AB
                        // fields 1 and 2, the area data is set and FieldName is not assigned.
                        for (int j = 0; j < dataTitlesNames.Count; j++)
                        {
                            if (data[i].Ib == dataTitlesNames[j].Ib)
                            {
                                data[i].IbName = dataTitlesNames[j].IbName;
                                data[i].InfoAreaIndex = dataTitlesNames[j].InfoAreaIndex;
                            }
                            if (data[i].Ib == dataTitlesNames[j].Ib && data[i].FieldNr == dataTitlesNames[j].FieldNr)
                            {
                                if (ExportXmlFieldNames)
                                {
                                    data[i].XmlName = dataTitlesNames[j].XmlName;
                                }
                                
                                data[i].FieldName = dataTitlesNames[j].FieldName;
                                data[i].InfoAreaIndex = dataTitlesNames[j].InfoAreaIndex;
                                break;
                            }
                        }

                        // Lookups go to the whole parsed file rather than to the exported items,
                        // so placeholders can name areas and fields that are not exported.
                        if (ReplacePlaceholder)
                        {
                            // search for placeholder and replace with info area and field name
                            FindPlaceholdersAndReplaceWithNames(dataTitlesNames, data[i], logInfo);
                        }

                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                    }

                    // collect the items not found in the file
                    List<FieldHelp> mainFields = data;
                    // Items never found in the file keep InfoAreaIndex -1. Found items are ordered
                    // by their area's position in the file and then by field number, and the
                    // unfound ones, ordered by Ib and FieldNr, follow them: indexes 1, -1, 0 give
                    // the index-0 item, then the index-1 item, then the unfound one.
                    mainFields = data.Where(a => a.InfoAreaIndex < 0).OrderBy(x => x.Ib).ThenBy(y => y.FieldNr).ToList();

                    // sort all the items to be neighbors
                    data = data.Where(a => a.InfoAreaIndex > -1).OrderBy(x => x.InfoAreaIndex).ThenBy(y => y.FieldNr).ToList();

                    // append the items not found in the file at the end
                    data.AddRange(mainFields);
                   
                    // Returning here skips the not-found log line below.
                    return;
                }

                logInfo.AppendLine("File 'mm_dbstr.txt' was not found");
            }
        }

        private List<FieldHelp> ReadMmdbstrFileFieldNo(string[] allLines)
        {
            // Parses the FieldNo layout: each info area starts with a dashed line, a line
            // beginning with File and a second dashed line, followed directly by one Nr;Name line
            // per field up to the next empty line. Each area yields an area entry with FieldNr -1
            // and an empty FieldName, plus one entry per field.
            List<FieldHelp> dataTitles = new List<FieldHelp>();

            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);
            _progressBar.Maximum = allLines.Length;

            // check if names are exported with XmlNames
            if (allLines[0].Contains("XmlName"))
            {
                // Set from the header here and read later by GetNames when an XML-name placeholder
                // cannot be resolved.
                _xmlNamesInFile = true;
            }

            for (int i = 0; i < allLines.Length; i++)
            {
                if (allLines[i].Equals("------------------------------------------------------------") && allLines[i + 1].StartsWith("File") && allLines[i + 2].Equals("------------------------------------------------------------"))
                {
                    FieldHelp ft = new FieldHelp();
                    List<string> values = allLines[i + 1].Split(' ').ToList();

                    foreach (string item in values)
                    {
                        // The area's position and code come from a token of the form (n/code):
                        // (3/AB) gives InfoAreaIndex 3 and Ib AB.
                        if (item.StartsWith("(") && item.EndsWith(")") && item.Contains("/"))
                        {
                            ft.InfoAreaIndex = Convert.ToInt32(item.Split('/')[0].TrimStart('('));
                            ft.Ib = item.Split('/')[1].TrimEnd(')');
                            ft.FieldNr = -1;
                            ft.FieldName = string.Empty;
                        }
                    }

                    // The area name is built from the tokens between the leading one and the last
                    // two, each followed by a space: tokens File, Some, Name, t1, t2 give IbName
                    // "Some Name ".
                    values.RemoveAt(values.Count - 1);
                    values.RemoveAt(values.Count - 1);

                    for (int j = 1; j < values.Count; j++)
                    {
                        if (j != values.Count)
                        {
                            ft.IbName = ft.IbName + values[j] + " ";
                        }
                        else
                        {
                            ft.IbName = ft.IbName + values[j];
                        }
                    }

                    dataTitles.Add(ft);
                    // Moves past the dashed lines and the File line to the first field line; the
                    // outer loop then resumes after it, and field lines do not match the
                    // three-line block pattern.
                    i = i + 3;

                    for (int j = i; j < allLines.Length; j++)
                    {
                        List<string> values2 = allLines[j].Split(';').ToList();
                        // An empty line ends the area's field list.
                        if (string.IsNullOrEmpty(allLines[j]))
                        {
                            break;
                        }

                        // Field entries copy the area's code, name and index; the number and name
                        // are the first two semicolon-separated columns, and with XML names
                        // present the XML name is the last column.
                        FieldHelp fieldHelp = new FieldHelp
                        {
                            Ib = ft.Ib,
                            IbName = ft.IbName,
                            FieldNr = Convert.ToInt32(values2[0].Trim()),
                            FieldName = values2[1].Trim(),
                            InfoAreaIndex = ft.InfoAreaIndex
                        };

                        if (_xmlNamesInFile)
                        {
                            fieldHelp.XmlName = values2[values2.Count - 1].Trim();
                        }

                        dataTitles.Add(fieldHelp);
                    }
                }

                _progressBar.Value++;
                Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
            }

            return dataTitles;
        }

        private List<FieldHelp> ReadMmdbstrFileInfoArea(string[] allLines)
        {
            // Parses the InfoArea layout: the first two lines are skipped and every following line
            // is Ib;FieldNr;Name, with the XML name as the last column when the header lists it. A
            // line with field number -1 starts a new area: its name becomes IbName for the
            // following lines and the index goes up by one. AB;-1;Alpha then AB;1;First give two
            // entries with index 0 and IbName Alpha, the second with FieldName First; lines before
            // the first -1 line get index -1 and an empty area name.
            List<FieldHelp> dataTitles = new List<FieldHelp>();

            if (allLines.Length > 2)
            {
                _progressBar.Minimum = 0;
                _progressBar.Value = 0;
                UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);
                _progressBar.Maximum = allLines.Length;

                // check if names are exported with XmlNames
                if (allLines[0].Contains("XmlName"))
                {
                    _xmlNamesInFile = true;
                }

                string ibName = string.Empty;
                int index = -1;

                for (int i = 2; i < allLines.Length; i++)
                {
                    List<string> values = allLines[i].Split(';').ToList();

                    FieldHelp fieldHelp = new FieldHelp
                    {
                        Ib = values[0].Trim(),
                        FieldNr = Convert.ToInt32(values[1].Trim()),
                        FieldName = values[2].Trim()
                    };

                    if (fieldHelp.FieldNr == -1)
                    {
                        // The area's own entry keeps FieldNr -1 and an empty FieldName, so a
                        // lookup by code alone finds it first.
                        ibName = values[2].Trim();
                        fieldHelp.FieldName = string.Empty;
                        index++;
                    }

                    fieldHelp.IbName = ibName;
                    fieldHelp.InfoAreaIndex = index;

                    if (_xmlNamesInFile)
                    {
                        fieldHelp.XmlName = values[values.Count - 1].Trim();
                    }

                    dataTitles.Add(fieldHelp);

                    _progressBar.Value++;
                    Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
                }
            }           

            return dataTitles;
        }

        private void CancelExportClick(object sender, RoutedEventArgs e)
        {
            // While an export runs, this handler runs inside one of the loops' Dispatcher.Invoke
            // calls, and the exception comes out of that call into the nearest catch for
            // Page4Export.CancelException.
            throw new Page4Export.CancelException("Export canceled by the user.");
        }

        private void WriteDataToExcel(string path, List<FieldHelp> data, StringBuilder logInfo, ref string errorMessage)
        {
            // Writes data to a new workbook through Excel automation, one row per item below a
            // bold title row, and saves it to path. The sheet is named Processing because the
            // reference hyperlinks address cells as Processing!A<row>. Errors are shown, logged
            // and passed back through errorMessage instead of being thrown; the finally block
            // closes the workbook, quits Excel and restores the thread culture on every path.
            object misValue = System.Reflection.Missing.Value;
            string errorMessageExcel = string.Empty;

            // Save the current culture information apply ENG for correct export
            var originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // Thirteen columns A to M, plus N for XML names; the bold ranges and the column
            // numbers used per row depend on this order.
            List<string> titles = new List<string>()
            {
                "Info Area ID",
                "Info Area Name",
                "Field Name",
                "Field No.",
                "Description",
                "Functionality",
                "Comment",
                "Reference",
                "Reference Info Area",
                "Reference Field",
                "Do not update",
                "Administrator Info",
                "Referenced by"
            };

            if (ExportXmlFieldNames)
            {
                titles.Add("XML Field Name");
            }

            Excel.Application excelApp = null;

            Excel.Workbook excelWorkbook = null;

            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);

            _progressBar.Maximum = data.Count;

            try
            {
                // Excel runs hidden, without alerts and non-interactive, so SaveAs replaces an
                // existing file without asking and the user cannot edit the sheet while it fills;
                // Interactive is switched back on in every catch and in finally.
                Excel.Application xlApp = (Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                xlApp.Visible = false;
                xlApp.DisplayAlerts = false;
                xlApp.Interactive = false;     

                excelApp = xlApp;
                excelWorkbook = excelApp.Workbooks.Add(misValue);

                // If the active sheet is not a Worksheet nothing is written, and the workbook is
                // closed in finally without having been saved.
                Excel._Worksheet excelWorksheet = excelWorkbook.ActiveSheet as Excel.Worksheet;

                if (excelWorksheet != null)
                {
                    excelWorksheet.Name = "Processing";

                    logInfo.AppendLine("Exporting data to file: ");
                    logInfo.AppendLine(path);

                    // Add titles
                    for (int i = 0; i < titles.Count; i++)
                    {
                        excelWorksheet.Cells[1, i + 1] = titles[i];
                    }

                    // M1 and N1 are the last title cells for 13 and 14 titles.
                    if (!ExportXmlFieldNames)
                    {
                        excelWorksheet.Range["A1", "M1"].Font.Bold = true;
                    }
                    else
                    {
                        excelWorksheet.Range["A1", "N1"].Font.Bold = true;
                    }

                    // AutoFit runs on the titles only, before any data is written; columns E and F
                    // get a fixed width later.
                    excelWorksheet.Columns.AutoFit();

                    // Add data
                    for (int i = 0; i < data.Count; i++)
                    {
                        // Row i + 2 holds data[i] because row 1 holds the titles; CreateLink uses
                        // the same offset for hyperlink targets.
                        excelWorksheet.Cells[i + 2, 1] = data[i].Ib;
                        excelWorksheet.Cells[i + 2, 2] = data[i].IbName;
                        excelWorksheet.Cells[i + 2, 3] = data[i].FieldName;
                        excelWorksheet.Cells[i + 2, 4] = data[i].FieldNr;
                        excelWorksheet.Cells[i + 2, 5] = data[i].Description;
                        excelWorksheet.Cells[i + 2, 6] = data[i].Functionality;
                        excelWorksheet.Cells[i + 2, 7] = data[i].Comment;

                        // The link in column H points at column A of the referenced item's row,
                        // with text such as AB, 5: a referenced item at list index 4 has Cell 6
                        // and the address Processing!A6.
                        if (data[i].ReferenceId > 0)
                        {
                            // Add hyperlink to reference field
                            string address = string.Format("Processing!A{0}", data[i].Reference.Cell);
                            excelWorksheet.Hyperlinks.Add(excelWorksheet.Range[string.Format("H{0}", i + 2), Type.Missing], string.Empty, address, misValue, string.Format("{0}, {1}", data[i].Reference.InfoArea, data[i].Reference.FieldNr));

                            // change color of text from reference field only if placeholder option is not chosen
                            if (!ReplacePlaceholder)
                            {
                                excelWorksheet.Range[string.Format("E{0}", i + 2), string.Format("F{0}", i + 2)].Font.Color = System.Drawing.Color.Green;
                            }
                        }

                        if (!string.IsNullOrEmpty(data[i].Reference.InfoArea))
                        {
                            excelWorksheet.Cells[i + 2, 5] = data[i].Reference.Description;
                            excelWorksheet.Cells[i + 2, 6] = data[i].Reference.Functionality;
                            excelWorksheet.Cells[i + 2, 9] = data[i].Reference.InfoArea;
                            excelWorksheet.Cells[i + 2, 10] = data[i].Reference.FieldNr;

                            // Same leading-zero formatting as for column A below, applied to the
                            // reference code in column I.
                            if (data[i].Reference.InfoArea.StartsWith("0"))
                            {
                                excelWorksheet.Range[string.Format("I{0}", i + 2), Type.Missing].NumberFormat = "0#";
                            }

                            // NumberFormat doesnt work for manyPAL -> 00
                            if (data[i].Reference.InfoArea == "00")
                            {
                                excelWorksheet.Range[string.Format("I{0}", i + 2), Type.Missing].NumberFormat = "00";
                            }
                        }
                        else
                        {
                            excelWorksheet.Cells[i + 2, 9] = string.Empty;
                            excelWorksheet.Cells[i + 2, 10] = string.Empty;
                        }

                        // Do not update is written as 1 or left empty, not as TRUE or FALSE.
                        if (data[i].DoNotUpdate)
                        {
                            excelWorksheet.Cells[i + 2, 11] = 1;
                        }
                        else
                            excelWorksheet.Cells[i + 2, 11] = string.Empty;

                        excelWorksheet.Cells[i + 2, 12] = data[i].AdministratorInfo;
                        excelWorksheet.Cells[i + 2, 13] = data[i].ReferencedBy;

                        if (ExportXmlFieldNames)
                        {
                            excelWorksheet.Cells[i + 2, 14] = data[i].XmlName;
                        }

                        // Excel stores a code such as 05 as the number 5, and format 0# shows it
                        // as 05 again; code 00 becomes 0, which 0# would show as 0, so that code
                        // gets format 00.
                        if (data[i].Ib.StartsWith("0"))
                        {
                            excelWorksheet.Range[string.Format("A{0}", i + 2), Type.Missing].NumberFormat = "0#";
                        }

                        // NumberFormat doesnt work for many PAL -> 00
                        if (data[i].Ib == "00")
                        {
                            excelWorksheet.Range[string.Format("A{0}", i + 2), Type.Missing].NumberFormat = "00";
                        }

                        // Report progress
                        _progressBar.Value++;
                        Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);

                        // set width, if texts too long
                        excelWorksheet.Range[string.Format("E{0}", i + 2), Type.Missing].ColumnWidth = 50;
                        // ColumnWidth on one cell sets its whole column, so E and F end at width
                        // 50; WrapText applies to each written cell.
                        excelWorksheet.Range[string.Format("E{0}", i + 2), Type.Missing].WrapText = true;

                        excelWorksheet.Range[string.Format("F{0}", i + 2), Type.Missing].ColumnWidth = 50;
                        excelWorksheet.Range[string.Format("F{0}", i + 2), Type.Missing].WrapText = true;

                        // Alignment and font size cover A to M only, so column N keeps the
                        // defaults.
                        excelWorksheet.Range[string.Format("A{0}", i + 2), string.Format("M{0}", i + 2)].VerticalAlignment = Excel.XlVAlign.xlVAlignTop;

                        excelWorksheet.Range[string.Format("A{0}", i + 2), string.Format("M{0}", i + 2)].Cells.Font.Size = 10;
                    }

                    // save excel workbook
                    excelWorkbook.SaveAs(path,
                            misValue,
                            misValue,
                            misValue,
                            misValue,
                            misValue,
                            Excel.XlSaveAsAccessMode.xlNoChange,
                            misValue,
                            misValue,
                            misValue,
                            misValue,
                            misValue
                        );

                   
                  
                    // Once the file is saved, cancel is turned off and the number of written
                    // records is logged.
                    _cancelExport.IsEnabled = false;
                    logInfo.AppendLine("Number of FH records exported : " + data.Count.ToString());
                }
            }
            catch (Page4Export.CancelException ex)
            {
                if (excelApp != null)
                {
                    excelApp.Interactive = true;
                }
                  
                // The local errorMessageExcel is copied to the caller's errorMessage at the end,
                // so Export sees the failure and skips the success text; on cancel the export
                // button is also disabled.
                errorMessageExcel = ex.Message;
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);

                logInfo.AppendLine(ex.Message);
                logInfo.AppendLine(ex.StackTrace);
                _progressBar.Value = 0;
                _buttonExport.IsEnabled = false;
                _cancelExport.IsEnabled = false;
                _textBlock.Text = string.Empty;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                if (excelApp != null)
                {
                    excelApp.Interactive = true;
                }

                // Cannot create ActiveX component.
                if (ex.HResult.Equals(-2147221164))
                {
                    // This HResult gets a readable message for the log and dialog; other COM
                    // errors pass their own message through.
                    errorMessageExcel = "Microsoft Office Excel application not installed on this computer";
                    logInfo.AppendLine(errorMessageExcel);
                }
                else
                {
                    errorMessageExcel = ex.Message;
                }

                MessageBox.Show(errorMessageExcel, "Info", MessageBoxButton.OK, MessageBoxImage.Information);

                logInfo.AppendLine(ex.Message);
                logInfo.AppendLine(ex.StackTrace);
                _textBlock.Text = string.Empty;
                _cancelExport.IsEnabled = false;
                _progressBar.Value = 0;
            }
            catch (Exception ex)
            {
                if (excelApp != null)
                {
                    excelApp.Interactive = true;
                }
               
                errorMessageExcel = ex.Message;
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);

                logInfo.AppendLine(ex.Message);
                logInfo.AppendLine(ex.StackTrace);
                _textBlock.Text = string.Empty;
                _cancelExport.IsEnabled = false;
                _progressBar.Value = 0;
            }
            finally
            {
                // With alerts off, closing an unsaved workbook after a failure does not prompt.
                if (excelWorkbook != null)
                {
                    // Close no workbook should be opened -> close excel app
                    excelWorkbook.Close(misValue, misValue, misValue);
                }

                if (excelApp != null)
                {                  
                    //release the excel com object
                    excelApp.Interactive = true;
                    excelApp.UserControl = true;
                    // Interactive and UserControl are set back before Quit on every path that
                    // created Excel.
                    excelApp.Quit();
                }

                // Restore the original culture
                System.Threading.Thread.CurrentThread.CurrentCulture = originalCulture;
            }

            // Receives an empty string on success, so the caller's errorMessageExcel stays empty.
            errorMessage = errorMessageExcel;
        }

        private void Page2ExportFhIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs both when the page is shown and when it is hidden. Without a target language,
            // export and cancel are disabled and the date and update-language controls follow the
            // items-changed box; with a language chosen, export is enabled. The status text and
            // progress bar are reset either way, clearing results of an earlier export.
            if (string.IsNullOrEmpty(_languages.Text))
            {
                _buttonExport.IsEnabled = false;
                _cancelExport.IsEnabled = false;

                if (_itemsChangedAfter.IsChecked == true)
                {
                    _selectedDate.IsEnabled = true;
                    _hour.IsEnabled = true;
                    _minute.IsEnabled = true;
                    _up.IsEnabled = true;
                    _down.IsEnabled = true;
                    _checkUpdatesForLanguage.IsEnabled = true;
                    _updatesForLanguage.IsEnabled = true;
                }
                else
                {
                    _selectedDate.IsEnabled = false;
                    _hour.IsEnabled = false;
                    _minute.IsEnabled = false;
                    _up.IsEnabled = false;
                    _down.IsEnabled = false;
                    _checkUpdatesForLanguage.IsEnabled = false;
                    _updatesForLanguage.IsEnabled = false;
                }
            }
            else
            {
                _buttonExport.IsEnabled = true;
            }

            _textBlock.Text = string.Empty;
            _progressBar.Value = 0;
        }

        public static bool CheckFileOpen(string path, ref string errorMessage)
        {
            // Tests whether the target file can be opened; any failure, such as another process
            // holding it or missing access, counts as open, and its message goes to errorMessage.
            // A path that does not exist reports not open, so a new file can be created.
            bool isOpen = false;

            if (File.Exists(path))
            {
                FileStream fs = null;

                try
                {
                    // The empty using opens and closes the file at once; File.Open with default
                    // read-write access and no sharing fails while another process has the file
                    // open.
                    using (fs = File.Open(path, FileMode.Open))
                    {
                    }
                }
                catch (Exception ex)
                {
                    isOpen = true;
                    errorMessage = ex.Message;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            return isOpen;
        }

        // get the row of the referenced field help in the same sheet
        private void CreateLink(List<FieldHelp> data)
        {
            // Stores in each referencing item the worksheet row of the item it points to, matched
            // by info area and field number; the first match wins and the row is list index plus 2
            // for the title row. If the referenced AB field 5 sits at index 4, Reference.Cell
            // becomes 6; no match leaves Cell unchanged. It must run after GetNames' reordering,
            // on the list the writer uses.
            UpdateProgressBarDelegate updProgress = new UpdateProgressBarDelegate(_progressBar.SetValue);

            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            _progressBar.Maximum = data.Count;

            for (int i = 0; i < data.Count; i++)
            {
                // Only items with a positive ReferenceId are linked, matching the items for which
                // the writer adds a hyperlink.
                if (data[i].ReferenceId > 0)
                {
                    for (int j = 0; j < data.Count; j++)
                    {
                        // get corresponding cell
                        if (data[i].Reference.InfoArea == data[j].Ib && data[i].Reference.FieldNr == data[j].FieldNr)
                        {                          
                            data[i].Reference.Cell = j + 2;
                            break;
                        }
                    }
                }

                _progressBar.Value++;
                Dispatcher.Invoke(updProgress, DispatcherPriority.Background, ProgressBar.ValueProperty, _progressBar.Value);
            }
        }

        private void ItemsChangedAfterClick(object sender, RoutedEventArgs e)
        {
            // Keeps the date, time and update-language controls and the stored flags in step with
            // the items-changed box; unchecking it clears CheckUpdatesForLanguage and
            // TextsChangedAfter even while their boxes stay checked, and checking it again
            // restores both from those boxes.
            if (_itemsChangedAfter.IsChecked.Value)
            {
                _selectedDate.IsEnabled = true;
                _hour.IsEnabled = true;
                _minute.IsEnabled = true;
                _up.IsEnabled = true;
                _down.IsEnabled = true;
                _checkUpdatesForLanguage.IsEnabled = true;

                if (_checkUpdatesForLanguage.IsChecked.Value)
                {
                    _updatesForLanguage.IsEnabled = true;
                    _textsChangedAfter.IsEnabled = true;

                    CheckUpdatesForLanguage = true;

                    if (_textsChangedAfter.IsChecked.Value)
                    {
                        TextsChangedAfter = true;
                    }
                    else
                    {
                        TextsChangedAfter = false;
                    }
                }
                else
                {
                    _updatesForLanguage.IsEnabled = false;
                    _textsChangedAfter.IsEnabled = false;

                    CheckUpdatesForLanguage = false;
                    TextsChangedAfter = false;
                }
            }
            else
            {
                _selectedDate.IsEnabled = false;
                _hour.IsEnabled = false ;
                _minute.IsEnabled = false;
                _up.IsEnabled = false;
                _down.IsEnabled = false;
                _checkUpdatesForLanguage.IsEnabled = false;
                _updatesForLanguage.IsEnabled = false;
                _textsChangedAfter.IsEnabled = false;

                CheckUpdatesForLanguage = false;
                TextsChangedAfter = false;
            }
        }

        private void CheckUpdatesForLanguageClick(object sender, RoutedEventArgs e)
        {
            // The texts-changed box is offered only while the items-changed box is also checked;
            // otherwise TextsChangedAfter is cleared whatever its box shows.
            if (_checkUpdatesForLanguage.IsChecked.Value)
            {
                CheckUpdatesForLanguage = true;
                _updatesForLanguage.IsEnabled = true;

                if (_itemsChangedAfter.IsChecked.Value)
                {
                    _textsChangedAfter.IsEnabled = true;

                    if (_textsChangedAfter.IsChecked.Value)
                    {
                        TextsChangedAfter = true;
                    }
                    else
                    {
                        TextsChangedAfter = false;
                    }
                }
                else
                {
                    _textsChangedAfter.IsEnabled = false;
                    TextsChangedAfter = false;
                }
            }
            else
            {
                _updatesForLanguage.IsEnabled = false;
                _textsChangedAfter.IsEnabled = false;

                CheckUpdatesForLanguage = false;
                TextsChangedAfter = false;
            }

        }

        private void TextsChangedAfterClick(object sender, RoutedEventArgs e)
        {
            // Copies the box into TextsChangedAfter; the other handlers enable the box when both
            // the items-changed and check-updates boxes are checked.
            if (_textsChangedAfter.IsChecked.Value)
            {
                TextsChangedAfter = true;
            }
            else
            {
                TextsChangedAfter = false;
            }
        }

        /// <summary>
        /// format: Language(LanguageNr)
        /// </summary>
        private void UpdatesForLanguageSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Parses the language number from the Name (Nr) item as LanguagesSelectionChanged
            // does. A clash with the target clears this box's text but leaves
            // SelectedLanguageForUpdates as parsed, and Export checks the text again.
            Page1ExportFh page1ExportFh = this.GetPage<Page1ExportFh>();

            if (_updatesForLanguage.SelectedIndex > -1)
            {
                string selectedLanguage = _updatesForLanguage.Items[_updatesForLanguage.SelectedIndex].ToString();
                // Setting Text to the item keeps the exact Name (Nr) string for the clash
                // comparison with the target box.
                _updatesForLanguage.Text = selectedLanguage;

                // Separator.
                string[] b = { " (", ")" };
                string[] b1 = selectedLanguage.Split(b, StringSplitOptions.RemoveEmptyEntries);
                string selected = b1[b1.Length - 1];

                for (int i = 0; i < page1ExportFh.Languages.Count; i++)
                {
                    if (page1ExportFh.Languages[i].LanguageNr.ToString() == selected)
                    {
                        SelectedLanguageForUpdates = page1ExportFh.Languages[i].LanguageNr;
                    }
                }
            }

            // prevent the selection of the same languages
            if ((_languages.Text == _updatesForLanguage.Text) && _updatesForLanguage.Text != string.Empty)
            {
                MessageBox.Show("Please select a language which is different than the 'language to export'", "Select different language", MessageBoxButton.OK, MessageBoxImage.Information);
                _updatesForLanguage.Text = string.Empty;
            }

            // Enables export once both boxes hold text; it never disables it here.
            if ((_languages.Text != string.Empty) && (_updatesForLanguage.Text != string.Empty))
            {
                _buttonExport.IsEnabled = true;
            }
        }

        private bool CheckFileExistance()
        {
            // Checks the prerequisites of the two file-based options. A missing file gives one
            // message naming the chosen options, joined by and with the plural verb when both are
            // chosen. With the file present, the XML option also requires XmlName in the first
            // line.
            string mmdbstrFilePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString(), "db\\mm_dbstr.txt");
            if (File.Exists(mmdbstrFilePath) == false)
            {
                string options = string.Empty;
                if (ReplacePlaceholder)
                {
                    options = "'Resolve placeholders for fields and info areas'";
                }

                if (ReplacePlaceholder && ExportXmlFieldNames)
                {
                    options += " and ";
                }

                if (ExportXmlFieldNames)
                {
                    options += "'Export XML field names'";
                }

                string message;
                if (ReplacePlaceholder && ExportXmlFieldNames)
                {
                    message = $"The options {options} were chosen but the required file was not found.";
                }
                else
                {
                    message = $"The option {options} was chosen but the required file was not found.";
                }

                MessageBox.Show(message, "Missing file: mm_dbstr.txt", MessageBoxButton.OK, MessageBoxImage.Information);

                return false;
            }
            else
            {
                if (ExportXmlFieldNames)
                {
                    string[] allLines = File.ReadAllLines(mmdbstrFilePath);

                    // Same header test the parsers use to set _xmlNamesInFile, so passing it means
                    // the last column of each row will be read as the XML name.
                    if (allLines[0].Contains("XmlName") == false)
                    {
                        MessageBox.Show("The option 'Export XML field names' was chosen but the required file does not contain Xml Names", "Missing Xml Names in file: mm_dbstr.txt", MessageBoxButton.OK, MessageBoxImage.Information);
                        return false;
                    }
                }
            }

            return true;
        }

        // fieldHelpInfos i.e. list of info areas and fields and their names
        private string GetNames(IEnumerable<FieldHelp> fieldHelpInfos, string placeholder)
        {
            // Resolves one placeholder of the form {code} or {code/field}. Remove(0, 1) drops the
            // opening brace, and the string is then one shorter, so index Length - 2 of the
            // original is the closing brace; splitting on / gives the parts. {AB} yields the area
            // name of AB, {AB/5} the name of field 5, and {AB/Name} the field whose XML name
            // matches ignoring case. An empty result means nothing matched; returning the
            // placeholder itself marks it as not replaced.
            string[] parts = placeholder.Remove(0, 1).Remove(placeholder.Length - 2, 1).Split('/');

            // A single part names an info area, and the first entry with that code, the area's own
            // entry in both parsers, supplies IbName.
            if (parts.Length == 1)
            {
                string infoArea = parts[0].Trim();
                // Codes of 1 or more than 4 characters are not looked up, so {A} or {ABCDE} yields
                // an empty string and stays in the text.
                if (infoArea.Length > 1 && infoArea.Length < 5)
                {
                    FieldHelp found = fieldHelpInfos.Where(info => info.Ib == infoArea).FirstOrDefault();
                    if (found != null)
                    {
                        return found.IbName;
                    }
                }
                return string.Empty;
            }

            if (parts.Length == 2)
            {
                string infoArea = parts[0].Trim();
                string fieldNr = parts[1].Trim();

                if (infoArea.Length > 1 && infoArea.Length < 5)
                {
                    // is fieldNr a number
                    if (fieldNr.All(char.IsDigit))
                    {
                        FieldHelp found = fieldHelpInfos.Where(info => info.Ib == infoArea && info.FieldNr.ToString() == fieldNr).FirstOrDefault();
                        if (found != null)
                        {
                            return found.FieldName;
                        }
                    }
                    else
                    {
                        // is fieldNr an Xml Name
                        FieldHelp found = fieldHelpInfos.Where(info => info.Ib == infoArea && string.Equals(info.XmlName, fieldNr, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                        if (found != null)
                        {
                            return found.FieldName;
                        }
                        else
                        {
                            // export without Xml names in file, just leave the placehoder
                            if (_xmlNamesInFile == false)
                            {
                                // Without XML names in the file a name-based placeholder cannot be
                                // resolved, so it is returned unchanged and logged as not
                                // replaced; with XML names in the file an unknown name gives an
                                // empty string instead.
                                return placeholder;
                            }
                        }
                    }
                }
                
                return string.Empty;                
            }

            // Three or more parts, as in {A/B/C}, return the placeholder unchanged and are logged
            // as not replaced.
            return placeholder;
        }

        private List<string> GetPlaceholders(string text)
        {
            // Returns every brace-delimited substring in order; the lazy pattern stops at the
            // first closing brace, so "see {AB} and {AB/2}" gives {AB} and {AB/2}, and a repeated
            // placeholder appears once per occurrence. Null or blank texts give an empty list, so
            // texts that were never loaded can be passed in.
            List<string> placeholders = new List<string>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return placeholders;
            }
            else
            {
                string pattern = @"\{.*?\}";
                
                foreach (Match item in Regex.Matches(text, pattern))
                {
                    placeholders.Add(item.Value);
                }
            }

            return placeholders;
        }

        private void FindPlaceholdersAndReplaceWithNames(List<FieldHelp> fieldHelpInfos, FieldHelp fieldHelp, StringBuilder logInfo)
        {
            // Replaces placeholders in the item's three texts and in both referenced texts, using
            // the names parsed from mm_dbstr.txt. Each found name replaces every occurrence of its
            // placeholder. An empty result leaves the placeholder in place without clearing
            // allReplaced; only a result equal to the placeholder marks the item as not fully
            // replaced.
            bool allReplaced = true;

            List<string> placeholders = GetPlaceholders(fieldHelp.Description);
            if (placeholders.Count > 0)
            {
                foreach (string placeholder in placeholders)
                {
                    string replace = GetNames(fieldHelpInfos, placeholder);
                    if (replace == placeholder)
                    {
                        allReplaced = false;
                    }

                    // if not names found, leave the placehoder 
                    if (replace != string.Empty)
                    {
                        fieldHelp.Description = fieldHelp.Description.Replace(placeholder, replace);
                    }
                }
            }

            placeholders = GetPlaceholders(fieldHelp.Functionality);       
            if (placeholders.Count > 0)
            {
                foreach (string placeholder in placeholders)
                {
                    string replace = GetNames(fieldHelpInfos, placeholder);
                    if (replace == placeholder)
                    {
                        allReplaced = false;
                    }

                    if (replace != string.Empty)
                    {
                        fieldHelp.Functionality = fieldHelp.Functionality.Replace(placeholder, replace);
                    }
                }
            }

            placeholders = GetPlaceholders(fieldHelp.AdministratorInfo);
            if (placeholders.Count > 0)
            {
                foreach (string placeholder in placeholders)
                {
                    string replace = GetNames(fieldHelpInfos, placeholder);
                    if (replace == placeholder)
                    {
                        allReplaced = false;
                    }

                    if (replace != string.Empty)
                    {
                        fieldHelp.AdministratorInfo = fieldHelp.AdministratorInfo.Replace(placeholder, replace);
                    }
                }
            }

            // reference info area
            placeholders = GetPlaceholders(fieldHelp.Reference.Description);
            // Reference is set on every item the readers finish, and its texts may be unset when
            // there was no referenced text, which GetPlaceholders accepts.
            if (placeholders.Count > 0)
            {
                foreach (string placeholder in placeholders)
                {
                    string replace = GetNames(fieldHelpInfos, placeholder);
                    if (replace == placeholder)
                    {
                        allReplaced = false;
                    }

                    if (replace != string.Empty)
                    {
                        fieldHelp.Reference.Description = fieldHelp.Reference.Description.Replace(placeholder, replace);
                    }
                }
            }

            placeholders = GetPlaceholders(fieldHelp.Reference.Functionality);
            if (placeholders.Count > 0)
            {
                foreach (string placeholder in placeholders)
                {
                    string replace = GetNames(fieldHelpInfos, placeholder);
                    if (replace == placeholder)
                    {
                        allReplaced = false;
                    }

                    if (replace != string.Empty)
                    {
                        fieldHelp.Reference.Functionality = fieldHelp.Reference.Functionality.Replace(placeholder, replace);
                    }
                }
            }

            // One log line per item, naming its code and field number, however many placeholders
            // were not replaced.
            if (allReplaced == false)
            {
                logInfo.AppendLine(string.Format("InfoAreaId: {0}, FieldNo: {1}. Placeholder not replaced with actual names for info area and field", fieldHelp.Ib, fieldHelp.FieldNr));
            }
        }

        private void SetTextForFieldHelp(FieldHelp fieldHelp, string type, string text)
        {
            // Routes a text to the field named by type, using the same three strings as
            // GetTextForFieldHelp; any other value is ignored.
            switch (type)
            {
                case "description":
                    fieldHelp.Description = text;
                    break;
                case "functionality":
                    fieldHelp.Functionality = text;
                    break;
                case "administratorInfo":
                    fieldHelp.AdministratorInfo = text;
                    break;
            }
        }

        private void HourGotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the default 00 on focus so a typed value is not appended to it; any other
            // value stays for editing.
            _hour.Text = _hour.Text == "00" ? string.Empty : _hour.Text;
        }

        private void MinuteGotFocus(object sender, RoutedEventArgs e)
        {
            _minute.Text = _minute.Text == "00" ? string.Empty : _minute.Text;
        }

        private void HourKeyDown(object sender, KeyEventArgs e)
        {
            // D0 - D9 and NumPad0 - NumPad9
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                // KeyDown fires before the typed digit is inserted, so a box already holding two
                // characters is emptied and the new digit starts a fresh value: typing 1, 5 and
                // then 2 leaves 2.
                if (_hour.Text.Length == 2)
                {
                    _hour.Text = string.Empty;
                }
            }
        }

        private void MinuteKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                // Same two-character restart as the hour box.
                if (_minute.Text.Length == 2)
                {
                    _minute.Text = string.Empty;
                }
            }
        }

        private void HourLostFocus(object sender, RoutedEventArgs e)
        {
            // Normalizes the hour on leaving the box so GetDateTime appends two digits: 7 becomes
            // 07, while 25 or text becomes 00.
            _hour.Text = ImproveTimeFormat(true, _hour.Text);
        }
        private void MinuteLostFocus(object sender, RoutedEventArgs e)
        {
            _minute.Text = ImproveTimeFormat(false, _minute.Text);
        }

        private void HourPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Records that the hour box was the last one left, so the step buttons act on it.
            _lostFocusHourControl = true;
            _lostFocusMinuteControl = false;
        }

        private void MinutePreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _lostFocusMinuteControl = true;
            _lostFocusHourControl = false;
        }

        private int GetHour(string text)
        {
            // Returns the hour for stepping: a parsed value 0–23 as it is, a parsed value above 23
            // as 0, and -1 when the text is not a non-negative whole number (empty, letters, a
            // minus sign), which the step buttons reset to 01.
            ushort result;
            if (ushort.TryParse(text, out result))
            {
                if (result < 24)
                {
                    return result;
                }

                return 0;
            }

            return -1;
        }

        private int GetMinute(string text)
        {
            // Same rules as GetHour with the range 0–59.
            ushort result;
            if (ushort.TryParse(text, out result))
            {
                if (result < 60)
                {
                    return result;
                }

                return 0;
            }

            return -1;
        }
        private void UpClick(object sender, RoutedEventArgs e)
        {
            // Steps the box that last lost focus by one, wrapping 23 to 00 for hours and 59 to 00
            // for minutes, and pads results below 10: 08 becomes 09, 9 becomes 10. An unreadable
            // value resets to 01.
            if (_lostFocusHourControl)
            {
                int currentHour = GetHour(_hour.Text);
                if (currentHour != -1)
                {
                    if (currentHour == 23)
                    {
                        _hour.Text = "00";
                    }
                    else
                    {
                        _hour.Text = (currentHour + 1).ToString();

                        _hour.Text = ImproveTimeFormat(true, _hour.Text);
                    }
                }
                else
                {
                    _hour.Text = "01";
                }
            }

            if (_lostFocusMinuteControl)
            {
                int currentMinuteHour = GetMinute(_minute.Text);
                if (currentMinuteHour != -1)
                {
                    if (currentMinuteHour == 59)
                    {
                        _minute.Text = "00";
                    }
                    else
                    {
                        _minute.Text = (currentMinuteHour + 1).ToString();

                        _minute.Text = ImproveTimeFormat(false, _minute.Text);
                    }
                }
                else
                {
                    _minute.Text = "01";
                }
            }
        }

        private void DownClick(object sender, RoutedEventArgs e)
        {
            // Mirror of UpClick: 00 wraps to 23 or 59, 10 becomes 09, and an unreadable value also
            // resets to 01.
            if (_lostFocusHourControl)
            {
                int currentHour = GetHour(_hour.Text);
                if (currentHour != -1)
                {
                    if (currentHour == 0)
                    {
                        _hour.Text = "23";
                    }
                    else
                    {
                        _hour.Text = (currentHour - 1).ToString();

                        _hour.Text = ImproveTimeFormat(true, _hour.Text);
                    }
                }
                else
                {
                    _hour.Text = "01";
                }
            }

            if (_lostFocusMinuteControl)
            {
                int currentMinuteHour = GetMinute(_minute.Text);
                if (currentMinuteHour != -1)
                {
                    if (currentMinuteHour == 0)
                    {
                        _minute.Text = "59";
                    }
                    else
                    {
                        _minute.Text = (currentMinuteHour - 1).ToString();

                        _minute.Text = ImproveTimeFormat(false, _minute.Text);
                    }
                }
                else
                {
                    _minute.Text = "01";
                }
            }
        }

        private string ImproveTimeFormat(bool isHour,  string text)
        {
            // Normalizes a time value to the two-digit form GetDateTime appends: values below 10
            // get a leading zero (7 and 007 both give 07), out-of-range values and text that is
            // not a non-negative number give 00, and values from 10 up are returned exactly as
            // typed.
            ushort result;
            if (ushort.TryParse(text, out result))
            {
                if (isHour)
                {
                    if (result > 23)
                    {
                        return "00";
                    }
                }
                else
                {
                    if (result > 59)
                    {
                        return "00";
                    }
                }

                if (result < 10)
                {
                    return "0" + result.ToString();
                }

                return text;
            }

            return "00";
        }

        private void GetDateTime()
        {
            // Builds the numeric cutoff from the year, two-digit month and day, the hour and
            // minute box texts and five zeros: with month 3, day 12, hour 09 and minute 30, the
            // part after the year is 03120930 followed by 00000, 17 digits in all for a four-digit
            // year. The hour and minute texts are appended unchanged, so the result depends on
            // them already holding two digits; without a selected date the previous cutoff is
            // kept.
            if (_selectedDate.SelectedDate.HasValue)
            {
                int year = _selectedDate.SelectedDate.Value.Year;
                int month = _selectedDate.SelectedDate.Value.Month;
                int day = _selectedDate.SelectedDate.Value.Day;

                string selectedDate = year.ToString();
               

                if (month < 10) {
                    selectedDate = selectedDate + "0" + month.ToString();
                } else {
                    selectedDate += month.ToString();
                }
                    

                if (day < 10) {
                    selectedDate = selectedDate + "0" + day.ToString();
                } else {
                    selectedDate += day.ToString();
                }
                    

                selectedDate += _hour.Text;
                selectedDate += _minute.Text;
                selectedDate += "00000";

                ItemsChangedAfterDate = Convert.ToInt64(selectedDate);
            }          
        }
    }
}
