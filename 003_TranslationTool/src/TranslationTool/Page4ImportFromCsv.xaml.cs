/*
 * Imports translated texts from a loaded CSV translation into a CRM database, over either
 * SqlClient or OracleClient, and into a SQL Server designer database, then logs the outcome. The
 * Import click handler runs everything on the UI thread in a fixed order: open the log, write
 * text-table rows, write catalog values, create catalog maintenance records for catalogs that were
 * not skipped, then write designer texts. Every item advances a shared progress bar through
 * Dispatcher.Invoke, and the cancel button throws a CancelException that the import methods catch.
 * Skipped items are gathered in lists and flags, written into the in-memory LogInfo, and appended
 * to the log file in Import's finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Reflection;

namespace TranslationTool
{
    /// <summary>
    /// Interaction logic for Page4ImportFromCsv.xaml
    /// </summary>
    public partial class Page4ImportFromCsv : DependantPage
    {
        /// <summary>
        /// Callback supplied by the hosting window through SetGrayButtonDeleg. Import passes false
        /// when work starts and true when the page is idle again. Every call checks for null, so
        /// the page also works when no callback was set.
        /// </summary>
        private GrayButtonDeleg _grayButtonDeleg;

        #region Constructors

        public Page4ImportFromCsv()
        {
            InitializeComponent();

            // The cancel button starts disabled and is enabled only while Import is running.
            _cancelImport.IsEnabled = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each of the read-only shortcuts below reads through ImportSettings on every access. They
        /// therefore reflect the settings object assigned most recently by
        /// Page4ImportIsVisibleChanged, and they cannot be used before that first assignment.
        /// </summary>
        private bool ImportToMss
        {
            get { return ImportSettings.DatabaseSettings.DatabaseType == Enums.DatabaseType.Mss; }
        }
        private bool ImportToOracle
        {
            get { return ImportSettings.DatabaseSettings.DatabaseType == Enums.DatabaseType.Ora; }
        }
        private string CrmConnectionString
        {
            get { return ImportSettings.DatabaseSettings.CrmConnectionString; }
        }
        private string TablePrefix
        {
            get { return ImportSettings.DatabaseSettings.TablePrefix; }
        }
        private string DesignerConnectionString
        {
            get { return ImportSettings.DatabaseSettings.DesignerConnectionString; }
        }
        private bool ImportTexts
        {
            get { return ImportSettings.ItemsToExport.Texts; }
        }
        private bool ImportCatalogs
        {
            get { return ImportSettings.ItemsToExport.Catalogs; }
        }
        private bool ImportDesigner
        {
            get { return ImportSettings.ItemsToExport.Designer; }
        }
        private bool DatabaseIndependent
        {
            get { return ImportSettings.DatabaseIndependent; }
        }
        /// <summary>
        /// Both GetLanguage and ImportCatalogService compare items against this list by LanguageNr;
        /// items whose language is not listed are passed over without being counted as skipped.
        /// </summary>
        private List<LanguageTable> TargetLanguages
        {
            get { return ImportSettings.TargetLanguages; }
        }
        private Translation TranslatedTexts
        {
            get { return ImportSettings.TranslatedTexts; }
        }

        /// <summary>
        /// Rebuilt from the start page and the three earlier import pages each time this page's
        /// visibility changes; every shortcut property above depends on it.
        /// </summary>
        private TranslationTool.ImportTexts.ImportSettings ImportSettings { get; set; }

        /// <summary>
        /// Set by CreateLog, either to the application folder or to a neighbouring db folder, and
        /// shown in the message box when some items could not be imported.
        /// </summary>
        private string PathToLogFile { get; set; }

        /// <summary>
        /// File writer that CreateLog opens in append mode and Import's finally block closes. It
        /// stays null when the file could not be opened and the user chose to continue without it.
        /// </summary>
        public StreamWriter Log;
        /// <summary>
        /// Collects every log line in memory during a run. Nothing reaches the file until Import's
        /// finally block writes the whole builder at once, so a crash before that point loses the
        /// run's log.
        /// </summary>
        public StringBuilder LogInfo;

        #endregion

        #region Private methods

        /// <summary>
        /// Lets the hosting window register the callback that grays out or restores its own
        /// navigation buttons while an import runs.
        /// </summary>
        public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg)
        {
            _grayButtonDeleg = grayButtonDeleg;
        }

        /// <summary>
        /// Click handler that runs the whole import synchronously. It locks the buttons, checks for
        /// the catalog file, opens the log, runs the CRM and designer imports the settings ask for,
        /// then reports skipped items. Cancellation and other errors are handled in the two catch
        /// blocks, and the finally block flushes LogInfo to the file.
        /// </summary>
        private void Import(object sender, RoutedEventArgs e)
        {
            _buttonImport.IsEnabled = false;
            _cancelImport.IsEnabled = true;
            if (_grayButtonDeleg != null)
            {
                _grayButtonDeleg(false);
            }

            var isCatalogFile = false;
            // When catalogs are requested, a missing catalog file aborts the run before any log is
            // opened, after the buttons are restored to their idle state.
            if (ImportCatalogs)
            {
                isCatalogFile = CatalogTable.FoundCatalogFile();
                if (!isCatalogFile)
                {
                    _buttonImport.IsEnabled = true;
                    if (_grayButtonDeleg != null)
                    {
                        _grayButtonDeleg(true);
                    }
                    _cancelImport.IsEnabled = false;                    
                    return;
                }
            }

            var tt = TranslatedTexts;
            // skippedDesignerList and skippedDesignerMsgList are filled by ImportToDatabase and
            // read by WriteSkippedDesignerTextsToLog. skippedTexts works only as a flag: the
            // text-table methods set it to a non-empty value when a text is skipped, and later
            // code checks nothing but its emptiness.
            var skippedDesignerList = new List<Designer>();
            var skippedDesignerMsgList = new List<string>();
            var skippedTexts = string.Empty;

            // CreateLog has already reset the buttons when it returns false, so returning here
            // leaves the page idle.
            if (!CreateLog())
            {
                return;
            }

            _progressBar.Value = 0;
            try
            {
                // Maximum is the number of items that each call an increment. For example, 10
                // texts, 5 catalogs, 3 designer entries and 2 pre-skipped catalogs give 20. Null
                // collections count as zero.
                _progressBar.Maximum = (tt.Texts != null ? tt.Texts.Count : 0) + (tt.Catalogs != null ? tt.Catalogs.Count : 0)
                                       + (tt.Designer != null ? tt.Designer.Count : 0) + (tt.SkippedCatalogs != null ? tt.SkippedCatalogs.Count : 0)
                                       + skippedDesignerList.Count;

                if (ImportTexts || ImportCatalogs)
                {
                    LogInfo.AppendLine("Importing texts to update CRM database");
                    // The local list starts as the translation's SkippedCatalogs and is logged
                    // first. The CRM catalog methods then add the catalogs they skip, and the
                    // finished list keeps those catalogs out of CreateCatalogService.
                    var skippedCatalogsList = tt.SkippedCatalogs;
                    WriteSkippedCatalogsToLog(skippedCatalogsList);
                    // Any database type other than Mss, Ora included, takes the Oracle path.
                    if (ImportToMss)
                    {                        
                        ImportToMssDatabase(ref skippedTexts, ref skippedCatalogsList);
                    }
                    else
                    {
                        ImportToOraDatabase(ref skippedTexts, ref skippedCatalogsList);
                    }

                    // Maintenance records are created only after the catalog rows were written,
                    // and only when the catalog file was found and there are catalogs to process.
                    if (tt.Catalogs != null && tt.Catalogs.Count != 0 && ImportCatalogs && isCatalogFile)
                    {
                        CreateCatalogService(tt.Catalogs, skippedCatalogsList);                        
                    }
                }
                if (ImportDesigner)
                {
                    LogInfo.AppendLine("Importing texts to designer database");
                    // The designer import uses its own connection, built from
                    // DesignerConnectionString, and runs after the CRM work has finished.
                    ImportToDatabase(ref skippedDesignerList, ref skippedDesignerMsgList);
                    WriteSkippedDesignerTextsToLog(skippedDesignerList, skippedDesignerMsgList);
                }

                // The warning appears when any text was flagged, when the skipped-catalog list is
                // non-empty during a catalog import, or when a designer entry was skipped. Each
                // case resets the progress bar and marks the log.
                if (skippedTexts != string.Empty || (tt.SkippedCatalogs != null && tt.SkippedCatalogs.Count != 0 && ImportCatalogs)
                    || (skippedDesignerList.Count != 0 && ImportDesigner))
                {
                    MessageBox.Show(string.Format("Not all texts could be imported. \nPlease check the log file for more information.\n{0}", PathToLogFile), "Please check the log file",
                                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    LogInfo.AppendLine("*****Not all texts could be imported.*****");
                    _progressBar.Value = 0;
                }
                else
                {
                    LogInfo.AppendLine("*****Texts successfully imported *****");
                }                                

                LogInfo.AppendLine();

                // On success both of this page's buttons stay disabled until the page becomes
                // visible again, while the host's buttons are re-enabled. Settings are saved only
                // here, so a cancelled or failed run saves nothing.
                DisableImportAndCancelButtons(true); 
                SaveSettingsToFile();
            }
            catch (Page4Export.CancelException ex)
            {
                // Passing false keeps the host's buttons grayed. The CRM methods have already
                // reset the progress bar and status text before rethrowing into this handler.
                DisableImportAndCancelButtons(false);
                MessageBox.Show(ex.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                _progressBar.Value = 0;
                _textBlock.Text = String.Empty;
            }
            catch (Exception ex)
            {
                // Any other failure is recorded only in the log text, message and stack trace,
                // with no message box. The buttons are disabled and the progress display is
                // cleared.
                LogInfo.AppendLine("Error: " + ex.Message);
                LogInfo.AppendLine(ex.StackTrace);
                DisableImportAndCancelButtons(false);
                _progressBar.Value = 0;
                _textBlock.Text = String.Empty;                
            }
            finally
            {
                // Runs on every exit path after the log was set up. When the file could not be
                // opened, Log is null and the collected text is not written anywhere.
                if (Log != null)
                {
                    Log.Write(LogInfo.ToString());
                    Log.Close();
                    Log.Dispose();
                }
            }
        }
       
        /// <summary>
        /// Opens one SqlConnection for the CRM database and imports the text table, then the
        /// catalogs, over a single command object whose text each step overwrites. skippedTexts and
        /// skippedCatalogs come back filled for Import's summary.
        /// </summary>
        private void ImportToMssDatabase(ref string skippedTexts, ref List<CatalogTable> skippedCatalogs)
        {            
            // Wraps the progress bar's SetValue so that each import loop can push the new value
            // through the dispatcher.
            var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);

            using (var connection = new SqlConnection(CrmConnectionString))
            {
                try
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    ImportTextTableToMss(command, ref skippedTexts, updateProgressBarDelegate);
                    ImportCatalogsToMss(command, ref skippedCatalogs, updateProgressBarDelegate);
                    
                    connection.Close();
                    // The success text is shown when nothing was skipped, or when skipped catalogs
                    // exist but catalogs were not part of this run. For example, one flagged text
                    // with an empty catalog list shows no success text.
                    if ((string.IsNullOrEmpty(skippedTexts) && skippedCatalogs.Count == 0) || (skippedCatalogs.Count != 0 && !ImportCatalogs))
                    {
                        _textBlock.Text = "Import was successful.";
                        _progressBar.Value = 0;
                    }
                }
                catch (Page4Export.CancelException)
                {
                    // Cleans up the connection and the UI, then rethrows so that Import's cancel
                    // handler shows the message to the user.
                    connection.Close();
                    DisableImportAndCancelButtons(false);
                    _progressBar.Value = 0;
                    _textBlock.Text = String.Empty;                    
                    throw;
                }
            }
        }

        /// <summary>
        /// Same flow as ImportToMssDatabase but over OracleClient. The connection itself is also
        /// passed to the text import, because its updates and inserts run inside transactions begun
        /// on that connection.
        /// </summary>
        private void ImportToOraDatabase(ref string skippedTexts, ref List<CatalogTable> skippedCatalogs)
        {
            var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);

            using (var connection = new OracleConnection(CrmConnectionString))
            {
                try
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    ImportTextTableToOra(connection, command, ref skippedTexts, updateProgressBarDelegate);
                    ImportCatalogsToOra(command, ref skippedCatalogs, updateProgressBarDelegate);                    

                    connection.Close();

                    if ((string.IsNullOrEmpty(skippedTexts) && skippedCatalogs.Count == 0) || (skippedCatalogs.Count != 0 && !ImportCatalogs))
                    {
                        _textBlock.Text = "Import was successful.";
                        _progressBar.Value = 0;
                    }
                }
                catch (Page4Export.CancelException)
                {
                    connection.Close();
                    DisableImportAndCancelButtons(false);
                    _progressBar.Value = 0;
                    _textBlock.Text = String.Empty;                    
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Writes every designer entry to the designer database. Each entry is routed to a standard
        /// or custom configuration, and to the independent or dependent lookup, and failures are
        /// collected in skippedDesignerTexts. The three flags gather reasons across all entries, so
        /// each reason is added to messages at most once.
        /// </summary>
        private void ImportToDatabase(ref List<Designer> skippedDesignerTexts, ref List<string> messages)
        {
            var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
            var messageTextGroupName = false;
            var messageTextId = false;
            var messagePortalCustom = false;

            using (var connection = new SqlConnection(DesignerConnectionString))
            {
                try
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();

                    // TranslatedTexts.Designer must not be null here, because its Count is read
                    // before ImportDesigner is tested.
                    if (TranslatedTexts.Designer.Count != 0 && ImportDesigner)
                    {
                        foreach (var designer in TranslatedTexts.Designer)
                        {
                            _progressBar.Value++;
                            // Invoking the setter through the dispatcher at Background priority
                            // lets the UI thread handle pending rendering and input between
                            // entries. That keeps the bar moving and the cancel button clickable
                            // during the loop.
                            Dispatcher.Invoke(updateProgressBarDelegate,
                                         DispatcherPriority.Background,
                                         new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                            
                            // With designer set to true, GetLanguage returns the target language's
                            // LangId rather than its LanguageNr. Entries whose language is not a
                            // target return -1 and are ignored without being marked as skipped.
                            var langId = GetLanguage(designer.LanguageNr, true);

                            if (langId != -1)
                            {
                                // An empty CustomConfigName selects the standard-text tables. Any
                                // other value sends the entry to the custom-text tables of the
                                // named configuration.
                                if (string.IsNullOrEmpty(designer.CustomConfigName))
                                {
                                    if (DatabaseIndependent)
                                    {
                                        ImportDesignerTextsIndependent(command, designer, langId, ref skippedDesignerTexts, ref messageTextGroupName);
                                    }
                                    else
                                    {
                                        ImportDesignerTextsDependent(command, designer, langId, ref skippedDesignerTexts, ref messageTextId);
                                    }
                                }
                                else
                                {
                                    ImportDesignerCustomTexts(command, designer, langId, ref skippedDesignerTexts, ref messageTextGroupName, ref messagePortalCustom);
                                }
                            }
                        }
                    }

                    connection.Close();

                    // Only the success text depends on skips here. The flags are turned into
                    // messages whether or not any entry was skipped.
                    if (skippedDesignerTexts.Count == 0)
                    {
                        _textBlock.Text = "Import was successful.";
                        _progressBar.Value = 0;
                    }
                    if (messageTextId)
                    {
                        messages.Add("TextId is not present in the target database");
                    }
                    if (messageTextGroupName)
                    {
                        messages.Add("TextGroupName is not present in the target database");
                    }
                    if (messagePortalCustom)
                    {
                        messages.Add("Text(s) do(es) not exist in the PORTAL_TEXT_CUSTOM target database");
                    }
                }
                catch (Page4Export.CancelException ex0)
                {
                    // Unlike the CRM methods, this handler shows the cancel message itself and
                    // does not rethrow. Import therefore goes on to log skipped designer texts and
                    // show its summary.
                    connection.Close();
                    DisableImportAndCancelButtons(false);
                    MessageBox.Show(ex0.Message, "Info", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    _progressBar.Value = 0;
                    _textBlock.Text = String.Empty;
                }
            }
        }

        /// <summary>
        /// Imports each translated text-table row for the MSS database. An existing row in the same
        /// language is updated only when a row with LosKZ = 0 matches. A new language row is
        /// inserted only when the ID_04 has no rows at all, or has at least one row with LosKZ = 0.
        /// Every other case is logged and flags skippedTexts.
        /// </summary>
        private void ImportTextTableToMss(SqlCommand command, ref string skippedTexts, UpdateProgressBarDelegate updatePbDelegate)
        {
            if (TranslatedTexts.Texts.Count != 0 && ImportTexts)
            {
                foreach (var text in TranslatedTexts.Texts)
                {
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });

                    // Texts in languages that are not targets are passed over silently; their
                    // progress step is still taken.
                    if (GetLanguage(text.LanguageNr, false) != -1)
                    {
                        var query = string.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2}", TablePrefix, text.Id04, text.LanguageNr);
                        command.CommandText = query;
                        // Each reader is closed before the command text changes, because the same
                        // command and connection carry the next query.
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            reader.Close();
                            // A matching row exists in this language, so the second query narrows
                            // it to LosKZ = 0. If no row has that value, the text is logged and
                            // skipped, not updated.
                            query = string.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0", TablePrefix, text.Id04, text.LanguageNr);
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                reader.Close();
                                string updateQuery;
                                var dateTime = GetDateTime();
                                // A non-null Text updates the Text column. Otherwise LongText is
                                // written to the LongText column, so a text row carries one of the
                                // two, never both.
                                if (text.Text != null)
                                {
                                    // Upd receives the 17-digit local timestamp from GetDateTime.
                                    // Text is written as an N-prefixed Unicode literal.
                                    updateQuery = string.Format("UPDATE {0}_04 SET Text=N'{1}', Upd={2} WHERE ID_04 = {3} AND SpracheNr = {4} AND LosKZ = 0",
                                                       TablePrefix, text.Text, dateTime, text.Id04, text.LanguageNr);
                                }
                                else
                                {
                                    updateQuery = string.Format("UPDATE {0}_04 SET LongText=N'{1}', Upd={2} WHERE ID_04 = {3} AND SpracheNr = {4} AND LosKZ = 0",
                                                       TablePrefix, text.LongText, dateTime, text.Id04, text.LanguageNr);
                                }
                                Database.ExecuteQuery(command, updateQuery, text, LogInfo);
                            }
                            else
                            {
                                reader.Close();
                                LogInfo.AppendLine(string.Format ("Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})", text.Text, text.TextStNo, text.TextINo, text.Id04));
                                skippedTexts = "yes";
                            }
                        }
                        else
                        {
                            reader.Close();
                            // There is no row in this language, so the code checks whether the
                            // ID_04 exists in any language. If no row exists at all, it inserts
                            // straight away. If rows exist, at least one must have LosKZ = 0
                            // before an insert is allowed.
                            query = string.Format("SELECT ID FROM {0}_04 WHERE ID_04 = {1}", TablePrefix, text.Id04);
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            var results = false;
                            if (reader.Read())
                            {
                                reader.Close();
                                query = string.Format("SELECT ID FROM {0}_04 WHERE ID_04 = {1} AND LosKZ = 0", TablePrefix, text.Id04);
                                command.CommandText = query;
                                reader = command.ExecuteReader();
                                if(reader.Read())
                                {
                                    results = true;
                                }
                                reader.Close();
                                if (results)
                                {
                                    InsertTextMss(command, text);
                                }
                                else
                                {
                                    LogInfo.AppendLine(string.Format("Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})", text.Text, text.TextStNo, text.TextINo, text.Id04));
                                    skippedTexts = "yes";
                                }
                            }
                            else
                            {
                                reader.Close();
                                InsertTextMss(command, text);
                            }
                        }
                    }
                }
            }
            else
            {
                // When texts are not imported, or the list is empty, the bar jumps to the full
                // text count. This keeps the catalog and designer steps aligned with Maximum.
                _progressBar.Value = TranslatedTexts.Texts.Count;
                Dispatcher.Invoke(updatePbDelegate,
                                      DispatcherPriority.Background,
                                      new object[] { ProgressBar.ValueProperty, _progressBar.Value });
            }
        }

        /// <summary>
        /// Oracle counterpart of ImportTextTableToMss with the same decision tree. Here LosKZ is
        /// compared with the string '00' instead of 0, and updates pass the text as an NClob
        /// parameter inside a transaction, so changes to one branch must be mirrored in the other.
        /// </summary>
        private void ImportTextTableToOra(OracleConnection connection, OracleCommand command, ref string skippedTexts, UpdateProgressBarDelegate updatePbDelegate)
        {
            if (TranslatedTexts.Texts.Count != 0 && ImportTexts)
            {
                foreach (var text in TranslatedTexts.Texts)
                {
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });

                    if (GetLanguage(text.LanguageNr, false) != -1)
                    {
                        var query = string.Format("SELECT ID, ID_04, SpracheNr, MandNr FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2}", TablePrefix, text.Id04, text.LanguageNr);
                        command.CommandText = query;
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            reader.Close();
                            query = string.Format("SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", TablePrefix, text.Id04, text.LanguageNr);
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                reader.Close();
                                // The transaction is assigned to the command so that the temporary
                                // LOB and the update run in the same unit of work and can be
                                // rolled back together.
                                var transaction = connection.BeginTransaction();
                                command.Transaction = transaction;
                                string updateQuery;
                                OracleLob lob;
                                var dateTime = GetDateTime();
                                if (text.Text != null)
                                {
                                    // Database.CreateTempLob receives whichever of Text or
                                    // LongText is set, and the same choice decides the target
                                    // column.
                                    lob = Database.CreateTempLob(command, text.Text);
                                    updateQuery = string.Format("UPDATE {0}_04 SET Text =: text, Upd = {1} WHERE ID_04 = {2} AND SpracheNr = {3} AND LosKZ = ('00')",
                                                                TablePrefix, dateTime, text.Id04, text.LanguageNr);
                                }
                                else
                                {
                                    lob = Database.CreateTempLob(command, text.LongText);
                                    updateQuery = string.Format("UPDATE {0}_04 SET LongText=: text, Upd = {1} WHERE ID_04 = {2} AND SpracheNr = {3} AND LosKZ = ('00')",
                                                                TablePrefix, dateTime, text.Id04, text.LanguageNr);
                                }
                                
                                command.CommandText = updateQuery;
                                command.CommandType = CommandType.Text;
                                // Clearing first ensures that the bound name text is the only
                                // parameter on the shared command.
                                command.Parameters.Clear();

                                var lobParameter = new OracleParameter
                                {
                                    ParameterName = "text",
                                    OracleType = OracleType.NClob,
                                    Value = lob.Value
                                };

                                command.Parameters.Add(lobParameter);

                                try
                                {
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                }
                                catch (Exception ex)
                                {
                                    // A failed update is rolled back and logged through
                                    // Database.WriteToLogFile. skippedTexts is not set here, so
                                    // such a failure does not trigger the warning in Import.
                                    transaction.Rollback();
                                    var message = "Error importing text '{0}' (stNo: {1}, no: {2})";

                                    if (text.Text != null)
                                    {
                                        message = String.Format(message, text.Text, text.TextStNo, text.TextINo);
                                    }
                                    else
                                    {
                                        message = String.Format(message, text.LongText, text.TextStNo, text.TextINo);
                                    }
                                    
                                    Database.WriteToLogFile(LogInfo, ex, message);
                                }
                                // The parameter is removed again so that later plain queries on
                                // the same command do not carry it.
                                command.Parameters.Clear();
                            }
                            else
                            {
                                reader.Close();
                                LogInfo.AppendLine(string.Format("Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})", text.Text, text.TextStNo, text.TextINo, text.Id04));
                                skippedTexts = "yes";
                            }
                        }
                        else
                        {
                            reader.Close();
                            query = string.Format("SELECT ID FROM {0}_04 WHERE ID_04 = {1}", TablePrefix, text.Id04);
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            var results = false;
                            if (reader.Read())
                            {
                                reader.Close();
                                query = string.Format("SELECT ID FROM {0}_04 WHERE ID_04 = {1} AND LosKZ = ('00')", TablePrefix, text.Id04);
                                command.CommandText = query;
                                reader = command.ExecuteReader();
                                if (reader.Read())
                                {
                                    results = true;
                                }
                                reader.Close();
                                if (results)
                                {
                                    InsertTextOracle(connection, command, text);
                                }
                                else
                                {
                                    LogInfo.AppendLine(string.Format("Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})", text.Text, text.TextStNo, text.TextINo, text.Id04));
                                    skippedTexts = "yes";
                                }
                            }
                            else
                            {
                                reader.Close();
                                InsertTextOracle(connection, command, text);
                            }
                        }
                    }
                }
            }
            else
            {
                _progressBar.Value = TranslatedTexts.Texts.Count;
                Dispatcher.Invoke(updatePbDelegate,
                                      DispatcherPriority.Background,
                                      new object[] { ProgressBar.ValueProperty, _progressBar.Value });
            }
        }

        /// <summary>
        /// Imports catalog values into the MSS _KA table. When a row already exists in the
        /// catalog's language, it is updated, located by ExtKey or by Code and Unterkat1. Otherwise
        /// a new row is inserted that takes Code and Unterkat1 from the base-language row
        /// (SpracheNr = 0). Conflicts, duplicates and missing base rows are logged and added to
        /// skippedCatalogs.
        /// </summary>
        private void ImportCatalogsToMss(SqlCommand command, ref List<CatalogTable> skippedCatalogs, UpdateProgressBarDelegate updatePbDelegate)
        {
            if (TranslatedTexts.Catalogs.Count != 0 && ImportCatalogs)
            {
                foreach (var catalog in TranslatedTexts.Catalogs)
                {
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                    if (GetLanguage(catalog.LanguageNr, false) != -1)
                    {
                        // Database.SetQuery builds the lookup of this catalog's row in its own
                        // language. Whether it matches by ExtKey or by code depends on
                        // DatabaseIndependent.
                        command.CommandText = Database.SetQuery(catalog, TablePrefix, catalog.LanguageNr, DatabaseIndependent);
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            // The casts require Code and Unterkat1 to come back as 32-bit
                            // integers.
                            var code = (int)reader["Code"];
                            var parentCode = (int)reader["Unterkat1"];
                            reader.Close();

                            // A true result from CheckTextForCatalogValue is treated as the text
                            // already being present for that code. The catalog is then logged and
                            // skipped instead of written.
                            if (!Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, code, parentCode))
                            {
                                string updateQuery;

                                // In independent mode the database's Code and Unterkat1 overwrite
                                // the values from the file. The update is then matched by ExtKey
                                // when the catalog has one, and by code and parent code otherwise.
                                // Type records 'U' after an update and 'N' after an insert.
                                if (DatabaseIndependent)
                                {
                                    catalog.Code = code;
                                    catalog.ParentCode = parentCode;
                                    if (catalog.ExtKey != String.Empty)
                                    {
                                        updateQuery = string.Format("UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND ExtKey = '{5}'",
                                                               TablePrefix, catalog.Text, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, Database.EscapeSqlText(catalog.ExtKey));
                                        Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                        catalog.Type = "U";
                                    }
                                    else
                                    {
                                        // Without an ExtKey, the row at the found code is updated
                                        // only when its own ExtKey is empty. A row that has an
                                        // ExtKey is reported as an external-key difference and
                                        // skipped.
                                        var selectQuery = string.Format("SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
                                                                         TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                        command.CommandText = selectQuery;
                                        reader = command.ExecuteReader();
                                        if (reader.Read())
                                        {
                                            var extKeyFromDb = reader["ExtKey"].ToString();
                                            reader.Close();
                                            if (extKeyFromDb == String.Empty)
                                            {
                                                updateQuery = string.Format("UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND Code = {5} AND Unterkat1 = {6}",
                                                                       TablePrefix, catalog.Text, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                                Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                                catalog.Type = "U";
                                            }
                                            else
                                            {
                                                LogInfo.AppendLine(string.Format("There were differences between external keys"));
                                                LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                                LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
                                                skippedCatalogs.Add(catalog);
                                            }
                                        }
                                        else
                                        {
                                            reader.Close();
                                            // If no row exists at that code in this language, a
                                            // row is inserted. Its ID comes from
                                            // Database.GetNextId for the prefixed _KA table.
                                            var id = Database.GetNextId(command, TablePrefix, string.Format("{0}{1}", TablePrefix, "_KA"));
                                            var insertQuery = string.Format("INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, ExtKey, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, N'{5}', '{6}', {7}, {8})",
                                                                             TablePrefix, id, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Text, catalog.ExtKey, code, parentCode);
                                            Database.ExecuteQuery(command, insertQuery, catalog, skippedCatalogs, LogInfo);
                                            catalog.Type = "N";
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    // In dependent mode the Code and ParentCode from the file
                                    // identify the row directly.
                                    updateQuery = string.Format("UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND Code = {5} AND Unterkat1 = {6}",
                                                           TablePrefix, catalog.Text, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code, catalog.ParentCode);
                                    Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                    catalog.Type = "U";
                                }
                            }
                            else
                            {
                                // The log line names the keys that identify the catalog in the
                                // current mode: external keys when independent, codes when
                                // dependent.
                                if (DatabaseIndependent)
                                {
                                    LogInfo.AppendLine(string.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, ExtKeyBaseLang: {3}, ExtKey: {4})", catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
                                }
                                else
                                {
                                    LogInfo.AppendLine(string.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, Code: {3}, Ucode: {4})", catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode));
                                }
                                skippedCatalogs.Add(catalog);
                            }
                        }
                        else
                        {
                            // There is no row in the catalog's language, so the base-language row
                            // (SpracheNr = 0) is looked up. In independent mode it is found by
                            // ExtKeyBaseLang and needs a non-empty ExtKey; otherwise it is found
                            // by the file's Code and ParentCode.
                            reader.Close();

                            var query = string.Empty;
                            if (DatabaseIndependent)
                            {
                                if (catalog.ExtKey != string.Empty)
                                {

                                    query = string.Format("SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND ExtKey = '{3}'",
                                                                TablePrefix, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang);
                                }
                                else
                                {
                                    // A catalog without an ExtKey in independent mode has no way
                                    // to reach its base-language row. It is logged, skipped, and
                                    // the loop moves to the next catalog.
                                    LogInfo.AppendLine(string.Format("Catalog doesn't exist in base language"));
                                    LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                    LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code,
                                                     catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));  
                                    skippedCatalogs.Add(catalog);
                                    continue;
                                }                                                              
                            }
                            else
                            {
                                query = string.Format("SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND Code = {3} AND Unterkat1 = {4}",
                                                      TablePrefix, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode);
                            }
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            var results = false;
                            // The defaults 0 and -1 stay in place when no base row is read. If
                            // several rows match, the last row read supplies Code and Unterkat1.
                            var code = 0;
                            var parentCode = -1;
                            while (reader.Read()) 
                            {
                                results = true;
                                if (DatabaseIndependent)
                                {
                                    code = (int)reader["Code"];
                                    parentCode = (int)reader["Unterkat1"];
                                }
                            }
                            reader.Close();
                            // If a row already exists in the target language at the base row's
                            // code, results turns false. The catalog then ends up in the
                            // external-key-difference branch below instead of producing a second
                            // row.
                            if (DatabaseIndependent)
                            {
                                query = string.Format("SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5} ",
                                                          TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                command.CommandText = query;
                                reader = command.ExecuteReader();
                                while(reader.Read())
                                {
                                    results = false;
                                }
                                reader.Close();
                            }
                            // results is true only when a base row was found and, in independent
                            // mode, no target-language row shares its code.
                            if (results)
                            {
                                bool exists;

                                if (DatabaseIndependent)
                                {
                                    exists = Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, code, parentCode);
                                }
                                else
                                {
                                    exists = Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, catalog.Code, catalog.ParentCode);
                                }

                                if (!exists)
                                {
                                    // The new row reuses the base row's Code and Unterkat1 in
                                    // independent mode, or the file's values in dependent mode. In
                                    // independent mode these values are also copied back onto the
                                    // catalog.
                                    var catalogId = Database.GetNextId(command, TablePrefix, string.Format("{0}{1}", TablePrefix, "_KA"));

                                    string insertQuery;

                                    if (DatabaseIndependent)
                                    {
                                        catalog.Code = code;
                                        catalog.ParentCode = parentCode;
                                        insertQuery = string.Format("INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, ExtKey, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, N'{5}', '{6}', {7}, {8})",
                                                                    TablePrefix, catalogId, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Text, catalog.ExtKey, code, parentCode);
                                    }
                                    else
                                    {
                                        insertQuery = string.Format("INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Code, Unterkat1, Text) VALUES ({1}, {2}, {3}, {4}, {5}, {6}, N'{7}')",
                                                                TablePrefix, catalogId, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code, catalog.ParentCode, catalog.Text);
                                    }

                                    Database.ExecuteQuery(command, insertQuery, catalog, skippedCatalogs, LogInfo);
                                    catalog.Type = "N";
                                }
                                else
                                {
                                    if (DatabaseIndependent)
                                    {
                                        LogInfo.AppendLine(string.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, ExtKeyBaseLang: {3}, ExtKey: {4})", catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
                                    }
                                    else
                                    {
                                        LogInfo.AppendLine(string.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, Code: {3}, Ucode: {4})", catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode));
                                    }
                                    skippedCatalogs.Add(catalog);
                                }
                            }
                            else
                            {
                                // Reached when no base-language row matched, or when an
                                // independent catalog's code is already taken in the target
                                // language.
                                LogInfo.AppendLine(string.Format("There were differences between external keys"));
                                LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code,
                                                 catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));  
                                skippedCatalogs.Add(catalog);
                            }
                        }
                    }
                }
            }
            else
            {
                // When catalogs are skipped, the bar advances by their count instead of being set
                // outright, because the text count has already been added.
                _progressBar.Value += TranslatedTexts.Catalogs.Count;
                Dispatcher.Invoke(updatePbDelegate,
                                      DispatcherPriority.Background,
                                      new object[] { ProgressBar.ValueProperty, _progressBar.Value });
            }
        }

        /// <summary>
        /// Oracle counterpart of ImportCatalogsToMss with the same decision tree. Statements carry
        /// a :text placeholder instead of embedding the text, columns are read by ordinal as
        /// decimals, and the Oracle overload of Database.GetNextId takes only the table name.
        /// </summary>
        private void ImportCatalogsToOra(OracleCommand command, ref List<CatalogTable> skippedCatalogs, UpdateProgressBarDelegate updatePbDelegate)
        {
            if (TranslatedTexts.Catalogs.Count != 0 && ImportCatalogs)
            {
                foreach (var catalog in TranslatedTexts.Catalogs)
                {
                    _progressBar.Value++;
                    Dispatcher.Invoke(updatePbDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });

                    if (GetLanguage(catalog.LanguageNr, false) != -1)
                    {
                        command.CommandText = Database.SetQuery(catalog, TablePrefix, catalog.LanguageNr, DatabaseIndependent);
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {                            
                            // Ordinals 3 and 4 are read as Code and Unterkat1, so the SELECT built
                            // by Database.SetQuery must place those columns there. Oracle numbers
                            // arrive as decimal and are narrowed to int.
                            var code = (int)reader.GetDecimal(3);
                            var parentCode = (int)reader.GetDecimal(4);
                            reader.Close();
                            if (!Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, code, parentCode))
                            {
                                string updateQuery;

                                if (DatabaseIndependent)
                                {
                                    catalog.Code = code;
                                    catalog.ParentCode = parentCode;
                                    if (catalog.ExtKey != String.Empty)
                                    {
                                        // The catalog text is not formatted into the statement.
                                        // The statement holds the :text placeholder, and the
                                        // catalog object is handed to Database.ExecuteQuery along
                                        // with it.
                                        updateQuery = string.Format("UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND ExtKey = '{4}'",
                                                                TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.ExtKey);
                                        Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                        catalog.Type = "U";
                                    }
                                    else
                                    {
                                        var selectQuery = string.Format("SELECT KatNr, SpracheNr, MandNr, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
                                                                         TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                        command.CommandText = selectQuery;
                                        reader = command.ExecuteReader();
                                        if (reader.Read())
                                        {
                                            // The stored ExtKey is trimmed, so a value made only
                                            // of whitespace counts as empty and allows the update.
                                            var extKeyFromDb = reader["ExtKey"].ToString().Trim();
                                            reader.Close();
                                            if (extKeyFromDb == String.Empty)
                                            {
                                                updateQuery = string.Format("UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
                                                                       TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                                Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                                catalog.Type = "U";
                                            }
                                            else
                                            {
                                                LogInfo.AppendLine(string.Format("There were differences between external keys"));
                                                LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                                LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code,
                                                 catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
                                                skippedCatalogs.Add(catalog);
                                            }
                                            
                                        }
                                        else
                                        {
                                            reader.Close();
                                            var id = Database.GetNextId(command, string.Format("{0}{1}", TablePrefix, "_KA"));
                                            var insertQuery = string.Format("INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})",
                                                                             TablePrefix, id, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                            Database.ExecuteQuery(command, insertQuery, catalog, skippedCatalogs, LogInfo);
                                            catalog.Type = "N";
                                        }
                                    }
                                }
                                else
                                {
                                    updateQuery = string.Format("UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
                                                          TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code, catalog.ParentCode);
                                    Database.ExecuteQuery(command, updateQuery, catalog, skippedCatalogs, LogInfo);
                                    catalog.Type = "U";
                                }
                            }
                            else
                            {
                                if (DatabaseIndependent)
                                {
                                    LogInfo.AppendLine(string.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, ExtKeyBaseLang: {4}, ExtKey: {5})", 
                                                                    "Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, 
                                                                    catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
                                }
                                else
                                {
                                    LogInfo.AppendLine(string.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, Code: {4}, Ucode: {5})",
                                                                     "Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, 
                                                                     catalog.TenantNr, catalog.Code, catalog.ParentCode));
                                }
                                skippedCatalogs.Add(catalog);
                            }
                        }
                        else
                        {
                            reader.Close();

                            var query = string.Empty;
                            if (DatabaseIndependent)
                            {
                                if (catalog.ExtKey != String.Empty)
                                {
                                    query = string.Format("SELECT KatNr, SpracheNr, MandNr, Code, Unterkat1, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND ExtKey = '{3}'",
                                                              TablePrefix, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang);
                                }
                                
                                else 
                                {
                                    LogInfo.AppendLine(string.Format("Catalog doesn't exist in base language"));
                                    LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                    LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code,
                                                     catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));  
                                    skippedCatalogs.Add(catalog);
                                    continue;
                                }                                
                            }
                            else
                            {
                                query = string.Format("SELECT KatNr, SpracheNr, MandNr, Code, Unterkat1 FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND Code = {3} AND Unterkat1 = {4}",
                                                      TablePrefix, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode);
                            }
                            command.CommandText = query;
                            reader = command.ExecuteReader();
                            var results = false;
                            var code = 0;
                            var parentCode = -1;
                            while (reader.Read()) 
                            {
                                results = true;
                                if (DatabaseIndependent)
                                {
                                    // The explicit column list above puts Code at ordinal 3 and
                                    // Unterkat1 at ordinal 4, matching these reads.
                                    code = (int)reader.GetDecimal(3);
                                    parentCode = (int)reader.GetDecimal(4);
                                }
                            }
                            reader.Close();
                            if (DatabaseIndependent)
                            {
                                query = string.Format("SELECT KatNr, SpracheNr, MandNr, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5} ",
                                                          TablePrefix, catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, code, parentCode);
                                command.CommandText = query;
                                reader = command.ExecuteReader();
                                while (reader.Read())
                                {
                                    results = false;
                                }
                                reader.Close();
                            }
                            
                            if (results)
                            {
                                bool exists;

                                if (DatabaseIndependent)
                                {
                                    exists = Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, code, parentCode);
                                }
                                else
                                {
                                    exists = Database.CheckTextForCatalogValue(command, catalog, TablePrefix, catalog.LanguageNr, catalog.Code, catalog.ParentCode);
                                }

                                if (!exists)
                                {
                                    var catalogId = Database.GetNextId(command, string.Format("{0}{1}", TablePrefix, "_KA"));

                                    if (DatabaseIndependent)
                                    {
                                        catalog.Code = code;
                                        catalog.ParentCode = parentCode;                                        
                                    }

                                    // The insert statement comes from a Database.SetQuery overload
                                    // that takes the new ID. The code values copied onto the
                                    // catalog just before are what that statement can use.
                                    var insertQuery = Database.SetQuery(catalog, TablePrefix, catalog.LanguageNr, catalogId, DatabaseIndependent);

                                    Database.ExecuteQuery(command, insertQuery, catalog, skippedCatalogs, LogInfo);
                                    catalog.Type = "N";
                                }
                                else
                                {
                                    if (DatabaseIndependent)
                                    {
                                        LogInfo.AppendLine(string.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, ExtKeyBaseLang: {4}, ExtKey: {5})", 
                                                                    "Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, 
                                                                    catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
                                    }
                                    else
                                    {
                                        LogInfo.AppendLine(string.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, Code: {4}, Ucode: {5})",
                                                                         "Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, 
                                                                         catalog.TenantNr, catalog.Code, catalog.ParentCode));
                                    }
                                    skippedCatalogs.Add(catalog);
                                }
                            }
                            else
                            {
                                LogInfo.AppendLine(string.Format("There were differences between external keys"));
                                LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                                LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code,
                                                 catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));                               
                                skippedCatalogs.Add(catalog);
                            }
                        }
                        
                    }
                }
            }
            else
            {
                _progressBar.Value += TranslatedTexts.Catalogs.Count;
                Dispatcher.Invoke(updatePbDelegate,
                                      DispatcherPriority.Background,
                                      new object[] { ProgressBar.ValueProperty, _progressBar.Value });
            }
        }


        /// <summary>
        /// Writes a standard designer text when texts are matched by name rather than ID. The path
        /// resolves the configuration, then the text group (filtered by vertical when VerticalId is
        /// above -1), then the group entry with the same Nr, and finally updates or inserts the
        /// PORTAL_TEXT_LANG row for the language. Sealed texts are left alone and are not counted
        /// as skipped.
        /// </summary>
        private void ImportDesignerTextsIndependent(SqlCommand command, Designer text, long langId, ref List<Designer> skippedDesignerTexts, ref bool messageTextGroupName)
        {
            var query = string.Format("SELECT configid FROM PORTAL_CONFIG WHERE name = '{0}'", Database.EscapeSqlText(text.ConfigName));
            command.CommandText = query;
            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                var customConfigId = (int)reader["configid"];
                reader.Close();
                // A VerticalId of -1 or lower means the group name is matched within the
                // configuration without a vertical filter.
                if (text.VerticalId > -1)
                {
                    query = string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = '{0}' AND configid = {1} AND verticalid = {2}",
                                          Database.EscapeSqlText(text.TextGroupName), customConfigId, text.VerticalId);
                }
                else
                {
                    query = string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = '{0}' AND configid = {1}", 
                                          Database.EscapeSqlText(text.TextGroupName), customConfigId);
                }
                command.CommandText = query;
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    var groupId = (int)reader["textgroupid"];
                    reader.Close();
                    // A group ID of zero or less ends the method without writing and without
                    // marking the text as skipped.
                    if (groupId > 0)
                    {
                        query = string.Format("SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textgroupid = {0} AND nr = {1} AND configid = {2}",
                                              groupId, text.Nr, customConfigId);
                        command.CommandText = query;
                        reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            var textId = (int)reader["textid"];
                            reader.Close();
                            // Database.IsSealedText decides whether the text may be changed. A
                            // true result ends processing silently.
                            if(!Database.IsSealedText(command, textId, customConfigId))
                            {
                                query = string.Format("SELECT textid, langid FROM PORTAL_TEXT_LANG WHERE textid = {0} AND langid = {1}", textId, langId);
                                command.CommandText = query;
                                reader = command.ExecuteReader();
                                // An existing row for this text and language is updated. Otherwise
                                // a row is inserted carrying the resolved configuration ID.
                                if (reader.Read())
                                {
                                    reader.Close();
                                    var updateQuery = string.Format("UPDATE PORTAL_TEXT_LANG SET text = N'{0}' WHERE textid = {1} AND langid = {2}",
                                                                    text.LangText, textId, langId);
                                    Database.ExecuteQuery(command, updateQuery, text, LogInfo, skippedDesignerTexts, -1);
                                }
                                else
                                {
                                    reader.Close();
                                    var insertQuery = string.Format("INSERT INTO PORTAL_TEXT_LANG (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
                                                                    textId, customConfigId, langId, text.LangText);
                                    Database.ExecuteQuery(command, insertQuery, text, LogInfo, skippedDesignerTexts, -1);
                                }
                            }                            
                        }
                        else 
                        {
                            reader.Close();
                            skippedDesignerTexts.Add(text);
                            messageTextGroupName = true;
                        }
                    }                    
                }
                else
                {
                    reader.Close();
                    skippedDesignerTexts.Add(text);
                    messageTextGroupName = true;
                }

            }
            else
            {
                // An unknown configuration name skips the text without setting a message flag, so
                // no reason appears in the log header.
                reader.Close();
                skippedDesignerTexts.Add(text);
            }
        }

        /// <summary>
        /// Writes a standard designer text in dependent mode, using the TextId and ConfigId from
        /// the file directly. An existing PORTAL_TEXT_LANG row is updated. A new row is inserted
        /// only when the text ID appears in PORTAL_TEXTGROUP_ENTRY; otherwise the text is skipped
        /// and messageTextId is raised.
        /// </summary>
        private void ImportDesignerTextsDependent(SqlCommand command, Designer text, long langId, ref List<Designer> skippedDesignerTexts, ref bool messageTextId)
        {
            if(!Database.IsSealedText(command, text.TextId, text.ConfigId))
            { 
                var query = string.Format("SELECT textid, langid FROM PORTAL_TEXT_LANG WHERE textid = {0} AND langid = {1}", text.TextId, langId);
                command.CommandText = query;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    reader.Close();
                    var updateQuery = string.Format("UPDATE PORTAL_TEXT_LANG SET text = N'{0}' WHERE textid = {1} AND langid = {2}",
                                                    text.LangText, text.TextId, langId);
                    Database.ExecuteQuery(command, updateQuery, text, LogInfo, skippedDesignerTexts, text.TextId);
                }
                else
                {
                    reader.Close();

                    query = string.Format("SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textid = {0}", text.TextId);
                    command.CommandText = query;
                    reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        reader.Close();
                        var insertQuery = string.Format("INSERT INTO PORTAL_TEXT_LANG (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
                                                       text.TextId, text.ConfigId, langId, text.LangText);
                        Database.ExecuteQuery(command, insertQuery, text, LogInfo, skippedDesignerTexts, text.TextId);
                    }
                    else
                    {
                        reader.Close();
                        skippedDesignerTexts.Add(text);
                        messageTextId = true;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Resolves CustomConfigName to a configuration ID, then hands the text to the independent
        /// or dependent custom-text path. An unknown name skips the text without a message flag.
        /// </summary>
        private void ImportDesignerCustomTexts(SqlCommand command, Designer text, long langId, ref List<Designer> skippedDesignerTexts, 
                                               ref bool messageTextGroupName, ref bool messagePortalCustom)
        {
            var query = string.Format("SELECT configid FROM PORTAL_CONFIG WHERE name = '{0}'", Database.EscapeSqlText(text.CustomConfigName));
            command.CommandText = query;
            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                var customConfigId = (int)reader["configid"];
                reader.Close();
                if (DatabaseIndependent)
                {
                    ImportDesignerCustomTextsIndependent(command, text, langId, customConfigId, ref skippedDesignerTexts, ref messageTextGroupName);
                }
                else
                {
                    ImportDesignerCustomTextsDependent(command, text, langId, customConfigId, ref skippedDesignerTexts, ref messagePortalCustom);
                }
            }
            else
            {
                reader.Close();
                skippedDesignerTexts.Add(text);
            }
        }

        /// <summary>
        /// Writes a text into PORTAL_TEXT_CUSTOM, matching it by group name and Nr. The group
        /// lookup is not filtered by configuration, only by vertical when VerticalId is above -1. A
        /// missing group or entry raises messageTextGroupName.
        /// </summary>
        private void ImportDesignerCustomTextsIndependent(SqlCommand command, Designer text, long langId, int customConfigId, ref List<Designer> skippedDesignerTexts, ref bool messageTextGroupName)
        {
            string query;
            if (text.VerticalId > -1)
            {
                query = string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = '{0}' AND verticalid = {1}",
                                      Database.EscapeSqlText(text.TextGroupName), text.VerticalId);
            }
            else
            {
                query = string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = '{0}'", Database.EscapeSqlText(text.TextGroupName));
            }

            command.CommandText = query;
            var reader = command.ExecuteReader();
            if (reader.Read())
            { 
                var groupId = (int)reader["textgroupid"];
                reader.Close();
                if (groupId > 0)
                {
                    command.CommandText = string.Format("SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textgroupid = {0} AND nr = {1}", groupId, text.Nr);
                    reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        var textId = (int)reader["textid"];
                        reader.Close();
                        // Database.IsSealedTextCustom gates the write for this configuration. A
                        // sealed text is neither written nor recorded as skipped.
                        if(!Database.IsSealedTextCustom(command, textId, customConfigId))
                        {
                            command.CommandText = string.Format("SELECT textid, langid, configid FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = {1} AND configid = {2}", textId, langId, customConfigId);
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                reader.Close();
                                var updateTextCustom = string.Format("UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = {2} AND configid = {3}", 
                                                                     text.LangText, textId, langId, customConfigId);
                                Database.ExecuteQuery(command, updateTextCustom, text, LogInfo, skippedDesignerTexts, textId);
                            }
                            else
                            {
                                reader.Close();
                                // A new language row is inserted only when a row with langid = -1
                                // already exists for this text and configuration. Without that row
                                // the text is skipped, here without a message flag.
                                command.CommandText = string.Format("SELECT * FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = -1 AND configid = {1}", textId, customConfigId);
                                reader = command.ExecuteReader();
                                if (reader.Read())
                                {
                                    reader.Close();
                                    var insertQuery = string.Format("INSERT INTO PORTAL_TEXT_CUSTOM (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
                                                                    textId, customConfigId, langId, text.LangText);
                                    Database.ExecuteQuery(command, insertQuery, text, LogInfo, skippedDesignerTexts, textId);
                                }
                                else
                                {
                                    reader.Close();
                                    skippedDesignerTexts.Add(text);
                                }
                            }
                        }
                    }
                    else
                    {
                        reader.Close();
                        skippedDesignerTexts.Add(text);
                        messageTextGroupName = true;
                    }
                }
            }
            else
            {
                reader.Close();
                skippedDesignerTexts.Add(text);
                messageTextGroupName = true;
            }
        }

        /// <summary>
        /// Dependent variant of the custom-text import, keyed by the file's TextId. A missing
        /// update target and a missing langid = -1 row cause a skip that raises
        /// messagePortalCustom.
        /// </summary>
        private void ImportDesignerCustomTextsDependent(SqlCommand command, Designer text, long langId, int customConfigId, ref List<Designer> skippedDesignerTexts, ref bool messagePortalCustom)
        {
            if (!Database.IsSealedTextCustom(command, text.TextId, customConfigId))
            { 
                var query = string.Format("SELECT textid, langid, configid FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = {1} AND configid = {2}", text.TextId, langId, customConfigId);
                command.CommandText = query;
                var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    reader.Close();
                    var updateQuery = string.Format("UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = {2} AND configid = {3}", text.LangText, text.TextId, langId, customConfigId);
                    Database.ExecuteQuery(command, updateQuery, text, LogInfo, skippedDesignerTexts, text.TextId);
                }
                else
                {
                    reader.Close();

                    command.CommandText = string.Format("SELECT * FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = -1 AND configid = {1}", text.TextId, customConfigId);
                    reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        reader.Close();
                        var insertQuery = string.Format("INSERT INTO PORTAL_TEXT_CUSTOM (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
                                                        text.TextId, customConfigId, langId, text.LangText);
                        Database.ExecuteQuery(command, insertQuery, text, LogInfo, skippedDesignerTexts, text.TextId);
                    }
                    else
                    {
                        reader.Close();
                        skippedDesignerTexts.Add(text);
                        messagePortalCustom = true;
                    }
                    
                }
            }
        }
        
        /// <summary>
        /// Linear search of TargetLanguages by LanguageNr that returns -1 when there is no match.
        /// For example, with a single target of LanguageNr 7 and LangId 12, GetLanguage(7, true)
        /// returns 12, GetLanguage(7, false) returns 7, and GetLanguage(9, either) returns -1.
        /// </summary>
        private long GetLanguage(long languageNr, bool designer)
        {
            var langId = (long)-1;
            foreach (var targetLanguage in TargetLanguages)
            {
                if (targetLanguage.LanguageNr == languageNr)
                {
                    langId = designer ? targetLanguage.LangId : targetLanguage.LanguageNr;                    
                    break;
                }
            }
            return langId;
        }

        #region Events

        private void CancelImportClick(object sender, RoutedEventArgs e)
        {
            // The import methods catch Page4Export.CancelException to stop the run and reset the
            // page.
            throw new Page4Export.CancelException("Import to database(s) canceled by user.");
        }

        private void Page4ImportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
            // Runs whenever the visibility changes, in either direction, so the settings are
            // rebuilt from the earlier pages and the page returns to its idle state each time.
            ImportSettings = TranslationTool.ImportTexts.ImportSettings.GetImportSettings(GetPage<StartPage>(), GetPage<Page1Import>(), GetPage<Page2Import>(), GetPage<Page3ImportFromCsv>());
            _buttonImport.IsEnabled = true;            
            _textBlock.Text = String.Empty;
            _progressBar.Value = 0;
        }

        #region Logging

        /// <summary>
        /// Removes credential entries from a connection string before it is logged. The string is
        /// split on ';', every segment whose trimmed, lowercased text starts with a credential key
        /// is dropped, and the rest are rejoined. For example, "Data Source=x;User Id=a;Password=b"
        /// becomes "Data Source=x". Oracle strings are checked only for user id and password.
        /// </summary>
        private string GetLogFromConnectionString(string connectionString, bool isOracle)
        {
            var passwords = isOracle ? new string[2] { "user id", "password" } : new[] {"uid", "pwd", "user id", "password"};

            var result  = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (result == null || result.Length == 0) return string.Empty;
            
            var trimmedResult = string.Empty;
            foreach (var s in result)
            {
                var isPassword = false;

                foreach (var password in passwords)
                {
                    // Matching is by prefix, so any key beginning with one of these words is
                    // removed as well. Kept segments are appended in their original, untrimmed
                    // form.
                    if (s.Trim().ToLower().StartsWith(password))
                    {
                        isPassword = true;
                        break;
                    }
                }

                if (!isPassword)
                {
                    if (!string.IsNullOrEmpty(trimmedResult))
                    {
                        trimmedResult += ";";
                    }

                    trimmedResult += s;
                }
            }
            return trimmedResult;
        }

        #endregion

        #endregion

        /// <summary>
        /// Inserts a new text-table row for a language that has no row yet. The row ID is built
        /// from the station number and the next ID, and it reuses the ID_042 of the text's other
        /// language rows.
        /// </summary>
        private void InsertTextMss(SqlCommand command, TextTable text)
        {
            // The station number becomes the high 32 bits of the ID. For example, station 3 gives
            // the hex string "00000003" followed by "00000000", which parses to 12884901888;
            // adding a next ID of 42 yields 12884901930.
            var stationPart = Convert.ToInt64(Convert.ToString(ImportSettings.StationNumber, 16).PadLeft(8, '0') + Convert.ToString(0, 16).PadLeft(8, '0'), 16);
            stationPart += Database.GetNextId(command, TablePrefix, string.Format("{0}{1}", TablePrefix, "_04"));

            // Reuses an existing positive ID_042 for the same ID_04. If there is none, id042 stays
            // 0. If several values exist, the first one returned is taken.
            var query = string.Format("Select distinct (ID_042) from {0}{1} where ID_04 = {2} and ID_042 > 0", TablePrefix, "_04", text.Id04);
            command.CommandText = query;
            var reader = command.ExecuteReader();
            var id042 = 0L;
            if (reader.Read())
            {
                // The cast requires ID_042 to come back as a 64-bit integer.
                id042 = (long)reader[0];
            }
            reader.Close();
            string insertQuery;
            var dateTime = GetDateTime();
            if (text.Text != null)
            {
                insertQuery = string.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, Text, AstNr, Neu) VALUES ({1}, {2}, {3}, {4}, N'{5}', {6}, {7})",
                                       TablePrefix, stationPart, text.Id04, id042, text.LanguageNr, text.Text, ImportSettings.StationNumber, dateTime);
            }
            else
            {
                insertQuery = string.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, LongText, AstNr, Neu) VALUES ({1}, {2}, {3}, {4}, N'{5}', {6}, {7})",
                                       TablePrefix, stationPart, text.Id04, id042, text.LanguageNr, text.LongText, ImportSettings.StationNumber, dateTime);
            }
            Database.ExecuteQuery(command, insertQuery, text, LogInfo);
        }

        /// <summary>
        /// Oracle counterpart of InsertTextMss. It uses the same ID scheme, reads ID_042 as a
        /// decimal, and binds the text as an NClob inside a transaction. A failure is rolled back
        /// and logged without flagging skippedTexts.
        /// </summary>
        private void InsertTextOracle(OracleConnection connection, OracleCommand command, TextTable text)
        {
            var stationPart = Convert.ToInt64(Convert.ToString(ImportSettings.StationNumber, 16).PadLeft(8, '0') + Convert.ToString(0, 16).PadLeft(8, '0'), 16);

            stationPart += Database.GetNextId(command, string.Format("{0}{1}", TablePrefix, "_04"));

            var query = string.Format("Select distinct (ID_042) from {0}{1} where ID_04 = {2} and ID_042 > 0", TablePrefix, "_04", text.Id04);
            command.CommandText = query;
            var reader = command.ExecuteReader();
            var id042 = 0L;
            if (reader.Read())
            {
                id042 = (long)reader.GetDecimal(0);
            }
            reader.Close();
            
            // The transaction starts after the ID_042 lookup, so only the LOB creation and the
            // insert are covered by it.
            var transaction = connection.BeginTransaction();
            command.Transaction = transaction;
            
            string insertQuery;
            OracleLob lob;
            var dateTime = GetDateTime();
            if (text.Text != null)
            {
                lob = Database.CreateTempLob(command, text.Text);
                insertQuery = string.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, Text, AstNr, Neu) VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})",
                                       TablePrefix, stationPart, text.Id04, id042, text.LanguageNr, ImportSettings.StationNumber, dateTime);
            }
            else
            {
                lob = Database.CreateTempLob(command, text.LongText);
                insertQuery = string.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, LongText, AstNr, Neu) VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})",
                                           TablePrefix, stationPart, text.Id04, id042, text.LanguageNr, ImportSettings.StationNumber, dateTime);
            }

            command.CommandText = insertQuery;
            command.CommandType = CommandType.Text;
            command.Parameters.Clear();

            var lobParameter = new OracleParameter
            {
                ParameterName = "text",
                OracleType = OracleType.NClob,
                Value = lob.Value
            };

            command.Parameters.Add(lobParameter);
            
            try
            {
                command.ExecuteNonQuery();
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                var message = "Error importing text '{0}' (stNo: {1}, no: {2})";
                
                if (text.Text != null)
                {
                    message = String.Format(message, text.Text, text.TextStNo, text.TextINo);
                }
                else
                {
                    message = String.Format(message, text.LongText, text.TextStNo, text.TextINo);
                }

                Database.WriteToLogFile(LogInfo, ex, message);
            }

            command.Parameters.Clear();
        } 

        /// <summary>
        /// Builds the local time as a 17-digit number in the form year, month, day, hour, minute,
        /// second, millisecond. Every part after the year is zero-padded to a fixed width. For
        /// example, month 3 becomes 03 and millisecond 7 becomes 007, which keeps the values
        /// sortable as numbers.
        /// </summary>
        private long GetDateTime()
        {
            var d = DateTime.Now;
            var time = new StringBuilder();

            time.Append(d.Year);

            var month = d.Month;
            if (month < 10)
            {
                time.Append("0" + month.ToString()); 
            }
            else
            {
                time.Append(month);
            }

            var day = d.Day;
            if (day < 10)
            {
                time.Append("0" + day.ToString());
            }
            else
            {
                time.Append(day);
            }

            var hour = d.Hour;
            if (hour < 10)
            {
                time.Append("0" + hour.ToString());
            }
            else
            {
                time.Append(hour);
            }

            var minute = d.Minute;
            if (minute < 10)
            {
                time.Append("0" + minute.ToString());
            }
            else
            {
                time.Append(minute);
            }

            var second = d.Second;
            if (second < 10)
            {
                time.Append("0" + second.ToString());
            }
            else
            {
                time.Append(second);
            }

            // Milliseconds use three digits. Values below 10 get two leading zeros, and values
            // from 10 to 99 get one.
            var milisecond = d.Millisecond;
            if (milisecond < 100)
            {
                if (milisecond < 10)
                {
                    time.Append("00" + milisecond.ToString());
                }
                else
                {
                    time.Append("0" + milisecond.ToString());
                }
                
            }
            else
            {
                time.Append(milisecond);
            }
            
            // Seventeen digits fit easily within the range of a long, whose maximum has 19 digits.
            return Convert.ToInt64(time.ToString());
        }
        
        /// <summary>
        /// Drops the catalogs listed as skipped, then has CatalogMaintenance.CreateCatalogService
        /// build maintenance records for the rest. ImportCatalogService is called only when that
        /// produced at least one record. When nothing was skipped, the original list is passed on
        /// unchanged.
        /// </summary>
        private void CreateCatalogService(List<CatalogTable> catalogsTable, List<CatalogTable> skippedCatalogs)
        {
            var catalogs = catalogsTable;
            if (skippedCatalogs.Count > 0)
            {
                catalogs = new List<CatalogTable>();
                foreach (var catalog in catalogsTable)
                {
                    // A catalog is removed when the skipped list holds an entry equal to it under
                    // ==.
                    var matchingCatalog = skippedCatalogs.Where(sc => sc == catalog).FirstOrDefault();
                    if (matchingCatalog == null)
                    {
                        catalogs.Add(catalog);
                    }
                }
            }

            if (catalogs.Count > 0)
            {
                // The CRM connection string, table prefix and database type are passed on, so the
                // records are built against the same database the catalog rows were written to.
                var catalogMaintenance = CatalogMaintenance.CreateCatalogService(catalogs, CrmConnectionString, TablePrefix, ImportToMss, LogInfo);

                if (catalogMaintenance.Count > 0)
                {
                    ImportCatalogService(catalogMaintenance);
                }
            }
        }

        /// <summary>
        /// Writes each maintenance record whose language is a target, taking IDs in sequence from
        /// one starting value. Errors are logged per record without stopping the loop. The final
        /// count covers only successful writes.
        /// </summary>
        private void ImportCatalogService(List<CatalogMaintenance> catalogs)
        {
            // The starting ID is fetched once before the loop. IDs are then assigned locally, with
            // no further reads of the next ID from the database.
            var nextId = CatalogMaintenance.GetNextId(CrmConnectionString, TablePrefix, ImportToMss);
            var counter = 0;
            if (ImportToMss)
            {
                using (var connection = new SqlConnection(CrmConnectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();

                    foreach (var catalog in catalogs)
                    {
                        // Records in languages that are not targets are skipped silently and do
                        // not consume an ID.
                        long langId = -1;
                        foreach (var targetLanguage in TargetLanguages)
                        {
                            if (targetLanguage.LanguageNr == catalog.LanguageNr)
                            {
                                langId = targetLanguage.LanguageNr;
                                break;
                            }
                        }
                        if (langId != -1)
                        {
                            // Single quotes are doubled, the SQL escape for a quote inside a
                            // string literal, before Database.SetQuery builds the MSS statement.
                            // The catalog objects themselves are changed by this step.
                            if (!string.IsNullOrEmpty(catalog.KwText))
                            {
                                catalog.KwText = catalog.KwText.Replace("'", "''");
                            }
                            if (!string.IsNullOrEmpty(catalog.KwUText))
                            {
                                catalog.KwUText = catalog.KwUText.Replace("'", "''");
                            }
                            if (!string.IsNullOrEmpty(catalog.KwNText))
                            {
                                catalog.KwNText = catalog.KwNText.Replace("'", "''");
                            }
                            if (!string.IsNullOrEmpty(catalog.KwNUText))
                            {
                                catalog.KwNUText = catalog.KwNUText.Replace("'", "''");
                            }
                            command.CommandText = Database.SetQuery(catalog, TablePrefix, true, nextId, ImportSettings.StationNumber);
                            try
                            {
                                command.ExecuteNonQuery();
                                // The ID and the counter advance only after a successful write, so
                                // a failed record's ID is reused by the next one.
                                nextId++;
                                counter++;
                            }
                            catch (Exception ex)
                            {
                                LogInfo.AppendLine(ex.Message);
                                LogInfo.AppendLine(ex.StackTrace);
                                LogInfo.AppendLine(string.Format("Catalog maintenance: KatNr - {0}, Text - {1}", catalog.CatalogNr, catalog.KwText));
                            }
                        }
                    }

                    connection.Close();
                }
            }
            else
            {
                using (var connection = new OracleConnection(CrmConnectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();

                    foreach (var catalog in catalogs)
                    {
                        long langId = -1;
                        foreach (var targetLanguage in TargetLanguages)
                        {
                            if (targetLanguage.LanguageNr == catalog.LanguageNr)
                            {
                                langId = targetLanguage.LanguageNr;
                                break;
                            }
                        }
                        if (langId != -1)
                        {
                            // The Oracle branch does not double any quotes; the statement is
                            // executed through Database.ExecuteOracleParams together with the
                            // catalog.
                            command.CommandText = Database.SetQuery(catalog, TablePrefix, false, nextId, ImportSettings.StationNumber);
                            try
                            {
                                Database.ExecuteOracleParams(command, catalog);
                                nextId++;
                                counter++;
                            } 
                            catch(Exception ex) 
                            {
                                LogInfo.AppendLine(ex.Message);
                                LogInfo.AppendLine(ex.StackTrace);
                                LogInfo.AppendLine(string.Format("Catalog maintenance: KatNr - {0}, Text - {1}", catalog.CatalogNr, catalog.KwText));
                            }
                        }
                    }
                    connection.Close();
                }
            }
            // The count is logged after either branch and covers only records written without an
            // exception.
            LogInfo.AppendLine(string.Format("Created: {0} catalog maintenance records (KW)", counter));
        }
        #region Logging      

        /// <summary>
        /// Chooses the log path, opens the file for appending and writes the header into a fresh
        /// LogInfo. Returns false only when opening fails and the user declines to continue, in
        /// which case the buttons are reset first.
        /// </summary>
        private bool CreateLog()
        {

            PathToLogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");
           
            //check if it is db tool installed to correctly set the log path
            try
            {
                // The path is moved up twice from the application base directory. If a db folder
                // exists at that level, the log goes there; any error while checking leaves the
                // default path next to the application.
                var basedir = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (basedir != null)
                {
                    var directoryInfo = Directory.GetParent(basedir.ToString());
                    {
                        if (directoryInfo != null)
                        {
                            string dbInstaller = Path.Combine(directoryInfo.ToString(), "db");
                            if (Directory.Exists(dbInstaller))
                            {
                                PathToLogFile = Path.Combine(dbInstaller, "TranslationTool.log");
                            }
                        }
                    }
                }
            }

            catch (Exception)
            {

            }
            Log = null;
            try
            {
                // Append mode keeps the logs of earlier runs; each run starts with the timestamped
                // header written by AppendBasicInformationToLogFile.
                Log = new StreamWriter(PathToLogFile, true);
                AppendBasicInformationToLogFile();
            }
            catch (Exception ex)
            {
                // If the file cannot be opened, the user is asked whether to go on. Answering Yes
                // continues with Log still null, so the run's log text is collected in memory but
                // never written.
                if (MessageBox.Show(string.Format("{0}\n\n Would you like to continue import anyway?", ex.Message), "Missing required privileges to access the path", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    _buttonImport.IsEnabled = true;
                    _cancelImport.IsEnabled = false;
                    _textBlock.Text = String.Empty;
                    if (_grayButtonDeleg != null)
                    {
                        _grayButtonDeleg(true);
                    }
                    return false;
                }
                // Guarantees a builder for the rest of the run when the header step never created
                // one.
                if (LogInfo == null)
                {
                    LogInfo = new StringBuilder();
                }
            }
            return true;
        }

        /// <summary>
        /// Persists the database settings only when the user asked for them to be saved, passing
        /// along which database type was used.
        /// </summary>
        private void SaveSettingsToFile()
        {
            var settings = ImportSettings.DatabaseSettings.Settings;            
            if (settings.SaveSettings)
            {                
                settings.SetSettings(ImportToMss);
            }
        }

        /// <summary>
        /// Disables both of this page's buttons. Passing true also re-enables the host's buttons,
        /// which success does and cancellation and errors do not.
        /// </summary>
        private void DisableImportAndCancelButtons(bool grayButton)
        {
            _buttonImport.IsEnabled = false;
            _cancelImport.IsEnabled = false;
            if (grayButton && _grayButtonDeleg != null)
            {
                _grayButtonDeleg(true);
            }
        }

        /// <summary>
        /// Starts a new LogInfo with a header. It records the timestamp, assembly version and
        /// chosen item types, the station number when CRM items are imported, both connection
        /// strings stripped of credentials, the table prefix, the target languages, the designer
        /// configurations and the independence setting.
        /// </summary>
        private void AppendBasicInformationToLogFile()
        {
            LogInfo = new StringBuilder();
            LogInfo.AppendLine("*****" + DateTime.Now.ToString() + "*****");

            LogInfo.AppendLine(string.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version));
            
            LogInfo.AppendLine(string.Format("Import: Text Table - {0}, Catalogs - {1}, Designer - {2}", ImportTexts, ImportCatalogs, ImportDesigner));

            if (ImportTexts || ImportCatalogs)
            {
                LogInfo.AppendLine("Current station number: " + ImportSettings.StationNumber.ToString());
            }

            LogInfo.AppendLine("CSV (Excel) as input format");

            var isOracle = ImportToOracle;

            // Each connection is logged only when its string is non-empty. The designer string is
            // always treated as SQL Server, matching the SqlConnection used for it.
            if (CrmConnectionString != string.Empty)
            {
                LogInfo.AppendLine("update CRM database connection:");
                var crmConnection = GetLogFromConnectionString(CrmConnectionString, isOracle);
                LogInfo.AppendLine(crmConnection);

                LogInfo.AppendLine("Table prefix: " + TablePrefix);
            }

            if (DesignerConnectionString != string.Empty)
            {
                LogInfo.AppendLine("designer database connection:");
                var designerConnection = GetLogFromConnectionString(DesignerConnectionString, false);
                LogInfo.AppendLine(designerConnection);
            }

            // Aggregate without a seed joins entries as "Name (Nr), Name (Nr)". It throws when the
            // sequence is empty, so at least one target language is required here, and at least
            // one configuration when designer texts are imported.
            var languages = TargetLanguages.Select(l => l.LanguageName + " (" + l.LanguageNr.ToString() + ")").Aggregate((progress, next) => progress + ", " + next);
            LogInfo.AppendLine(string.Format("Language(s) to translate: {0}", languages));

            if (ImportDesigner)
            {
                var configs = TranslatedTexts.Configurations.Select(c => c.Value + " (" + c.Key.ToString() + ")").Aggregate((progress, next) => progress + ", " + next);
                LogInfo.AppendLine(string.Format("Designer configuration(s): {0}", configs));
            }

            LogInfo.AppendLine("Database independent: " + DatabaseIndependent.ToString());
        }       

        /// <summary>
        /// Logs the catalogs the translation marked as skipped before the import. Each one advances
        /// the progress bar, matching its share of the Maximum computed in Import.
        /// </summary>
        private void WriteSkippedCatalogsToLog(List<CatalogTable> skippedCatalogs)
        {
            if (skippedCatalogs != null && ImportCatalogs && skippedCatalogs.Count > 0)
            {
                LogInfo.AppendLine("The following catalog(s) were skipped because catalog(s) values without external key(s) in base language");
                LogInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
                var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                foreach (var catalog in skippedCatalogs)
                {
                    _progressBar.Value++;
                    Dispatcher.Invoke(updateProgressBarDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });
                    
                    LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr, catalog.Code, 
                                                     catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
                }
            }
        }

        /// <summary>
        /// Lists the collected reason messages first, then one line per skipped designer entry. The
        /// progress bar advances for each entry.
        /// </summary>
        private void WriteSkippedDesignerTextsToLog(List<Designer> skippedDesignerTexts, List<string> skippedDesignerMessages)
        {
            if(skippedDesignerTexts.Count != 0)
            {
                LogInfo.AppendLine("The following text(s) were skipped during importing to designer database");
                LogInfo.AppendLine("TextId, CustomConfigName, CustomConfigId, ConfigName, ConfigId, TextGroupName");

                var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                foreach (var message in skippedDesignerMessages)
                {
                    LogInfo.AppendLine(message);    
                }

                foreach (var designer in skippedDesignerTexts)
                {
                    _progressBar.Value++;
                    
                    Dispatcher.Invoke(updateProgressBarDelegate,
                                 DispatcherPriority.Background,
                                 new object[] { ProgressBar.ValueProperty, _progressBar.Value });

                    LogInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}", designer.TextId, designer.CustomConfigName, designer.CustomConfigId,
                                  designer.ConfigName, designer.ConfigId, designer.TextGroupName));
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Signature matches DependencyObject.SetValue, so the progress bar's SetValue can be
        /// invoked through the dispatcher with the property and the new value.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);

        #endregion
    }
}
