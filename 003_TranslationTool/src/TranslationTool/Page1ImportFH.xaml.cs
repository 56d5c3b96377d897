/*
 * Collects a database connection string, a table prefix and the path of an .xlsx import file,
 * checks them, and tells the page flow through CanContinue whether it can move on. StartPage.Mss
 * picks SQL Server or Oracle for both the connection probe and the language query. A successful
 * CheckConnection disables the connect button, and the disabled state is what CanContinue reads as
 * "connected"; GetLanguages then loads the language list. Text edits copy the values into a shared
 * Settings object and re-enable the button. The file path is checked by CheckPath on Enter, on
 * focus loss or after connecting, and every handler ends by raising CallStateChangedMethod.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace TranslationTool
{
    /// <summary>
    /// Interaction logic for Page1ImportFH.xaml
    /// </summary>
    public partial class Page1ImportFh : DependantPage
    {
        /// <summary>
        /// The prefix is pasted straight into SQL text, so it is limited to word characters, '.',
        /// '$' and '#'. The '*' lets an empty prefix match, so "" passes and "dbo.X" passes, but "a
        /// b" or "x;y" fail.
        /// </summary>
        private static readonly Regex TablePrefixPattern = new Regex(@"^[\w.$#]*$");

        /// <summary>
        /// Loaded once in the constructor. The text handlers overwrite its fields, the visibility
        /// handler copies them back into the text boxes, and GetSettings hands the same instance to
        /// callers.
        /// </summary>
        private readonly Settings _settings = new Settings();

        public Page1ImportFh()
        {
            InitializeComponent();
            _settings.GetSettings();
        }

        public string ConnectionString => _connectionString.Text;

        public string TablePrefix => _tablePrefix.Text;

        public List<LanguageTable> Languages { get; set; }

        /// <summary>
        /// Empty means no path has passed validation yet, and CanContinue then returns false. It is
        /// set only after CheckPath succeeds or by the file dialog, and it is cleared on every text
        /// edit.
        /// </summary>
        public string PathToImportFile { get; private set; }

        public void GetLanguages()
        {
            // The list is rebuilt on each call. The language-independent entry with number 0 is
            // added before the guard, so it is always first, even when no query runs. The queried
            // rows follow it in SpracheText order.
            Languages = new List<LanguageTable>();
            var languageLanguageIndependent = new LanguageTable
            {
                LanguageNr = 0,
                LanguageName = "Language-independent",
            };
            Languages.Add(languageLanguageIndependent);
            var commandText = "SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + TablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
            var startPage = this.GetPage<StartPage>();
            // If the connection string is empty or the prefix fails the pattern, the method
            // quietly returns only the number-0 entry.
            if (ConnectionString != string.Empty && TablePrefixPattern.IsMatch(TablePrefix))
            {
                if (startPage.Mss)
                {
                    using (var connection = new SqlConnection(ConnectionString))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = commandText;
                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // SQL Server values are unboxed with direct casts. ID must come back
                            // as bigint, SpracheMM as tinyint and the two flags as bit, or the
                            // cast throws InvalidCastException.
                            var language = new LanguageTable
                            {
                                LanguageNr = (long)reader["ID"],
                                LanguageName = reader["SpracheText"].ToString(),
                                LangMm = (byte)reader["SpracheMM"],
                                CatLang = (bool)reader["KatSprache"],
                                CatBaseLang = (bool)reader["KatBasisSprache"]
                            };
                            Languages.Add(language);
                        }
                        reader.Close();
                        connection.Close();
                    }
                }
                else
                {
                    using (var connection = new OracleConnection(ConnectionString))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = commandText;
                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // Oracle returns numbers as decimal, read here by position: 0 is ID
                            // and 2 is SpracheMM, matching the SELECT order. Each flag arrives as
                            // a byte array, and only its first byte counts; any nonzero value
                            // becomes true.
                            var language = new LanguageTable
                            {
                                LanguageNr = (long)reader.GetDecimal(0),
                                LanguageName = reader["SpracheText"].ToString(),
                                LangMm = (byte) reader.GetDecimal(2),
                                CatLang = Convert.ToBoolean(((byte[]) reader["KatSprache"])[0]),
                                CatBaseLang = Convert.ToBoolean(((byte[]) reader["KatBasisSprache"])[0])
                            };
                            Languages.Add(language);
                        }
                        reader.Close();
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The button stays enabled when the connection fails, so CanContinue stays false. The
        /// state is raised on every path, including when the connection string is empty.
        /// </summary>
        private void ButtonConnectionClick(object sender, RoutedEventArgs e)
        {
            if (_connectionString.Text == string.Empty)
            {
                MessageBox.Show("Please set the connection string");
            }
            else if (CheckConnection())
            {
                _buttonConnection.IsEnabled = false;
                GetLanguages();

                // A file name saved in the settings is used only if no path has been accepted yet.
                // It still goes through CheckPath, and any message is shown whether it passes or
                // fails.
                if (PathToImportFile == string.Empty && _settings.FileName != string.Empty)
                {
                    string errorDescription;
                    var correctPath = CheckPath(_settings.FileName, out errorDescription);
                    PathToImportFile = correctPath ? _settings.FileName : string.Empty;
                    if (errorDescription != string.Empty)
                    {
                        MessageBox.Show(errorDescription, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            CallStateChangedMethod();
        }

        private bool CheckConnection()
        {
            var startPage = this.GetPage<StartPage>();
            var errorMessage = string.Empty;
            // The probe only has to run without an exception, and the rows are never read. For
            // example, prefix "dbo.T" gives "SELECT ID FROM dbo.T_00".
            var commandText = "SELECT ID FROM " + TablePrefix + "_00";
            try
            {
                // This check sits inside the try so that the finally block below still shows the
                // prefix error and the sample connection string.
                if (!TablePrefixPattern.IsMatch(TablePrefix))
                {
                    errorMessage = "The table prefix contains invalid characters";
                    return false;
                }
                if (startPage.Mss)
                {
                    using (var connection = new SqlConnection(ConnectionString))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = commandText;
                        // The reader is opened and closed at once. Reaching this line proves the
                        // connection string works and that the table exists.
                        command.ExecuteReader().Close();
                        connection.Close();
                    }
                }
                else
                {
                    using(var connection = new OracleConnection(ConnectionString))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = commandText;
                        command.ExecuteReader().Close();
                        connection.Close();
                    }
                }
                return true;
            }
            catch (SqlException ex)
            {
                errorMessage = ex.Message;
                return false;
            }
            catch (OracleException e)
            {
                errorMessage = e.Message;
                return false;
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message;
                return false;
            }
            finally
            {
                // The finally block runs after every return above. A non-empty message means
                // failure: it shows the error and a sample connection string for the chosen
                // provider. Success clears the sample text.
                if (errorMessage != string.Empty)
                {
                    MessageBox.Show(errorMessage, "Error Connecting to Database", MessageBoxButton.OK,MessageBoxImage.Error);
                    _templateStringConnection.Text = startPage.Mss ? "Sample Connection String:\n" + "Server=[name];" + "Database=[name];" + "UID=[login];" + "PWD=[password]" : "Sample Connection String:\n" + "Data Source=[name];" + "user id=[login];" + "password=[password]";
                }
                else
                {
                    _templateStringConnection.Text = string.Empty;
                }
            }
        }

        private void ConnectionStringTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Any edit re-enables the connect button, so CanContinue stays false until the user
            // connects again. The text is stored under the setting for the current provider.
            _buttonConnection.IsEnabled = true;
            if (this.GetPage<StartPage>().Mss)
                _settings.UpdateSevenMss = _connectionString.Text;
            else
                _settings.UpdateSevenOracle = _connectionString.Text;
            CallStateChangedMethod();
        }

        private void TablePrefixTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Same rule as for the connection string: editing the prefix forces a new connection
            // test, and the prefix is kept separately for each provider.
            _buttonConnection.IsEnabled = true;
            if (this.GetPage<StartPage>().Mss)
                _settings.TablePrefixMss = _tablePrefix.Text;
            else
                _settings.TablePrefixOracle = _tablePrefix.Text;
            CallStateChangedMethod();
        }

        private void SaveSettingsClick(object sender, RoutedEventArgs e)
        {
            // Copies the checkbox state into the settings. The settings object records only the
            // flag here.
            if (_saveSettings.IsChecked.Value)
            {
                _settings.SaveSettings = true;
                return;
            }
            _settings.SaveSettings = false;
        }

        public Settings GetSettings()
        {
            return _settings;
        }

        private void BrowserClick(object sender, RoutedEventArgs e)
        {
            // The dialog accepts only .xlsx workbooks, matching the extension that CheckPath
            // requires.
            var openFileDialog = new OpenFileDialog
            {
                ValidateNames = true,
                DefaultExt = ".xlsx",
                Filter = "Excel Workbook (.xlsx)|*.xlsx",
            };
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // Setting the text fires PathToImportFileTextChanged, which clears
                // PathToImportFile and stores the name in the settings. The next line therefore
                // restores the path after that handler has run, and the chosen file does not go
                // through CheckPath.
                _pathToImportFile.Text = openFileDialog.FileName;
                PathToImportFile = _pathToImportFile.Text;
            }
            CallStateChangedMethod();
        }

        /// <summary>
        /// Runs the checks in order, and the first one that fails sets the message and returns
        /// false. Passing every check means the file exists with an exact ".xlsx" extension under
        /// an absolute path, and the message is empty.
        /// </summary>
        private static bool CheckPath(string path, out string errorDescription)
        {
            errorDescription = string.Empty;
            try
            {
                // Contains invalid characters
                var invalidCharaters = Regex.Escape(new string(Path.GetInvalidPathChars()));
                // The escaped invalid characters become a character class, so one such character
                // anywhere in the path fails the check.
                var containsABadCharacter = new Regex(string.Format("[{0}]+",invalidCharaters));
                if(containsABadCharacter.IsMatch(path))
                {
                    errorDescription = "Specified path contains incorrect charackters";
                    return false;
                }

                // Check the file name for invalid characters
                var invalidFileNameChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                var badFileNameChars = string.Format("[{0}]+", invalidFileNameChars);
                var containsABadFileNameCharacter = new Regex(badFileNameChars);
                // File-name rules are applied only to the name part, because characters such as
                // directory separators are allowed elsewhere in the path.
                if (containsABadFileNameCharacter.IsMatch(Path.GetFileNameWithoutExtension(path)))
                {
                    errorDescription = @"Specified path contains incorrect charackters";
                    return false;
                }

                // Check the specified path for validness
                if (Path.GetExtension(path) != ".xlsx")
                {
                    errorDescription = "Specified extension of file is incorrect";
                    return false;
                }

                var dir = new DirectoryInfo(path);
                // Catches a drive that is missing or not ready, such as an unmounted "Z:\".
                if (!dir.Root.Exists)
                {
                    errorDescription = "The root of the specified path is incorrect";
                    return false;
                }

                // A relative path like "data\a.xlsx" resolves against the current directory and
                // passes the root-exists check above. Here it has no path root and is rejected.
                if (string.IsNullOrEmpty(Path.GetPathRoot(path)))
                {
                    errorDescription = "The root of the specified path is incorrect";
                    return false;
                }               
                // A bare ".xlsx" passes the extension check but has an empty name, so it stops
                // here.
                if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path)))
                {
                    errorDescription = "Specified file name is empty";
                    return false;
                }
                if (!File.Exists(path))
                {
                    errorDescription = $"File: {path} does not exist";
                    return false;
                }

                // Check that the specified directory actually exists by creating it if neccessary
                var directoryPath = Path.GetDirectoryName(path);
                try
                {
                    if (Directory.Exists(directoryPath) == false)
                    {
                        var result = MessageBox.Show($"Folder {directoryPath} does not exist. \nCreate ?", "Create folder", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {
                            // Splitting on backslashes drops empty entries. "C:\data\sub" gives
                            // "C:", "data", "sub", but "\\server\share\dir" gives "server" first,
                            // which is longer than 2 characters and is rejected.
                            var folderTree = directoryPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            if (folderTree[0].Length > 2) 
                            {
                                errorDescription = $"Path: {path} cannot be properly processed.";
                                return false;
                            }

                            var stringBuilder = new StringBuilder();
                            // Rebuilds the path one level at a time ("C:", "C:\data",
                            // "C:\data\sub") and creates each missing level. The first failure
                            // returns its exception message.
                            foreach (var folderName in folderTree)
                            {
                                if (stringBuilder.Length != 0)
                                {
                                    stringBuilder.Append('\\');
                                }
                                stringBuilder.Append(folderName);
                                var pathPart = stringBuilder.ToString();
                                if (Directory.Exists(pathPart)) continue;
                                try
                                {
                                    Directory.CreateDirectory(pathPart);
                                }
                                catch (Exception ex)
                                {
                                    errorDescription = ex.Message;
                                    return false;
                                }
                            }
                            return true;
                        }
                        errorDescription = $"Folder: {directoryPath} \ndoes not exist and user does not agree to create it";
                        return false;
                    }
                    return true;
                }
                catch (Exception)
                {
                    // Reached when a directory check or the confirmation prompt throws. The inner
                    // creation errors are already handled in the loop.
                    errorDescription = $"Folder: {directoryPath} cannot be created. \n";
                    return false;
                }
            }
            catch (Exception)
            {
                // The catch-all turns any exception from the Path or DirectoryInfo calls, such as
                // one for a malformed path, into a false result with a message.
                errorDescription = $"Path: {path} cannot be properly processed.";
                return false;
            }
        }

        // If not correct - show info and reset the path.
        private void CheckPathToImportFile()
        {
            bool pathIsCorrect = false;
            // An empty text box skips validation and shows no message, but it still clears
            // PathToImportFile below.
            if (!string.IsNullOrEmpty(_pathToImportFile.Text))
            {
                try
                {
                    string errorDescription;
                    pathIsCorrect = CheckPath(_pathToImportFile.Text, out errorDescription);
                    if (errorDescription != string.Empty)
                    {
                        MessageBox.Show(errorDescription, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            // A valid path also needs its message to be empty, so only a fully passing path is
            // accepted.
            PathToImportFile = pathIsCorrect ? _pathToImportFile.Text : string.Empty;
        }

        private void PathToImportFileTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            //Обрабатываем нормально только при потере фокуса
            PathToImportFile = string.Empty;
            // The typed text is saved to the settings at once, even before it is validated, so an
            // unchecked path can be stored.
            _settings.FileName = _pathToImportFile.Text;
            _pathToImportFile.ToolTip = _pathToImportFile.Text;
            CallStateChangedMethod();
        }

        public override bool CanContinue()
        {
            // Both conditions are needed: a connection tested since the last edit (the button is
            // disabled) and a validated import path.
            return (!_buttonConnection.IsEnabled && !string.IsNullOrEmpty(PathToImportFile));
                    
        }

        private void Page1ImportFhIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var startPage = this.GetPage<StartPage>();
            // Runs on both show and hide. Reloading the text boxes from the settings fires their
            // TextChanged handlers, which re-enable the button and clear PathToImportFile, so the
            // user must connect and validate the path again.
            _buttonConnection.IsEnabled = true;
            if (startPage.Mss)
            {
                _connectionString.Text = _settings.UpdateSevenMss;
                _tablePrefix.Text = _settings.TablePrefixMss;
            }
            else
            {
                _connectionString.Text = _settings.UpdateSevenOracle;
                _tablePrefix.Text = _settings.TablePrefixOracle;
            }
            _pathToImportFile.Text = _settings.FileName;
            CallStateChangedMethod();
        }

        //Listeners for any buttons clicked - file text entered for example
        private void PathToImportFileKeyDown(object sender, KeyEventArgs e)
        {
            // Enter validates the typed path at once. Other keys only refresh the state, and
            // PathToImportFile is already cleared by the text-changed handler.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                CheckPathToImportFile();
            }
            CallStateChangedMethod();
        }

        private void PathToImportFileLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box validates whatever was typed, so a path typed by hand becomes valid
            // without pressing Enter.
            CheckPathToImportFile();
            CallStateChangedMethod();
        }
    }
}
