/*
 * Imports field help rows read from an Excel file into a CRM database, on SQL Server or Oracle
 * depending on the start page's Mss flag. Import checks the chosen language and station number,
 * opens an append-mode log, reads the file, and hands the rows to ImportDataToMssDatabase or
 * ImportDataToOracleDatabase. Both import methods make two passes: the first inserts missing FH
 * rows through CreateFieldHelp, and the second updates each row through UpdateFieldHelp.
 * UpdateFieldHelp links or refreshes the row's description, functionality and administrator texts
 * in the _04 table through CheckTextTableById, CreateTextTable, AddTextForLanguage and
 * UpdateTextTable, and sets references to other rows through SetReferenceForFieldHelp. The tally
 * fields and the truncation flag are shared by all these methods; Import resets them at the start
 * of a run and reads them when it writes the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Text;
using System.Reflection;
using System.Data.SqlClient;

namespace TranslationTool
{
    public partial class Page2ImportFh : DependantPage
    {
        /// <summary>
        /// Called with false when an import starts and with true when it ends or is abandoned, so
        /// the main window can lock and release its controls. It stays null until
        /// SetGrayButtonDeleg is called, and every call site checks for null first.
        /// </summary>
        private GrayButtonDeleg _grayButtonDeleg;
        /// <summary>
        /// Tallies reported in the summary log line after an import; Import resets all three to
        /// zero before each run. This one counts only rows that existed before the run (IsUpdated
        /// set and IsCreated not set), and each such row counts once.
        /// </summary>
        private long _countUpdatedFieldHelp;
        /// <summary>
        /// Incremented by either CreateFieldHelp overload once its FH insert succeeds.
        /// </summary>
        private long _countCreatedFieldHelp;
        /// <summary>
        /// Incremented when an FH insert fails, or when a row is skipped because the 'Do not
        /// update' checkbox is checked and the database Core flag is set.
        /// </summary>
        private long _countIgnoredFieldHelp;
        /// <summary>
        /// Set by the create and update paths when a written comment is longer than
        /// MaxCommentLength. Import resets it before each run; while it is true the success text is
        /// withheld and a warning box is shown.
        /// </summary>
        private bool _commentsLengthExeeded;

        /// <summary>
        /// Allow back button control from the MainWindow
        /// </summary>
        public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg)
        {
            // Stored for later use; Import invokes it at the start and end of each run.
            _grayButtonDeleg = grayButtonDeleg;
        }

        /// <summary>
        /// Starts with the 'nothing chosen' values: -1 for the language and 0 for the station.
        /// Import rejects both until the user sets them.
        /// </summary>
        public Page2ImportFh()
        {
            InitializeComponent();
            SelectedLanguage = -1;
            StationNr = 0;
        }

        /// <summary>
        /// Language selected to import
        /// </summary>
        private long SelectedLanguage { get; set; }

        /// <summary>
        /// Station number for GridStations
        /// </summary>
        public int StationNr { get; set; }

        /// <summary>
        /// Do not update field help comment if comnment already exist - set on true
        /// </summary>
        public bool DoNotUpdate { get; set; }

        /// <summary>
        /// CRM table prefix
        /// </summary>
        private string TablePrefix
        {
            get
            {
                // Read from Page1ImportFh on every access, so the next query always uses the
                // prefix currently set on the first page. Every table name in this class is built
                // from this prefix plus _FH or _04.
                return GetPage<Page1ImportFh>().TablePrefix;
            }
        }

        //display a message if no language available
        private void LanguagesLoaded(object sender, RoutedEventArgs e)
        {
            // Runs when the language combo box loads; an empty list means Page1ImportFh supplied
            // no languages.
            if (_languages.Items.Count == 0)
            {
                MessageBox.Show("No languages are available", "No Languages Available", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        //get the selected language number that effects the generation of labels
        private void LanguagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Page1ImportFh page = GetPage<Page1ImportFh>();
            //get the language number from the selected item
            string[] separator = { " (", ")" };
            // Items have the form 'Name (Nr)'. Splitting on ' (' and ')' and dropping empty
            // entries leaves the number last, so 'German (2)' gives ['German', '2'] and selected
            // is '2'.
            if (_languages.SelectedIndex > -1)
            {
                string item = _languages.Items[_languages.SelectedIndex].ToString();
                _languages.Text = item;
                string[] words = item.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                string selected = words[words.Length - 1];
                // Matches on the number's string form. If no language matches, SelectedLanguage
                // keeps its previous value, but the Import button below is enabled anyway.
                for (int i = 0; i < page.Languages.Count; i++)
                {
                    if (page.Languages[i].LanguageNr.ToString() == selected)
                    {
                        SelectedLanguage = page.Languages[i].LanguageNr;
                    }
                }
                _buttonImport.IsEnabled = true;
            }
        }

        //refresh languages
        private void LanguagesIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Page1ImportFh page = GetPage<Page1ImportFh>();
            // When a language is already chosen, the list is rebuilt only if it differs from the
            // page's languages: the counts differ, or some language has no item with its 'Name
            // (Nr)' string. When no language is chosen, the list is always rebuilt. A rebuild
            // clears the items, which also drops the current selection.
            if (!String.IsNullOrEmpty(_languages.Text))
            {
                bool changed = false;
                var languages = page.Languages;
                // With equal counts, each page language is looked up among all items; one miss is
                // enough to mark the list as changed.
                if (languages.Count == _languages.Items.Count)
                {
                    for (int i = 0; i < languages.Count; i++)
                    {
                        bool exist = false;
                        for (int j = 0; j < _languages.Items.Count; j++)
                        {
                            // Built in the same format RefreshLanguages writes, so an unchanged
                            // language always finds its item.
                            string pomLang = languages[i].LanguageName + " (" + languages[i].LanguageNr.ToString() + ")";
                            if (_languages.Items[j].ToString() == pomLang)
                            {
                                exist = true;
                            }
                        }
                        if (!exist)
                        {
                            changed = true;
                        }
                    }
                    if (changed)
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

        /// <summary>
        /// Refreshes languages
        /// </summary>
        private void RefreshLanguages()
        {
            //send languages from MainWindowUserControl to GridLabels
            Page1ImportFh page = GetPage<Page1ImportFh>();
            //clear previous items
            _languages.Items.Clear();
            //add new items
            foreach (LanguageTable language in page.Languages)
            {
                // The 'Name (Nr)' format is what LanguagesSelectionChanged parses to get the
                // number back.
                string lang = language.LanguageName + " (" + language.LanguageNr.ToString() + ")";
                _languages.Items.Add(lang);
            }
        }

        /// <summary>
        /// Keeps StationNr in step with the text box. StationNr is first reset to 0, so an empty
        /// box means that no station is set.
        /// </summary>
        private void StationNrTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                StationNr = 0;
                if (_stationNr.Text != String.Empty)
                {
                    // Non-numeric text, or a value outside the int range, throws here. The catch
                    // shows the message and clears the box, which runs this handler again with
                    // empty text and leaves StationNr at 0. Negative numbers parse, but Import
                    // rejects any value below 1.
                    StationNr = Convert.ToInt32(_stationNr.Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                _stationNr.Text = String.Empty;
            }
        }

        /// <summary>
        /// Import field help
        /// </summary>
        private void Import(object sender, RoutedEventArgs e)
        {
            // Locks the inputs for the duration of the run; each exit path below re-enables the
            // controls it needs.
            _buttonImport.IsEnabled = false;
            _cancelImport.IsEnabled = true;
            _textBlock.Text = String.Empty;
            _languages.IsEnabled = false;
            _stationNr.IsEnabled = false;
            _doNotUpdate.IsEnabled = false;
            _progressBar.Value = 0;

            // Resets the tallies that the summary line at the end of the run reports.
            _countCreatedFieldHelp = 0;
            _countUpdatedFieldHelp = 0;
            _countIgnoredFieldHelp = 0;

            var startPage = GetPage<StartPage>();
            Page1ImportFh page = GetPage<Page1ImportFh>();
            string pathToFile = page.PathToImportFile;
            List<int> skippedRows = new List<int>();

            // By default the log is written to the application's base directory.
            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");
            try
            {
                // If a 'db' folder exists under the directory reached by two GetParent steps from
                // the base directory, the log goes there instead. Any exception while probing
                // leaves the default path in place.
                DirectoryInfo directory = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (directory != null)
                {
                    DirectoryInfo dir = Directory.GetParent(directory.ToString());
                    if (dir != null)
                    {
                        string path = Path.Combine(dir.ToString(), "db");
                        if (Directory.Exists(path))
                        {
                            logFile = Path.Combine(path, "TranslationTool.log");
                        }
                    }
                }
            }
            catch (Exception) { }

            // Opened in append mode, so each import adds to the same log. If it cannot be opened,
            // the user chooses to stop or to continue without a log. If the user continues, sw
            // stays null and the text collected in sb is never written.
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(logFile, true);
            }
            catch (Exception ec)
            {
                if (MessageBox.Show(String.Format("{0}\n\n Would you like to continue import anyway?", ec.Message), "Missing required privileges to access the path ", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    // Stopping restores the buttons and releases the main window before returning.
                    _buttonImport.IsEnabled = true;
                    _cancelImport.IsEnabled = false;
                    _textBlock.Text = String.Empty;
                    if (_grayButtonDeleg != null) _grayButtonDeleg.Invoke(true);
                    return;
                }
            }
            // Collects the whole log text for this run; the finally block below writes it in one
            // piece.
            StringBuilder sb = new StringBuilder();

            // Both inputs must be set: a language other than the -1 start value, and a station
            // number of 1 or more.
            if (SelectedLanguage != -1 && StationNr > 0)
            {
                bool isOpen = false;
                string error = String.Empty;
                string importError = String.Empty;
                // Reset here so that a flag left over from an earlier run does not carry over into
                // this one.
                _commentsLengthExeeded = false;
                try
                {
                    // The import proceeds only when CheckFileOpen returns false. On true, error
                    // holds the text shown in the else branch below.
                    isOpen = Page2ExportFh.CheckFileOpen(pathToFile, ref error);
                    if (!isOpen)
                    {
                        //import log
                        sb.AppendLine("*****" + DateTime.Now + "*****");
                        // The header identifies the run: assembly version, connection details from
                        // GetLogFromConnectionString, table prefix, target language and station
                        // number.
                        sb.AppendLine(String.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version));
                        sb.AppendLine("Import: Online Field Help");
                        sb.AppendLine("update CRM database connection:");
                        string logInfo = Page4Export.GetLogFromConnectionString(page.ConnectionString, startPage.Oracle);
                        sb.AppendLine(logInfo);
                        sb.AppendLine("Table prefix: " + page.TablePrefix);
                        sb.AppendLine("Target Language: " + SelectedLanguage.ToString());
                        sb.AppendLine("Station number: " + StationNr.ToString());

                        ////update status label
                        _textBlock.Text = "Please wait... ";
                        // Tells the main window to lock its controls while the run is in progress.
                        if (_grayButtonDeleg != null) _grayButtonDeleg.Invoke(false);

                        //get fieldHelp data from Excel file
                        var fieldHelps = ReadExcelFile(pathToFile, ref error, sb, skippedRows);
                        

                        // StartPage.Mss selects the SQL Server path; otherwise the Oracle path
                        // runs. Both append their own log lines to sb and set importError when
                        // something fails.
                        if (startPage.Mss)
                        {
                            ImportDataToMssDatabase(fieldHelps, ref importError, sb);
                        }
                        else
                        {
                            ImportDataToOracleDatabase(fieldHelps, ref importError, sb);
                        }
                        _cancelImport.IsEnabled = false;

                        // These counts are the shared fields that the create and update methods
                        // increment while the run is in progress.
                        sb.AppendLine(String.Format("Number of FH records imported: created {0}; updated {1}; ignored {2}", _countCreatedFieldHelp, _countUpdatedFieldHelp, _countIgnoredFieldHelp));

                        // The connection settings are saved only when the user chose to save them.
                        Settings settings = page.GetSettings();
                        if (settings.SaveSettings)
                        {
                            settings.SetSettings(startPage.Mss);
                        }
                        
                        // Success needs all four conditions at once: no read error, no import
                        // error, no skipped Excel row and no truncated comment. If any one fails,
                        // the success text is not shown.
                        if (error == String.Empty 
                            && importError == String.Empty 
                            && skippedRows.Count == 0
                            && !_commentsLengthExeeded)
                        {
                            _textBlock.Text = "Field Help is imported successfully";
                            sb.AppendLine("*****Field Help is imported successfully*****");
                        }
                        else
                        {
                            // The 'not all data' box covers import errors and skipped rows; a read
                            // error on its own shows no box.
                            if (importError != String.Empty || skippedRows.Count > 0)
                            {
                                MessageBox.Show(String.Format("Not all data could be imported to 'Field Help' table. \nPlease check the log file for more information.\n{0}", logFile), "Please check the log file", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                sb.AppendLine("*****Not all data could be imported to 'Field Help' table.*****");
                                if (skippedRows.Count > 0)
                                {
                                    sb.AppendLine("Skipped rows:");
                                    // The skipped row numbers are appended on a single line, each
                                    // followed by '; '.
                                    foreach (int row in skippedRows)
                                    {
                                        sb.Append(row.ToString() + "; ");
                                    }
                                }
                            }

                            // Truncation has its own warning box, which can appear in addition to
                            // the box above.
                            if (_commentsLengthExeeded)
                            {
                                MessageBox.Show(String.Format("Some texts of comments exeeded allowed length and therefore were truncated. \nPlease check the log file for more information.\n{0}", logFile), "Comments too long", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            
                            // There are error rows - do not show the success message 
                           _textBlock.Text = String.Empty;
                        }
                        // A blank line separates this run from the next one in the appended log.
                        sb.AppendLine();

                        // Re-enables the inputs so that another run can start.
                        _buttonImport.IsEnabled = true;
                        _languages.IsEnabled = true;
                        _stationNr.IsEnabled = true;
                        _doNotUpdate.IsEnabled = true;

                        if (_grayButtonDeleg != null) _grayButtonDeleg.Invoke(true);
                    }
                    else
                    {
                        // When the file check fails, nothing has been added to sb, so the finally
                        // block writes an empty string to the log.
                        MessageBox.Show(error, "open file error", MessageBoxButton.OK, MessageBoxImage.Error);
                        _buttonImport.IsEnabled = true;
                        _cancelImport.IsEnabled = false;
                    }
                }
                catch (Page4Export.CancelException ce)
                {
                    // A cancel raised during the run. The message and stack trace go to the log
                    // only if the run got past the file check.
                    SetControlsForException(ce.Message);
                    if (!isOpen)
                    {
                            sb.AppendLine(ce.Message);
                            sb.AppendLine(ce.StackTrace);
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure. SetControlsForException disables the Import button, so it
                    // is re-enabled here together with the other inputs, the main window is
                    // released, and the error is logged.
                    SetControlsForException(ex.Message);
                    _buttonImport.IsEnabled = true;
                    _languages.IsEnabled = true;
                    _stationNr.IsEnabled = true;
                    _doNotUpdate.IsEnabled = true;
                    if (_grayButtonDeleg != null) _grayButtonDeleg.Invoke(true);
                    sb.AppendLine("Error: " + ex.Message);
                    sb.AppendLine(ex.StackTrace);
                }
                finally
                {
                    // Runs on every path inside this branch, including exceptions. sw is null only
                    // when the user chose to continue without a log.
                    if (sw != null)
                    {
                        sw.Write(sb.ToString());
                        sw.Close();
                    }
                }
            }
            else
            {
                // Validation failed: the log is closed with nothing written. A separate box is
                // shown for each missing input, so both boxes can appear one after the other.
                if (sw != null) sw.Close();
                _cancelImport.IsEnabled = false;
                if (SelectedLanguage < 0)
                {
                    MessageBox.Show("Error: Please select a target language", "Missing Target Language", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                if (StationNr < 1)
                { 
                    MessageBox.Show("Error: Please insert a station number", "Missing Station Number", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                _buttonImport.IsEnabled = true;
                _languages.IsEnabled = true;
                _stationNr.IsEnabled = true;
                _doNotUpdate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Its signature matches DependencyObject.SetValue(DependencyProperty, object), so
        /// _progressBar.SetValue can be queued through Dispatcher.Invoke by the import loops.
        /// </summary>
        delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);

        /// <summary>
        /// Import data to MSSQL database
        /// </summary>
        /// <param name="data">field help data</param>
        /// <param name="errorMessage">error message</param>
        private void ImportDataToMssDatabase(IEnumerable<FieldHelp> data, ref string errorMessage, StringBuilder logInfo)
        {
            //get connection string
            string connectionString = GetPage<Page1ImportFh>().ConnectionString;

            // The bar tracks rows: Maximum is set to the row count, and Value goes up by one after
            // each row in each of the two passes.
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            // Binds this progress bar's SetValue method to the delegate through a method group
            // conversion.
            UpdateProgressBarDelegate p = _progressBar.SetValue;
            // With no rows, nothing happens: no connection is opened, nothing is logged and
            // errorMessage stays unchanged.
            if (data.Count() > 0)
            {
                logInfo.AppendLine("Importing data to update CRM database");
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    // One command object is reused for every statement in the run. Each query
                    // replaces CommandText, and every reader is closed before the next statement
                    // runs on the same connection.
                    SqlCommand command = connection.CreateCommand();

                    try
                    {
                        command.Connection.Open();

                        _progressBar.Maximum = Convert.ToInt64(data.Count());
                        // First pass: inserts an FH row for every Excel row whose TableCode and
                        // Field pair has none yet. Running all inserts before any update lets the
                        // second pass find rows created from this same file, including rows that
                        // other rows refer to.
                        foreach (FieldHelp d in data)
                        {
                            // This lookup has no LosKz filter, so a row with any LosKz value
                            // counts as existing and no new row is created for it.
                            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2}", TablePrefix, d.Ib, d.FieldNr);
                            command.CommandText = sqlCommand;
                            var reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                reader.Close();
                            }
                            else
                            {
                                reader.Close();
                                //if there is no data for Infoarea and fieldNr
                                CreateFieldHelp(command, d, logInfo);
                            }
                            // After Value++, setting the value again through the dispatcher at
                            // Background priority lets queued higher-priority work, such as
                            // rendering, run first. This way the bar redraws even though the loop
                            // keeps the UI thread busy.
                            _progressBar.Value++;
                            Dispatcher.Invoke(p, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                        }

                        // Second pass over the same rows; the bar starts again from zero.
                        _progressBar.Value = 0;
                        _progressBar.Maximum = Convert.ToInt64(data.Count());
                        // This pass depends on getting back the same FieldHelp objects as the
                        // first one, because it reads the Id and IsCreated values set there.
                        foreach (FieldHelp d in data)
                        {
                            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2}", TablePrefix, d.Ib, d.FieldNr);
                           
                            command.CommandText = sqlCommand;
                            var reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                // Core is the database's own 'do not update' flag. ID_FH holds the
                                // ID of another FH row that this row refers to, or 0 when there is
                                // none; UpdateFieldHelp uses it to decide whether to clear the
                                // link.
                                bool core = (bool)reader["Core"];
                                long idFh = (long)reader["ID"];
                                long referenceId = (long)reader["ID_FH"];
                                reader.Close();
                                //get 04 ids
                                sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = 0", TablePrefix, idFh);
                                command.CommandText = sqlCommand;
                                reader = command.ExecuteReader();
                                if (reader.Read())
                                {
                                    d.Id = idFh;
                                    d.ShortTextId = (long)reader["ID_04"];
                                    d.LongTextId = (long)reader["ID_042"];
                                    d.AdminTextId = (long)reader["ID_043"];
                                    reader.Close();

                                    // Rows created in the first pass are always updated. For other
                                    // rows, a checked 'Do not update' box skips any row whose
                                    // database Core flag is set and counts it as ignored. For
                                    // example, a checked box with Core true gives ignored, while a
                                    // checked box with Core false, or an unchecked box, gives an
                                    // update.
                                    if (d.IsCreated == true)
                                    {
                                        //if imported data is created
                                        UpdateFieldHelp(command, referenceId, d, logInfo);
                                    }
                                    else if (DoNotUpdate)
                                    {
                                        //if record just exist and checkbox do not update is checked
                                        if (!core)
                                        {
                                            //if 'Do not update' column is false
                                            UpdateFieldHelp(command, referenceId, d, logInfo);
                                        }
                                        else
                                        {
                                            //if 'Do not update' column is true
                                            logInfo.AppendLine(String.Format("Field help (Info Area ID: {0}, Field Number: {1}) was ignored on import because the option 'Do not update' is selected", d.Ib, d.FieldNr));
                                            _countIgnoredFieldHelp++;
                                        }
                                    }
                                    else
                                    {
                                        //if record just exist and checkbox do not update is false
                                        UpdateFieldHelp(command, referenceId, d, logInfo);
                                    }
                                }
                                else
                                {
                                    // The pair exists, but only with a LosKZ other than 0. The row
                                    // is logged, and errorMessage 'LosKZ' makes Import report
                                    // incomplete data, while the loop goes on with the next row.
                                    reader.Close();
                                    logInfo.AppendLine(String.Format("Error importing field help (LosKZ = 1) (Info Area ID: {0}, Field Number: {1})", d.Ib, d.FieldNr));
                                    errorMessage = "LosKZ";
                                }
                            }
                            else
                            {
                                reader.Close();
                            }
                            _progressBar.Value++;
                            Dispatcher.Invoke(p, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                        }
                        // Normal end; the finally block below still closes the connection.
                        return;
                    }
                    catch (Page4Export.CancelException ce)
                    {
                        // A cancel or any other exception ends both passes at once. Rows already
                        // written stay written, because no transaction is used on this path.
                        SetControlsForException(ce.Message);
                        errorMessage = ce.Message;
                        logInfo.AppendLine(ce.Message);
                        logInfo.AppendLine(ce.StackTrace);
                        return;
                    }
                    catch (Exception ex)
                    {
                        SetControlsForException(ex.Message);
                        errorMessage = ex.Message;
                        logInfo.AppendLine(ex.Message);
                        logInfo.AppendLine(ex.StackTrace);
                        return;
                    }
                    finally
                    {
                        // Closes the connection whatever the outcome; the using block then
                        // disposes it.
                        command.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Update existing field help
        /// </summary>
        /// <param name="command">Sql command</param>
        /// <param name="reference">Field help's reference to him for current infoArea</param>
        /// <param name="data">Field help data</param>
        private void UpdateFieldHelp(SqlCommand command, long reference, FieldHelp data, StringBuilder logInfo)
        {
            // Brings one existing FH row in line with its Excel row. Without a reference, the row
            // owns its description and functionality texts, which are checked or created, and any
            // old ID_FH link is cleared. With a reference, SetReferenceForFieldHelp points the row
            // at the other row instead. Administrator info, the comment and the Core flag are
            // handled in both cases.
            var startPage = GetPage<StartPage>();

            long timeNr;
            SqlDataReader reader;
            if (data.Reference == null)
            {
                // An existing link (ID above 0) is compared and updated by CheckTextTableById. If
                // that method creates a new group, the link becomes non-zero and the create step
                // below is skipped.
                if (data.ShortTextId > 0)
                {
                    CheckTextTableById(command, data, "description", logInfo);
                }

                // With no link, a text row is created only when the Excel text is not empty, so an
                // empty cell adds no _04 row.
                if (data.ShortTextId == 0 && data.Description != String.Empty)
                {
                    CreateTextTable(command, data, "description", logInfo);
                }

                if (data.LongTextId > 0)
                {
                    CheckTextTableById(command, data, "functionality", logInfo);
                }

                if (data.LongTextId == 0 && data.Functionality != String.Empty)
                {
                    CreateTextTable(command, data, "functionality", logInfo);
                }

                // reference is the ID_FH read in the second pass. A non-zero value means the row
                // still points at another row, so it is reset to 0 here, because the Excel row has
                // no reference.
                if (reference != 0)
                {
                    // Upd stays 0 for rows created in this run and gets the current value from
                    // Page4Import.GetDateTime for older rows. Every FH update in this class
                    // follows the same rule.
                    timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }

                    command.CommandText = String.Format("UPDATE {0}_FH SET ID_FH = 0, Upd = {1} WHERE TableCode = N'{2}' and Field = {3} and LosKz = 0", TablePrefix, timeNr, data.Ib, data.FieldNr);
                    //update
                    try
                    {
                        command.ExecuteNonQuery();
                        data.IsUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                    }
                }
            }

            // SetReferenceForFieldHelp also clears ID_04 and ID_042, so a row that refers to
            // another keeps no description or functionality links of its own.
            if (data.Reference != null)
            {
                //set reference for field help
                SetReferenceForFieldHelp(command, data, logInfo);
            }

            // Administrator info is handled in both cases, because the reference update leaves
            // ID_043 as it is.
            if (data.AdminTextId > 0)
            {
                CheckTextTableById(command, data, "administratorInfo", logInfo);
            }

            if (data.AdminTextId == 0 && data.AdministratorInfo != String.Empty)
            {
                CreateTextTable(command, data, "administratorInfo", logInfo);
            }

            // Reads the row again, after the link changes above, to compare its stored comment and
            // Core flag with the Excel values.
            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2} and LosKz = 0", TablePrefix, data.Ib, data.FieldNr);
            //compare comments from excel file and database
            command.CommandText = sqlCommand;
            reader = command.ExecuteReader();
            if (reader.Read())
            {
                string comment = reader["Comment"].ToString();
                bool core = Convert.ToBoolean(reader["Core"]);
                reader.Close();

                // On the SQL Server path, single quotes in the stored comment are doubled before
                // the comparison. The Oracle overload compares the stored text unchanged.
                if(startPage.Mss)
                {
                    comment = comment.Replace("'", "''");
                }

                //if there is a difference between comments or column DoNotUpdate
                if (comment != data.Comment || core != data.DoNotUpdate)
                {
                    // The row is written only when the comment or the flag differs, so an
                    // unchanged row keeps its Upd value.
                    timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }
                    //update comment
                    sqlCommand = String.Format("UPDATE {0}_FH SET Comment = N'{1}', Core = N'{2}', Upd = {3} WHERE TableCode = N'{4}' and Field = {5} and LosKz = 0", TablePrefix, data.Comment, data.DoNotUpdate, timeNr, data.Ib, data.FieldNr);
                    // Core gets the bool formatted as the string 'True' or 'False', which SQL
                    // Server converts to a bit value.
                    command.CommandText = sqlCommand;
                    try
                    {
                        command.ExecuteNonQuery();
                        // Checked only after a successful write. For rows created in this run,
                        // CreateFieldHelp has already logged the long comment, so only older rows
                        // are logged here; the flag is set in both cases.
                        if(data.CommentLength > MaxCommentLength)
                        {
                            _commentsLengthExeeded = true;
                            if (!data.IsCreated)
                            {
                                logInfo.AppendLine(String.Format("Text of comment too long for infoArea: {0}, field: {1}", data.Ib, data.FieldNr));
                            }
                        }
                        data.IsUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                      
                    } 
                }
            }
            reader.Close();
            
            // A row counts as updated once, however many steps changed it, and only if it was not
            // created in this run; created rows are counted in CreateFieldHelp.
            if (data.IsUpdated && !data.IsCreated)
            {
                _countUpdatedFieldHelp++;
            }
        }

        /// <summary>
        /// Checks if there is a comment by Id and selected language and depending on is troue or not call the next method
        /// </summary>
        private void CheckTextTableById(SqlCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            // Follows the FH link of one text type into the _04 table and ends in one of three
            // actions. It updates the selected language's text if it differs, adds a row for that
            // language if the group has none, or creates a new group if the linked ID has no row
            // with LosKz 0.
            var startPage = GetPage<StartPage>();
            //get id
            long id04 = 0;
            // The type string selects which link to follow. A string other than the three known
            // names leaves id04 at 0.
            if (type == "description")
            {
                id04 = data.ShortTextId;
            }
            if (type == "functionality")
            {
                id04 = data.LongTextId;
            }
            if (type == "administratorInfo")
            {
                id04 = data.AdminTextId;
            }

            //check text by id
            string sqlCommand = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND LosKz = 0", TablePrefix, id04);
            // The first query checks whether the group exists in any language; the second narrows
            // it to data.LanguageNo.
            command.CommandText = sqlCommand;
            SqlDataReader reader = command.ExecuteReader();
            //if comment exist
            if (reader.Read())
            {
                reader.Close();
                //check language
                sqlCommand = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKz = 0", TablePrefix, id04, data.LanguageNo);
                command.CommandText = sqlCommand;
                reader = command.ExecuteReader();
                //if comment for selected language exist
                if (reader.Read())
                {
                    // Short texts are stored in Text and long ones in LongText, so a non-empty
                    // Text is compared, and an empty Text falls back to LongText. Both stored
                    // values are trimmed before comparing.
                    string str = reader["Text"].ToString().Trim();
                    string longtext = reader["LongText"].ToString().Trim();
                    reader.Close();

                    // Quotes are doubled here in the same way as for the comment in
                    // UpdateFieldHelp.
                    if (startPage.Mss)
                    {
                        str = str.Replace("'", "''");
                        longtext = longtext.Replace("'", "''");
                    }
                    //compare comments from excel file and database
                    if (type == "description")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.Description)
                            {
                                //update
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if (longtext != data.Description)
                            {
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }

                    }
                    if (type == "functionality")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.Functionality)
                            {
                                //update
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if (longtext != data.Functionality)
                            {
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }
                    }
                    if (type == "administratorInfo")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.AdministratorInfo)
                            {
                                //update
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if (longtext != data.AdministratorInfo)
                            {
                                UpdateTextTable(command, data, type, id04, logInfo);
                            }
                        }
                    }
                }
                else
                {
                    // The group exists only in other languages, so a row for this language is
                    // added under the same ID_04.
                    reader.Close();
                    //add translation for selected language
                    AddTextForLanguage(command, data, type, id04, logInfo);
                }

            }
            else
            {
                // The link points at no live row. A new group is created only when the Excel text
                // for this type is not empty, and CreateTextTable then rewrites the FH link.
                reader.Close();
                if (type == "description" && data.Description != String.Empty)
                {
                    CreateTextTable(command, data, "description", logInfo);
                }
                if (type == "functionality" && data.Functionality != String.Empty)
                {
                    CreateTextTable(command, data, "functionality", logInfo);
                }
                if (type == "administratorInfo" && data.AdministratorInfo != String.Empty)
                {
                    CreateTextTable(command, data, "administratorInfo", logInfo);
                }
            }
        }

        /// <summary>
        /// Checks if there is a comment by Text and selected language and depending on is troue or not call the next method
        /// </summary>
        private void CheckTextTableByText(SqlCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            // Looks for an existing _04 row with the same text. On a match, the halves of its ID
            // are stored on data and the selected language is checked; otherwise a new group is
            // created. Parsing the decimal digits '100000000' as hex gives 0x100000000, which is
            // 4294967296 or 2^32, the split point of the packed IDs.
            long counter = Convert.ToInt64((100000000).ToString(), 16);
            //check text by text
            string sqlCommand = "SELECT * FROM {0}_04 WHERE Text = N'{1}' OR LongText LIKE '{1}' AND LosKz = 0";
            // The same statement template is filled in with the text of the chosen type.
            if (type == "description")
            {
                command.CommandText = String.Format(sqlCommand, TablePrefix, data.Description);
            }
            if (type == "functionality")
            {
                command.CommandText = String.Format(sqlCommand, TablePrefix, data.Functionality);
            }
            if (type == "administratorInfo")
            {
                command.CommandText = String.Format(sqlCommand, TablePrefix, data.AdministratorInfo);
            }
            var reader = command.ExecuteReader();

            //if comment exist
            if (reader.Read())
            {
                // The upper and lower 32-bit halves of the match go to the StatNo and SeqNo
                // properties of that type. For example, ID_04 12884901914 divided by 2^32 gives 3,
                // with remainder 26.
                long id = (long)reader["ID_04"];
                if (type == "description")
                {
                    data.TextStatNo = (int)(id / counter);
                    data.TextSeqNo = (int)(id % counter);
                }
                if (type == "functionality")
                {
                    data.LongTextStatNo = (int)(id / counter);
                    data.LongTextSeqNo = (int)(id % counter);
                }
                if (type == "administratorInfo")
                {
                    data.AdminTextStatNo = (int)(id / counter);
                    data.AdminTextSeqNo = (int)(id % counter);
                }

                reader.Close();
                //check language
                sqlCommand = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKz = 0", TablePrefix, id, data.LanguageNo);
                command.CommandText = sqlCommand;
                reader = command.ExecuteReader();
                //if comment for selected language exist
                if (reader.Read())
                {
                    // A row for this language already exists, so only the FH link is written.
                    // SetTextTableInFieldHelp writes data.ShortTextId, LongTextId or AdminTextId,
                    // which this method leaves unchanged.
                    reader.Close();
                    //update field help table
                    SetTextTableInFieldHelp(command, data, type, logInfo);
                }
                //if comment for selected language dosn't exist
                else
                {
                    reader.Close();
                    //add translation for selected language
                    AddTextForLanguage(command, data, type, id, logInfo);
                }
            }
            else
            {
                reader.Close();
                // No match: a new group is created and linked.
                CreateTextTable(command, data, type, logInfo);
            }
        }

        /// <summary>
        /// Update existing text row in the 04 table
        /// </summary>
        /// <param name="type">Type: description, functionality or administratorInfo</param>
        /// <param name="id04">Identification number</param>
        /// <param name="logInfo">Log Info</param>
        private void UpdateTextTable(SqlCommand command, FieldHelp data, string type, long id04, StringBuilder logInfo)
        {
            // Overwrites the selected language's row in a group. Texts shorter than 2000
            // characters go to Text and longer ones to LongText, so 1999 characters go to Text and
            // 2000 go to LongText. Each type writes its own Field value (14, 15 or 24) and sets
            // Fieldhelp = 1, Record = 1 and TableCode 'FH'. Upd always gets the current time
            // value, even for rows created in this run.
            long timeNr = Page4Import.GetDateTime();

            if (type == "description")
            {
                if (data.Description.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.Description, timeNr, 14, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.Description, timeNr, 14, id04, data.LanguageNo);
                }
                    
            }
            if (type == "functionality")
            {
                if (data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.Functionality, timeNr, 15, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.Functionality, timeNr, 15, id04, data.LanguageNo);
                }
            }

            if (type == "administratorInfo")
            {
                if (data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.AdministratorInfo, timeNr, 24, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText = N'{1}', Upd = {2}, Fieldhelp = 1, Record = 1, TableCode = N'FH', Field = {3} WHERE ID_04 = {4} AND SpracheNr = {5}", TablePrefix, data.AdministratorInfo, timeNr, 24, id04, data.LanguageNo);
                }
            }
            // Failures are logged and swallowed, so the caller carries on with the next type or
            // row.
            try
            {
                command.ExecuteNonQuery();
                data.IsUpdated = true;
            }
            catch(Exception ex)
            {
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                logInfo.AppendLine(ex.StackTrace);
            }        
        }

        /// <summary>
        /// Starts a new text group for one type, in data.LanguageNo, and links it from the FH row.
        /// </summary>
        private void CreateTextTable(SqlCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            //create text
            long selectedId = Database.GetNextId(command, TablePrefix, String.Format("{0}{1}", TablePrefix, "_04"));
            // Packs AstNo and the next _04 sequence number into one 64-bit ID by joining two
            // 8-digit hex strings. For example, AstNo 3 and selectedId 26 give '00000003' +
            // '0000001a' = 0x000000030000001A = 12884901914, which is 3 × 2^32 + 26. A part of
            // 2^32 or more makes the string longer than 16 hex digits, and Convert.ToInt64 then
            // throws.
            long id04 = Convert.ToInt64(Convert.ToString(data.AstNo, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            long timeNr = Page4Import.GetDateTime();
            if (type == "description")
            {
                if (data.Description.Length < 2000)
                {
                    // ID and ID_04 get the same value because this row is the first member of its
                    // group. Other languages join the group later under this ID_04 through
                    // AddTextForLanguage. Neu gets the current time value.
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.Description, data.AstNo, timeNr, 14);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.Description, data.AstNo, timeNr, 14);
                }
                // The new ID is stored on data before the insert runs, so SetTextTableInFieldHelp
                // can write it. It stays on data even if the insert fails.
                data.ShortTextId = id04;
                   
            }
            if (type == "functionality")
            {
                if (data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.Functionality, data.AstNo, timeNr, 15);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.Functionality, data.AstNo, timeNr, 15);
                }
                data.LongTextId = id04;
                    
            }
            if (type == "administratorInfo")
            {
                if (data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.AdministratorInfo, data.AstNo, timeNr, 24);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id04, id04, data.LanguageNo, data.AdministratorInfo, data.AstNo, timeNr, 24);
                }
                data.AdminTextId = id04;
            }
            try
            {
                // The FH row is pointed at the new group only after the insert succeeds.
                command.ExecuteNonQuery();
                SetTextTableInFieldHelp(command, data, type, logInfo);
            }
            catch(Exception ex)
            {
                logInfo.AppendLine(String.Format("Error: {0} InfoAreaId: {1} fieldNr {2}", ex.Message, data.Ib, data.FieldNr));
                logInfo.AppendLine(ex.StackTrace);
            }          
        }
        //add text in existing row 04 for selected language

        private void AddTextForLanguage(SqlCommand command, FieldHelp data, string type, long id04, StringBuilder logInfo)
        {
            // Adds a row for data.LanguageNo to an existing group. AstNr comes from the upper 32
            // bits of the group's ID_04, not from data.AstNo, so the new ID has the same upper
            // half as the group. For example, id04 12884901914 gives astNr 3, and with a next
            // sequence number of 40 the new ID is 3 × 2^32 + 40 = 12884901928.
            long counter = Convert.ToInt64((100000000).ToString(), 16);
            long astNr = id04 / counter;
            long selectedId = Database.GetNextId(command, TablePrefix, String.Format("{0}{1}", TablePrefix, "_04"));
            long id = Convert.ToInt64(Convert.ToString(astNr, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            long timeNr = Page4Import.GetDateTime();

            if (type == "description")
            {
                if (data.Description.Length < 2000)
                {
                    // ID gets the new value while ID_04 keeps the group's value, so the FH link
                    // does not have to change.
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.Description, astNr, timeNr, 14);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.Description, astNr, timeNr, 14);
                }   
            }
            if (type == "functionality")
            {
                if (data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.Functionality, astNr, timeNr, 15);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.Functionality, astNr, timeNr, 15);
    
                }
            }
            if (type == "administratorInfo")
            {
                if (data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.AdministratorInfo, astNr, timeNr, 24);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, N'{4}', {5}, {6}, 1, 1, N'FH', {7})", TablePrefix, id, id04, data.LanguageNo, data.AdministratorInfo, astNr, timeNr, 24);
                }
            }
            try
            {
                // Errors are logged with the info area and field, and processing continues.
                command.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                logInfo.AppendLine(String.Format("Error: {0} InfoAreaId: {1} fieldNr {2}", ex.Message, data.Ib, data.FieldNr));
                logInfo.AppendLine(ex.StackTrace);
            }   
        }

        /// <summary>
        /// Set 04 table id in a table FH to the description, long text or admin text
        /// </summary>
        /// <param name="command">Sql command</param>
        /// <param name="data">Field help data</param>
        /// <param name="type">Short text, long text or admin text</param>
        /// <param name="logInfo">Log Info</param>
        private void SetTextTableInFieldHelp(SqlCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            //update
            string fhCommand = "UPDATE {0}_FH SET {1} = {2}, Upd = {3} WHERE ID = {4}";

            // Writes one text link on the FH row whose ID is data.Id: ID_04 for description,
            // ID_042 for functionality and ID_043 for administrator info. Upd is 0 for rows
            // created in this run and the current time value otherwise. With an unknown type, the
            // format placeholders stay in the statement and the resulting error is logged.
            long timeNr = 0;
            if (!data.IsCreated)
            {
                timeNr = Page4Import.GetDateTime();
            }
            if (type == "description")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_04", data.ShortTextId, timeNr, data.Id);
            }
            if (type == "functionality")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_042", data.LongTextId, timeNr, data.Id);
            }
            if (type == "administratorInfo")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_043", data.AdminTextId, timeNr, data.Id);
            }

            command.CommandText = fhCommand;
            try
            {
                command.ExecuteNonQuery();
                // Marks the row so that UpdateFieldHelp can count it as updated.
                data.IsUpdated = true;
            }
            catch (Exception ex)
            {
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                logInfo.AppendLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Create field help record for selected infoArea and field
        /// </summary>
        /// <param name="command">Sql command</param>
        /// <param name="data">Field Help data</param>
        private void CreateFieldHelp(SqlCommand command, FieldHelp data, StringBuilder logInfo)
        {
            //create FH row
            long selectedId = Database.GetNextId(command, TablePrefix, String.Format("{0}{1}", TablePrefix, "_FH"));
            // Uses the same packing as the text IDs: AstNo in the upper 32 bits and the next _FH
            // sequence number in the lower 32.
            data.Id = Convert.ToInt64(Convert.ToString(data.AstNo, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            long timeNr = Page4Import.GetDateTime();
            // Core gets DoNotUpdate formatted as 'True' or 'False', and Neu gets the current time
            // value. ID_FH and the text links are not set here; the second pass fills them in
            // through UpdateFieldHelp.
            string fieldIdCommand = String.Format("INSERT INTO {0}_FH (ID, TableCode, Field, AstNr, Comment, Core, Neu) VALUES ({1}, N'{2}', {3}, {4}, N'{5}', N'{6}', {7})", TablePrefix, data.Id, data.Ib, data.FieldNr, data.AstNo, data.Comment, data.DoNotUpdate, timeNr);
            command.CommandText = fieldIdCommand;
            try
            {
                command.ExecuteNonQuery();
                // Checked only after a successful insert. This overload compares CommentLength,
                // while the Oracle overload compares Comment.Length.
                if(data.CommentLength > MaxCommentLength)
                {
                    _commentsLengthExeeded = true;
                    logInfo.AppendLine(String.Format("Text of comment too long for infoArea: {0}, field: {1}", data.Ib, data.FieldNr));
                }
                // IsCreated tells the second pass to update this row whatever the 'Do not update'
                // settings are, and to keep its Upd at 0.
                data.IsCreated = true;
                _countCreatedFieldHelp++;
            }
            catch(Exception ex)
            {
                logInfo.AppendLine(String.Format("InfoArea: {0}, Field: {1}", data.Ib, data.FieldNr));
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                logInfo.AppendLine(ex.StackTrace);
                // A failed insert is counted as ignored and the row is not marked as created. The
                // second pass then finds no row for the pair and skips it.
                _countIgnoredFieldHelp++;
            }     
        }

        /// <summary>
        /// Gets reference id
        /// </summary>
        /// <param name="command">Sql command</param>
        /// <param name="data">Field help data</param>
        private void GetReferenceId(SqlCommand command, FieldHelp data)
        {
            //if reference is added in table fh
            if (data.Reference.FieldNr > -2)
            {
                // Only a reference FieldNr above -2 is looked up; -2 and lower are skipped. If no
                // row with LosKz 0 matches the referenced info area and field, ReferenceId keeps
                // the value it had.
                string referenceCommand = String.Format("Select * from {0}_FH where TableCode = N'{1}' and Field = {2} and LosKz = 0", TablePrefix, data.Reference.InfoArea, data.Reference.FieldNr);
                command.CommandText = referenceCommand;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // The ID of the referenced row, which SetReferenceForFieldHelp writes into
                    // this row's ID_FH.
                    data.ReferenceId = Convert.ToInt64(reader["ID"]);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Update UCR table column 'ID_FH' if Comment need to be used for other field
        /// </summary>
        /// <param name="command">Sql command</param>
        /// <param name="data">Field help data</param>
        /// <param name="logInfo">Log Info</param>
        private void SetReferenceForFieldHelp(SqlCommand command, FieldHelp data, StringBuilder logInfo)
        {
            //get reference id -> id in table fh
            GetReferenceId(command, data);

            //compare current reference with reference from the data
            long refer = 0;
            // Nothing happens unless a referenced row was found, meaning ReferenceId is above 0.
            if (data.ReferenceId > 0)
            {
                string referenceCommand = String.Format("Select * from {0}_FH where TableCode = N'{1}' and Field = {2} and LosKz = 0", TablePrefix, data.Ib, data.FieldNr);
                command.CommandText = referenceCommand;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // The row's current ID_FH. If the row is not found, it stays 0, which then
                    // counts as a change.
                    refer = Convert.ToInt64(reader["ID_FH"]);
                    reader.Close();
                }

                // Writes only when the reference differs from the stored one, and also clears
                // ID_04 and ID_042 while leaving ID_043 as it is. For example, ID_FH 0 and
                // ReferenceId 12884901914 differ, so the row gets ID_FH 12884901914 and loses its
                // description and functionality links.
                if (refer != data.ReferenceId)
                {
                    //update reference only if is changed
                    long timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }

                    referenceCommand = String.Format("UPDATE {0}_FH SET ID_FH = {1}, ID_04 = 0, ID_042 = 0, Upd = {2} WHERE TableCode = N'{3}' and Field = {4} and LosKz = 0", TablePrefix, data.ReferenceId, timeNr, data.Ib, data.FieldNr);
                    command.CommandText = referenceCommand;
                    try
                    {
                        command.ExecuteNonQuery();
                        data.IsUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                    }
                }
            }
        }

        #region ORACLE
        /// <summary>
        /// Inport data to Oracle database
        /// </summary>
        /// <param name="data">field help data</param>
        /// <param name="errorMessage">error message</param>
        private void ImportDataToOracleDatabase(IEnumerable<FieldHelp> data, ref string errorMessage, StringBuilder logInfo)
        {
            //get connection string
            string connectionString = GetPage<Page1ImportFh>().ConnectionString;

            // Runs the same two passes as the SQL Server import. The differences are Oracle
            // syntax, flag columns compared with the literals ('00') and ('01'), and comments and
            // texts passed as NClob parameters.
            _progressBar.Minimum = 0;
            _progressBar.Value = 0;
            // Binds this progress bar's SetValue method to the delegate for the Dispatcher.Invoke
            // calls below.
            UpdateProgressBarDelegate p = _progressBar.SetValue;
            if (data.Count() > 0)
            {
                logInfo.AppendLine("Importing data to update CRM database");
                using (OracleConnection connection = new OracleConnection(connectionString))
                {
                    OracleCommand command = connection.CreateCommand();

                    try
                    {
                        command.Connection.Open();

                        _progressBar.Maximum = Convert.ToInt64(data.Count());
                        foreach (FieldHelp d in data)
                        {
                            // As on SQL Server, this lookup has no LosKz filter, so a row with any
                            // LosKz value counts as existing.
                            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2}", TablePrefix, d.Ib, d.FieldNr);
                            command.CommandText = sqlCommand;
                            var reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                reader.Close();
                            }
                            else
                            {
                                reader.Close();
                                //if there is no data for Infoarea and fieldNr
                                CreateFieldHelp(connection, command, d, logInfo);
                            }
                            _progressBar.Value++;
                            Dispatcher.Invoke(p, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                        }

                        _progressBar.Value = 0;
                        _progressBar.Maximum = Convert.ToInt64(data.Count());
                        foreach (FieldHelp d in data)
                        {
                            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2}", TablePrefix, d.Ib, d.FieldNr);
                            command.CommandText = sqlCommand;
                            var reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                // CORE comes back as a byte array; its first byte decides the
                                // flag, and any non-zero value means true.
                                bool core = Convert.ToBoolean(((byte[])reader["CORE"])[0]);
                                // Columns are read by position: 0 as ID and 1 as ID_FH here, and
                                // 2, 3 and 4 as the three text links below. The code therefore
                                // depends on the column order that SELECT * returns for the _FH
                                // table.
                                long idFh = (long)reader.GetDecimal(0); 
                                long referenceId = (long)reader.GetDecimal(1);
                                reader.Close();
                                //get 04 ids
                                sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = ('00')", TablePrefix, idFh);
                                command.CommandText = sqlCommand;
                                reader = command.ExecuteReader();
                                if (reader.Read())
                                {
                                    d.Id = idFh;
                                    d.ShortTextId = (long)reader.GetDecimal(2);
                                    d.LongTextId = (long)reader.GetDecimal(3);
                                    d.AdminTextId = (long)reader.GetDecimal(4);
                                    reader.Close();

                                    // Same update rule as the SQL Server path: rows created in
                                    // this run are always updated, and other rows depend on the
                                    // checkbox and the Core flag.
                                    if (d.IsCreated == true)
                                    {
                                        //if imported data is created
                                        UpdateFieldHelp(connection, command, referenceId, d, logInfo);
                                    }
                                    else if (DoNotUpdate)
                                    {
                                        //if record just exist and checkbox do not update is checked
                                        if (!core)
                                        {
                                            //if 'Do not update' column is false
                                            UpdateFieldHelp(connection, command, referenceId, d, logInfo);
                                        }
                                        else
                                        {
                                            //if 'Do not update' column is true
                                            logInfo.AppendLine(String.Format("Field help (Info Area ID: {0}, Field Number: {1}) was ignored on import because the option 'Do not update' is selected", d.Ib, d.FieldNr));
                                            _countIgnoredFieldHelp++;
                                        }
                                    }
                                    else
                                    {
                                        //if record just exist and checkbox do not update is false
                                        UpdateFieldHelp(connection, command, referenceId, d, logInfo);
                                    }
                                }
                                else
                                {
                                    reader.Close();
                                    logInfo.AppendLine(String.Format("Error importing field help (LosKZ = 1) (Info Area ID: {0}, Field Number: {1})", d.Ib, d.FieldNr));
                                    // Sets the same 'LosKZ' marker as the SQL Server path, so
                                    // Import reports incomplete data.
                                    errorMessage = "LosKZ";
                                }

                            }
                            else
                            {
                                reader.Close();
                            }
                            _progressBar.Value++;
                            Dispatcher.Invoke(p, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                        }
                        return;
                    }
                    catch (Page4Export.CancelException ce)
                    {
                        SetControlsForException(ce.Message);
                        errorMessage = ce.Message;
                        logInfo.AppendLine(ce.Message);
                        logInfo.AppendLine(ce.StackTrace);
                        return;
                    }
                    catch (Exception ex)
                    {
                        SetControlsForException(ex.Message);
                        errorMessage = ex.Message;
                        logInfo.AppendLine(ex.Message);
                        logInfo.AppendLine(ex.StackTrace);
                        return;
                    }
                    finally
                    {
                        // Closes the connection whatever the outcome; the using block then
                        // disposes it.
                        command.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Updates existing field help
        /// </summary>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field help data</param>
        private void UpdateFieldHelp(OracleConnection connection, OracleCommand command, long reference, FieldHelp data, StringBuilder logInfo)
        {
            // Follows the same steps as the SQL Server overload. The comment is compared with the
            // TEXT column without doubling quotes and is written through a bound NClob parameter.
            long timeNr;
            OracleDataReader reader;
            if (data.Reference == null)
            {
                if (data.ShortTextId > 0)
                {
                    CheckTextTableById(connection, command, data, "description", logInfo);
                }

                if (data.ShortTextId == 0 && data.Description != String.Empty)
                {
                    CreateTextTable(connection, command, data, "description", logInfo);
                }

                if (data.LongTextId > 0)
                {
                    CheckTextTableById(connection, command, data, "functionality", logInfo);
                }

                if (data.LongTextId == 0 && data.Functionality != String.Empty)
                {
                    CreateTextTable(connection, command, data, "functionality", logInfo);
                }

                if (reference != 0)
                {
                    timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }

                    // Uses the Oracle LosKz literal; Upd follows the usual rule of 0 for created
                    // rows and the current time value otherwise.
                    command.CommandText = String.Format("UPDATE {0}_FH SET ID_FH = 0, Upd = {1} WHERE TableCode = N'{2}' and Field = {3} and LosKz = ('00')", TablePrefix, timeNr, data.Ib, data.FieldNr);
                    //update
                    try
                    {
                        command.ExecuteNonQuery();
                        data.IsUpdated = true;
                    }
                    catch(Exception ex)
                    {
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                    }    
                }
            }

            // The OracleCommand argument selects the Oracle overload of SetReferenceForFieldHelp.
            if (data.Reference != null)
            {
                //set reference for field help
                SetReferenceForFieldHelp(command, data, logInfo);
            }

            if (data.AdminTextId > 0)
            {
                CheckTextTableById(connection, command, data, "administratorInfo", logInfo);
            }

            if (data.AdminTextId == 0 && data.AdministratorInfo != String.Empty)
            {
                CreateTextTable(connection, command, data, "administratorInfo", logInfo);
            }

            string sqlCommand = String.Format("SELECT * FROM {0}_FH WHERE TableCode = N'{1}' AND Field = {2} and LosKz = ('00')", TablePrefix, data.Ib, data.FieldNr);
            //compare comments from excel file and database
            command.CommandText = sqlCommand;
            reader = command.ExecuteReader();
            if (reader.Read())
            {
                // On the Oracle path the comment is stored in the TEXT column.
                string comment = reader["TEXT"].ToString();
                bool core = Convert.ToBoolean(((byte[])reader["CORE"])[0]);
                reader.Close();
                //if there is a difference between comments or column DoNotUpdate
                if (comment != data.Comment || core != data.DoNotUpdate)
                {
                    // DoNotUpdate becomes 0 or 1 and is written into the statement as the literal
                    // '00' or '01'.
                    short doNotUpdateNr = Convert.ToInt16(data.DoNotUpdate);
                    timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }
                    //update comment
                    sqlCommand = String.Format("UPDATE {0}_FH SET Text =: text, Core = ('0{1}'), Upd = {2} WHERE TableCode = N'{3}' and Field = {4} and LosKz = ('00')", TablePrefix, doNotUpdateNr, timeNr, data.Ib, data.FieldNr);
                    // The temporary LOB is created inside a transaction attached to the command.
                    // The transaction is committed after a successful update; after a failure, the
                    // rollback runs only while the transaction still has a connection.
                    OracleTransaction transaction = null;
                    try
                    {
                        transaction = connection.BeginTransaction();
                        command.Transaction = transaction;
                        OracleLob lob0 = Database.CreateTempLob(command, data.Comment);

                        command.CommandText = sqlCommand;
                        command.CommandType = CommandType.Text;
                        // Parameters are cleared before binding, so no parameter from an earlier
                        // statement goes along with this one. They are cleared again after the
                        // block for the statements that follow.
                        command.Parameters.Clear();
                        OracleParameter parameter2 = new OracleParameter("text", OracleType.NClob)
                        {
                            Value = lob0.Value
                        };
                        command.Parameters.Add(parameter2);
                        command.ExecuteNonQuery();
                        transaction.Commit();
                        // Compares Comment.Length and, as on SQL Server, logs only rows that
                        // existed before this run.
                        if (data.Comment.Length > MaxCommentLength)
                        {
                            _commentsLengthExeeded = true;
                            if (!data.IsCreated)
                            {
                                logInfo.AppendLine(String.Format("Text of comment too long for infoArea: {0}, field: {1}", data.Ib, data.FieldNr));
                            }
                        }
                        data.IsUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        if (transaction != null && transaction.Connection != null) transaction.Rollback();
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                    }

                    command.Parameters.Clear();
                }
            }
            reader.Close();

            // Counts the row once, and only if it was not created in this run.
            if (data.IsUpdated && !data.IsCreated)
            {
                _countUpdatedFieldHelp++;
            }
        }

        /// <summary>
        /// Checks if there is a comment by Id and selected language and depending on is troue or not call the next method
        /// </summary>
        private void CheckTextTableById(OracleConnection connection, OracleCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            //get id
            long id04 = 0;
            // Leads to the same three outcomes as the SQL Server overload; the stored text is
            // compared as read, without doubling quotes.
            if (type == "description")
            {
                id04 = data.ShortTextId;
            }
            if (type == "functionality")
            {
                id04 = data.LongTextId;
            }
            if (type == "administratorInfo")
            {
                id04 = data.AdminTextId;
            }

            //check text by id
            string sqlCommand = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND LosKz = ('00')", TablePrefix, id04);
            command.CommandText = sqlCommand;
            OracleDataReader reader = command.ExecuteReader();
            //if comment exist
            if (reader.Read())
            {
                reader.Close();
                //check language
                sqlCommand = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKz = ('00')", TablePrefix, id04, data.LanguageNo);
                command.CommandText = sqlCommand;
                reader = command.ExecuteReader();
                //if comment for selected language exist
                if (reader.Read())
                {
                    // Both stored values are trimmed. A non-empty Text is compared; otherwise
                    // LongText is compared.
                    string str = reader["Text"].ToString().Trim();
                    string longtext = reader["LongText"].ToString().Trim();
                    reader.Close();
                    //compare comments from excel file and database
                    if (type == "description")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.Description)
                            {
                                //update
                                UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if(longtext != data.Description)
                            {
                                UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }

                    }
                    if (type == "functionality")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.Functionality)
                            {
                                //update
                                UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if(longtext != data.Functionality)
                            {
                                UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }
                    }
                    if (type == "administratorInfo")
                    {
                        if (str != String.Empty)
                        {
                            if (str != data.AdministratorInfo)
                            {
                                //update
                               UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }
                        else
                        {
                            if(longtext != data.AdministratorInfo)
                            {
                                UpdateTextTable(connection, command, data, type, id04, logInfo);
                            }
                        }
                    }
                }
                //if comment for selected language dosn't exist
                else
                {
                    // The group exists only in other languages, so a row for this one is added
                    // under the same ID_04.
                    reader.Close();
                    //add translation for selected language
                    AddTextForLanguage(connection, command, data, type, id04, logInfo);
                }

            }
            //if comment for selected id dosn't exist
            else
            {
                // No live group: one is created when the Excel text for this type is not empty.
                reader.Close();
                if (type == "description" && data.Description != String.Empty)
                {
                    CreateTextTable(connection, command, data, "description", logInfo);
                }
                if (type == "functionality" && data.Functionality != String.Empty)
                {
                    CreateTextTable(connection, command, data, "functionality", logInfo);
                }
                if (type == "administratorInfo" && data.AdministratorInfo != String.Empty)
                {
                    CreateTextTable(connection, command, data, "administratorInfo", logInfo);
                }
            }
        }

        /// <summary>
        /// Checks if there is a comment by Text and selected language and depending on is troue or not call the next method
        /// </summary>
        private void CheckTextTableByText(OracleConnection connection, OracleCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            // Uses the same 2^32 split as the SQL Server overload. Texts shorter than 1000
            // characters are matched with a LIKE literal; longer ones are bound as a temporary
            // NClob and compared with dbms_lob.compare.
            long counter = Convert.ToInt64((100000000).ToString(), 16);
            OracleLob lob0 = null;
            OracleParameter parameter;
            var core = false;
            //check text by text
            if (type == "description")
            {
                if (data.Description.Length < 1000)
                {
                    // q'%...%' is Oracle's alternative quoting with % as the delimiter, so quotes
                    // inside the text need no doubling, and the percent signs act as delimiters,
                    // not wildcards.
                    command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE LosKz = ('00') AND Text like q'%{1}%'", TablePrefix, data.Description);
                }
                else
                {
                    // Texts of 1000 to 1999 characters set core, which compares them against Text;
                    // 2000 characters or more are compared against LongText. This matches where
                    // the write methods store them: 1500 characters compare with Text, 2500 with
                    // LongText.
                    if (data.Description.Length < 2000)
                    {
                        core = true;
                    }
                    // A transaction is begun only in the LOB case, and a transaction on the
                    // command is what selects the dbms_lob query below.
                    command.Transaction = connection.BeginTransaction();
                    lob0 = Database.CreateTempLob(command, data.Description);
                }
            } 
            if (type == "functionality")
            {
                if (data.Functionality.Length < 1000)
                {
                    command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE LosKz = ('00') AND Text like q'%{1}%'", TablePrefix, data.Functionality);
                }
                else
                {
                    if (data.Functionality.Length < 2000)
                    {
                        core = true;
                    }
                    command.Transaction = connection.BeginTransaction();
                    lob0 = Database.CreateTempLob(command, data.Functionality);
                }
            }
            if (type == "administratorInfo")
            {
                if (data.AdministratorInfo.Length < 1000)
                {
                    command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE LosKz = ('00') AND Text like q'%{1}%'", TablePrefix, data.AdministratorInfo);
                }
                else
                {
                    if (data.AdministratorInfo.Length < 2000)
                    {
                        core = true;
                    }

                    command.Transaction = connection.BeginTransaction();
                    lob0 = Database.CreateTempLob(command, data.AdministratorInfo);
                }
            }

            if(command.Transaction != null)
            {
                if(core)
                {
                    // Matches rows whose whole LOB equals the bound text, in the column chosen
                    // above.
                    command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE dbms_lob.compare(Text, : myText) = 0", TablePrefix);
                }
                else
                {
                    command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE dbms_lob.compare(LongText, : myText) = 0", TablePrefix);
                }
                
                command.Parameters.Clear();
                parameter = new OracleParameter("myText", OracleType.NClob)
                {
                    Value = lob0.Value
                };
                command.Parameters.Add(parameter);
            }
            
            // The parameters are cleared and the transaction is rolled back right after the query
            // runs; nothing is written under it. The reader opened before the rollback is then
            // read below.
            var reader = command.ExecuteReader();
            if(command.Transaction != null)
            { 
                command.Parameters.Clear();
                command.Transaction.Rollback();
            }
            //if comment exist
            if (reader.Read())
            {
                // Position 1 is read as ID_04, so this depends on column order. The upper and
                // lower 32-bit halves go to the StatNo and SeqNo properties of the type.
                long id04 = (long)reader.GetDecimal(1);
                if (type == "description")
                {
                    data.TextStatNo = (int)(id04 / counter);
                    data.TextSeqNo = (int)(id04 % counter);
                }
                if (type == "functionality")
                {
                    data.LongTextStatNo = (int)(id04 / counter);
                    data.LongTextSeqNo = (int)(id04 % counter);
                }
                if (type == "administratorInfo")
                {
                    data.AdminTextStatNo = (int)(id04 / counter);
                    data.AdminTextSeqNo = (int)(id04 % counter);
                }
                
                reader.Close();
                //check language
                command.CommandText = String.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKz = ('00')", TablePrefix, id04, data.LanguageNo);
                reader = command.ExecuteReader();
                //if comment for selected language exist
                if (reader.Read())
                {
                    // This language already has a row, so only the FH link is written.
                    reader.Close();
                    //update field help table
                    SetTextTableInFieldHelp(command, data, type, logInfo);
                }
                //if comment for selected language dosn't exist
                else
                {
                    reader.Close();
                    //add translation for selected language
                    AddTextForLanguage(connection, command, data, type, id04, logInfo);
                }
            }
            //if comment for selected text dosn't exist
            else
            {
                reader.Close();
                // No match: a new group is created and linked.
                CreateTextTable(connection, command, data, type, logInfo);
            }
        }

        /// <summary>
        /// Updates existing Text row in the 04 table
        /// </summary>
        /// <param name="connection">Oracle connection</param>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field help data</param>
        /// <param name="type">Type: description, functionality or administratorInfo</param>
        /// <param name="id04">Identification number</param>
        private void UpdateTextTable(OracleConnection connection, OracleCommand command, FieldHelp data, string type, long id04, StringBuilder logInfo)
        {
            // Uses the same column choice as the SQL Server overload: under 2000 characters to
            // Text, otherwise LongText. The text is passed as a temporary NClob bound to :text and
            // created inside the transaction begun here. Fieldhelp and Record are written as the
            // literal '01'.
            OracleTransaction transaction = connection.BeginTransaction();
            command.Transaction = transaction;
            long timeNr = Page4Import.GetDateTime();

            OracleLob lob0 = null;
            if (type == "description")
            {
                lob0 = Database.CreateTempLob(command, data.Description);
                if(data.Description.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 14, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 14, id04, data.LanguageNo);
                }
                
            }
            if (type == "functionality")
            {
                lob0 = Database.CreateTempLob(command, data.Functionality);
                if(data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 15, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 15, id04, data.LanguageNo);
                }
                
            }
            if (type == "administratorInfo")
            {
                lob0 = Database.CreateTempLob(command, data.AdministratorInfo);
                if(data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET Text =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 24, id04, data.LanguageNo);
                }
                else
                {
                    command.CommandText = String.Format("UPDATE {0}_04 SET LongText =: text, Upd = {1}, Fieldhelp = ('01'), Record = ('01'), TableCode = N'FH', Field = {2} WHERE ID_04 = {3} AND SpracheNr = {4}", TablePrefix, timeNr, 24, id04, data.LanguageNo);
                }
            }
            try
            {
                command.Parameters.Clear();
                OracleParameter parameter = new OracleParameter("text", OracleType.NClob)
                {
                    Value = lob0.Value
                };
                command.Parameters.Add(parameter);
                // Commits on success. On failure the rollback runs only while the transaction
                // still has a connection, and the error is logged.
                command.ExecuteNonQuery();
                transaction.Commit();
                data.IsUpdated = true;
            }
            catch(Exception ex)
            {
                if (transaction.Connection != null) transaction.Rollback();
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                logInfo.AppendLine(ex.StackTrace);
            }
            
            // Clears the parameters so the shared command does not carry the LOB parameter into
            // later statements.
            command.Parameters.Clear();
        }
        //create new text row in introtext table and get id04
        private void CreateTextTable(OracleConnection connection, OracleCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            // This GetNextId overload takes only the table name. The ID is packed as on SQL
            // Server, with AstNo in the upper 32 bits and the sequence number in the lower 32.
            long selectedId = Database.GetNextId(command, String.Format("{0}{1}", TablePrefix, "_04"));
            long id04 = Convert.ToInt64(Convert.ToString(data.AstNo, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            
            OracleTransaction transaction = connection.BeginTransaction();
            command.Transaction = transaction;
            OracleLob lob0 = null;
            
            long timeNr = Page4Import.GetDateTime();
            if (type == "description")
            {
                lob0 = Database.CreateTempLob(command, data.Description);
                if(data.Description.Length < 2000)
                {
                    // ID and ID_04 share the new value, which starts a new group.
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 14);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 14);
                }
                // Stored on data before the insert, so the link written after the commit uses it.
                data.ShortTextId = id04;
            }

            if (type == "functionality")
            {
                lob0 = Database.CreateTempLob(command, data.Functionality);
                if(data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 15);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 15);
                }
                data.LongTextId = id04;
                    
            }
            if (type == "administratorInfo")
            {
                lob0 = Database.CreateTempLob(command, data.AdministratorInfo);
                if (data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 24);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id04, id04, data.LanguageNo, data.AstNo, timeNr, 24);
                }
                data.AdminTextId = id04;
            }
            try
            {
                command.Parameters.Clear();
                OracleParameter parameter = new OracleParameter("text", OracleType.NClob)
                {
                    Value = lob0.Value
                };
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
                // The FH link is written only after the text row has been committed.
                transaction.Commit();
                command.Parameters.Clear();
                SetTextTableInFieldHelp(command, data, type, logInfo);
            }
            catch(Exception ex)
            {
                if (transaction.Connection != null) transaction.Rollback();
                logInfo.AppendLine(String.Format("Error: {0} InfoAreaId: {1} fieldNr {2}", ex.Message, data.Ib, data.FieldNr));
                logInfo.AppendLine(ex.StackTrace);
            }
            command.Parameters.Clear();
        }
        //add text in existing row 04 for selected language
        private void AddTextForLanguage(OracleConnection connection, OracleCommand command, FieldHelp data, string type, long id04, StringBuilder logInfo)
        {
            // AstNr comes from the upper 32 bits of the existing group's ID, and the new row keeps
            // that group's ID_04, as on SQL Server. The text is passed through a temporary NClob.
            long counter = Convert.ToInt64((100000000).ToString(), 16);
            long astNr = id04 / counter;
            long selectedId = Database.GetNextId(command, String.Format("{0}{1}", TablePrefix, "_04"));
            long id = Convert.ToInt64(Convert.ToString(astNr, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            
            OracleTransaction transaction = connection.BeginTransaction();
            command.Transaction = transaction;
            OracleLob lob0 = null;
            
            long timeNr = Page4Import.GetDateTime();
            if (type == "description")
            {
                lob0 = Database.CreateTempLob(command, data.Description);
                if(data.Description.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 14);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 14);
                }
            }
            if (type == "functionality")
            {
                lob0 = Database.CreateTempLob(command, data.Functionality);
                if(data.Functionality.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 15);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 15);
                }
            }
            if (type == "administratorInfo")
            {
                lob0 = Database.CreateTempLob(command, data.AdministratorInfo);
                if(data.AdministratorInfo.Length < 2000)
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, Text, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 24);
                }
                else
                {
                    command.CommandText = String.Format("INSERT INTO {0}_04 (ID, ID_04, SpracheNr, LongText, AstNr, Neu, Fieldhelp, Record, TableCode, Field) VALUES ({1}, {2}, {3}, : text, {4}, {5}, ('01'), ('01'), N'FH', {6})", TablePrefix, id, id04, data.LanguageNo, astNr, timeNr, 24);
                }
            }
            try
            {
                command.Parameters.Clear();
                OracleParameter parameter = new OracleParameter("text", OracleType.NClob)
                {
                    Value = lob0.Value
                };
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
                // Commits on success. The FH link is left alone because the group ID does not
                // change.
                transaction.Commit();
            }
            catch(Exception ex)
            {
                if (transaction.Connection != null) transaction.Rollback();
                logInfo.AppendLine(String.Format("Error: {0} InfoAreaId: {1} fieldNr {2}", ex.Message, data.Ib, data.FieldNr));
                logInfo.AppendLine(ex.StackTrace);
            }
            command.Parameters.Clear();
        }
        /// <summary>
        /// Sets 04 table id in a table FH to the description, long text or admin text
        /// </summary>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field help data</param>
        /// <param name="type">Short text, long text or admin text</param>
        /// <param name="logInfo">Log Info</param>
        private void SetTextTableInFieldHelp(OracleCommand command, FieldHelp data, string type, StringBuilder logInfo)
        {
            //update
            string fhCommand = "UPDATE {0}_FH SET {1} = {2}, Upd = {3} WHERE ID = {4}";

            // Builds the same statement as the SQL Server overload. It contains only numbers, so
            // no parameters are bound.
            long timeNr = 0;
            if (!data.IsCreated)
            {
                timeNr = Page4Import.GetDateTime();
            }
            if (type == "description")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_04", data.ShortTextId, timeNr, data.Id);
            }
            if (type == "functionality")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_042", data.LongTextId, timeNr, data.Id);
            }
            if (type == "administratorInfo")
            {
                fhCommand = String.Format(fhCommand, TablePrefix, "ID_043", data.AdminTextId, timeNr, data.Id);
            }

            command.CommandText = fhCommand;
            try
            {
                command.ExecuteNonQuery();
                data.IsUpdated = true;
            }
            catch (Exception ex)
            {
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                logInfo.AppendLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Create field help record for selected infoArea and field
        /// </summary>
        /// <param name="connection">Oracle connection</param>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field Help data</param>
        private void CreateFieldHelp(OracleConnection connection, OracleCommand command, FieldHelp data, StringBuilder logInfo)
        {
            //create FH row -> first part of ID is AST number
            long selectedId = Database.GetNextId(command, String.Format("{0}{1}", TablePrefix, "_FH"));
            // Uses the same packing as the text IDs: AstNo in the upper 32 bits and the next _FH
            // sequence number in the lower 32.
            data.Id = Convert.ToInt64(Convert.ToString(data.AstNo, 16).PadLeft(8, '0') + Convert.ToString(selectedId, 16).PadLeft(8, '0'), 16);
            // DoNotUpdate becomes 0 or 1 and is written into CORE as '00' or '01'.
            short doNotUpdateNr = Convert.ToInt16(data.DoNotUpdate);
            long timeNr = Page4Import.GetDateTime();
            // The comment goes into TEXT through the :text NClob parameter. ID_FH and the text
            // links are left for the second pass.
            string fieldIdCommand = String.Format("INSERT INTO {0}_FH (ID, TableCode, Field, AstNr, Text, Core, Neu) VALUES ({1}, N'{2}', {3}, {4}, : text, ('0{5}'), {6})", TablePrefix, data.Id, data.Ib, data.FieldNr, data.AstNo, doNotUpdateNr, timeNr);
            OracleTransaction transaction = null;
            try
            {
                transaction = connection.BeginTransaction();
                command.Transaction = transaction;
                OracleLob lob0 = Database.CreateTempLob(command, data.Comment);

                command.CommandText = fieldIdCommand;
                command.CommandType = CommandType.Text;
                command.Parameters.Clear();
                OracleParameter parameter = new OracleParameter("text", OracleType.NClob)
                {
                    Value = lob0.Value
                };
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
                transaction.Commit();
                // Compares Comment.Length here, where the SQL Server overload uses CommentLength.
                if(data.Comment.Length > MaxCommentLength)
                {
                    _commentsLengthExeeded = true;
                    logInfo.AppendLine(String.Format("Text of comment too long for infoArea: {0}, field: {1}", data.Ib, data.FieldNr));
                }
                data.IsCreated = true;
                _countCreatedFieldHelp++;
            }
            catch (Exception ex)
            {
                if (transaction != null && transaction.Connection != null) transaction.Rollback();
                logInfo.AppendLine(String.Format("InfoArea: {0}, Field: {1}", data.Ib, data.FieldNr) );
                logInfo.AppendLine(String.Format("Error: {0}", ex.Message) );
                logInfo.AppendLine(ex.StackTrace);
                // A failure is counted as ignored; the row is then missing in the second pass,
                // which skips it.
                _countIgnoredFieldHelp++;
            }
            command.Parameters.Clear();
        }

        /// <summary>
        /// Gets reference id
        /// </summary>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field help data</param>
        private void GetReferenceId(OracleCommand command, FieldHelp data)
        {
            //if reference is added in table fh
            if (data.Reference.FieldNr > -2)
            {
                // Uses the same -2 rule as the SQL Server overload; position 0 of the result is
                // read as ID.
                string referenceCommand = String.Format("Select * from {0}_FH where TableCode = N'{1}' and Field = {2} and LosKz = ('00')", TablePrefix, data.Reference.InfoArea, data.Reference.FieldNr);
                command.CommandText = referenceCommand;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    data.ReferenceId = (long)reader.GetDecimal(0); 
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Update UCR table column 'ID_FH' if Comment need to be used for other field
        /// </summary>
        /// <param name="command">Oracle command</param>
        /// <param name="data">Field help data</param>
        /// <param name="logInfo">Log Info</param>
        private void SetReferenceForFieldHelp(OracleCommand command, FieldHelp data, StringBuilder logInfo)
        {
            //get reference id -> id in table fh
            GetReferenceId(command, data);
            //compare current reference with reference from the data
            long refer = 0;
            // Same rule as the SQL Server overload: the row is written only when ID_FH differs,
            // and ID_04 and ID_042 are cleared. Position 1 of the result is read as ID_FH.
            if (data.ReferenceId > 0)
            {
                string referenceCommand = String.Format("Select * from {0}_FH where TableCode = N'{1}' and Field = {2} and LosKz = ('00')", TablePrefix, data.Ib, data.FieldNr);
                command.CommandText = referenceCommand;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    refer = (long)reader.GetDecimal(1); 
                    reader.Close();
                }

                if (refer != data.ReferenceId)
                {
                    //update reference only if is changed
                    long timeNr = 0;
                    if (!data.IsCreated)
                    {
                        timeNr = Page4Import.GetDateTime();
                    }

                    referenceCommand = String.Format("UPDATE {0}_FH SET ID_FH = {1}, ID_04 = 0, ID_042 = 0, Upd = {2} WHERE TableCode = N'{3}' and Field = {4} and LosKz = ('00')", TablePrefix, data.ReferenceId, timeNr, data.Ib, data.FieldNr);
                    command.CommandText = referenceCommand;
                    try
                    {
                        command.ExecuteNonQuery();
                        data.IsUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        logInfo.AppendLine(String.Format("Error: {0}", ex.Message));
                        logInfo.AppendLine(ex.StackTrace);
                    }
                }
            }
        }
        #endregion ORACLE
        #region events
        /// <summary>
        /// Each time the page is shown or hidden, the buttons and status text are reset, which
        /// undoes the disabled state left by SetControlsForException.
        /// </summary>
        private void Page2ImportFhIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _buttonImport.IsEnabled = true;
            _cancelImport.IsEnabled = false;
            _textBlock.Text = String.Empty;
        }

        /// <summary>
        /// Throws the exception type that Import and both import methods catch to end a run and
        /// show its message.
        /// </summary>
        private void CancelImportClick(object sender, RoutedEventArgs e)
        {
            throw new Page4Export.CancelException("Import to database canceled by user.");
        }

        /// <summary>
        /// Shows the message as information, then resets the bar and status text and disables both
        /// Import and Cancel. Callers that allow another run re-enable Import themselves, as the
        /// general catch in Import does.
        /// </summary>
        private void SetControlsForException(string message)
        {
            MessageBox.Show(message, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
            _progressBar.Value = 0;
            _buttonImport.IsEnabled = false;
            _cancelImport.IsEnabled = false;
            _textBlock.Text = String.Empty;
        }

        /// <summary>
        /// Copies the checkbox state into DoNotUpdate, which the second pass of each import reads
        /// for rows not created in this run.
        /// </summary>
        private void DoNotUpdateClick(object sender, RoutedEventArgs e)
        {
            if (_doNotUpdate.IsChecked.Value)
            {
                DoNotUpdate = true;
            }
            else
            {
                DoNotUpdate = false;
            }
        }
        #endregion
    }
}
