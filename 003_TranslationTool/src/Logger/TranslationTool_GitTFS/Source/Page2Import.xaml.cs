/*
 * Collects and tests the database connection strings and table prefix for an import, for either
 * the MSS or the Oracle path chosen on StartPage. When the page becomes visible, it fills and
 * enables the fields from a shared Settings object according to the tables picked on Page1Import.
 * Each text edit writes non-empty values back to that object and re-enables the connection button.
 * CheckConnection runs a test query against each enabled connection. CanContinue only allows
 * moving on once a check has succeeded with no edits since.
 */
using System;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Brushes = System.Windows.Media.Brushes;
using UserControl = System.Windows.Controls.UserControl;

namespace TranslationTool
{
    public partial class Page2Import : DependantPage
    {
        /// <summary>
        /// Both templates begin with the same 26-character header "Sample Connection String:\n",
        /// which the combined Oracle-plus-designer template below relies on.
        /// </summary>
        private const string SampleConnectionStringMss = "Sample Connection String:\nServer=[name];Database=[name];UID=[login];PWD=[password]";
        private const string SampleConnectionStringOra = "Sample Connection String:\nData Source=[name];user id=[login];password=[password]";

        /// <summary>
        /// Allows only letters, digits, '_', '$', '#' and '.', because the prefix is concatenated
        /// straight into the test SQL; an empty prefix also matches.
        /// </summary>
        private static readonly Regex TablePrefixPattern = new Regex(@"^[A-Za-z0-9_$#.]*$");

        /// <summary>
        /// Shared with later pages through GetSettings, so edits made here are visible to them.
        /// </summary>
        private readonly Settings _settings = new Settings();

        public Page2Import()
        {
            InitializeComponent();
            // Loads the stored values once; Page2ImportIsVisibleChanged reads them on every
            // display.
            _settings.GetSettings();
        }

        public string StringConnectionToU7
        {
            get { return _stringConnectionToU7.Text; }
        }

        public string StringConnectionToDesigner
        {
            get { return _stringConnectionToDesigner.Text; }
        }

        public string TablePrefix
        {
            get { return _tablePrefix.Text; }
        }

        public bool ImportDesignerUpdate
        {
            get; private set;
        }

        private void Page2ImportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var startPage = GetPage<StartPage>();
            var page1Import = GetPage<Page1Import>();

            if (startPage.Mss) {
                _stringConnectionToU7.Text = _settings.UpdateSevenMss;
                _tablePrefix.Text = _settings.TablePrefixMss;
                _stringConnectionToDesigner.Text = _settings.DesignerMss;
            } else {
                _stringConnectionToU7.Text = _settings.UpdateSevenOracle;
                _tablePrefix.Text = _settings.TablePrefixOracle;
                // The designer connection is always opened with SqlConnection, so a stored Oracle
                // value starting with "Data" is replaced by the Settings MSS sample.
                _stringConnectionToDesigner.Text = _settings.DesignerOracle.StartsWith("Data") ?
                    Settings.SampleConnStringMss : _settings.DesignerOracle;
            }

            // Only ever taken from settings; nothing on this page changes it.
            ImportDesignerUpdate = _settings.ImportDesignerUpdate;

            // Re-enabling the button forces a fresh CheckConnection on every visit before
            // CanContinue can return true.
            _saveSettings.IsEnabled = true;
            buttonConnection.IsEnabled = true;

            // Setting Text above already fired the TextChanged handlers, which saved non-empty
            // values; blanking a disabled field saves nothing, so the stored value survives.
            _stringConnectionToDesigner.IsEnabled = page1Import.DesignerTexts;
            if (!_stringConnectionToDesigner.IsEnabled) {
                _stringConnectionToDesigner.Text = string.Empty;
            }

            // The update database is needed for either text or catalog tables, and its prefix
            // follows the same enabled state.
            _stringConnectionToU7.IsEnabled = page1Import.TextTable || page1Import.CatalogsTable;
            if (!_stringConnectionToU7.IsEnabled) {
                _stringConnectionToU7.Text = string.Empty;
            }

            _tablePrefix.IsEnabled = _stringConnectionToU7.IsEnabled;
            if (!_tablePrefix.IsEnabled) {
                _tablePrefix.Text = string.Empty;
            }

            if (buttonConnection.IsEnabled && startPage.Mss) {
                _templateStringConnection.Text = SampleConnectionStringMss;
            }
            if (buttonConnection.IsEnabled && startPage.Oracle) {
                if (!page1Import.DesignerTexts) {
                    _templateStringConnection.Text = SampleConnectionStringOra;
                } else if (page1Import.TextTable || page1Import.CatalogsTable) {
                    _templateStringConnection.Text =
                        SampleConnectionStringOra
                            .Remove(24, 1)
                            .Insert(24, "s:")
                        + "\n" +
                        SampleConnectionStringMss.Remove(0, 26);
                } else {
                    _templateStringConnection.Text = SampleConnectionStringMss;
                }
            }

            CallStateChangedMethod();
        }

        private void StringConnectionToU7TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit invalidates an earlier successful check, so CanContinue returns false until
            // the button is pressed again.
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            // Empty text is ignored so that fields blanked on visibility changes do not erase the
            // saved value.
            if (_stringConnectionToU7.Text != string.Empty) {
                if (GetPage<StartPage>().Mss) {
                    _settings.UpdateSevenMss = _stringConnectionToU7.Text;
                } else {
                    _settings.UpdateSevenOracle = _stringConnectionToU7.Text;
                }
            }
        }

        private void TablePrefixTextChanged(object sender, TextChangedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            if (_tablePrefix.Text != string.Empty) {
                if (GetPage<StartPage>().Mss) {
                    _settings.TablePrefixMss = _tablePrefix.Text;
                } else {
                    _settings.TablePrefixOracle = _tablePrefix.Text;
                }
            }
        }

        private void StringConnectionToDesignerTextChanged(object sender, TextChangedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            if (_stringConnectionToDesigner.Text != string.Empty) {
                if (GetPage<StartPage>().Mss) {
                    _settings.DesignerMss = _stringConnectionToDesigner.Text;
                } else {
                    _settings.DesignerOracle = _stringConnectionToDesigner.Text;
                }
            }
        }

        private bool CheckConnection()
        {
            var startPage = GetPage<StartPage>();
            var page1Import = GetPage<Page1Import>();

            var error = string.Empty;
            // Example: prefix "ABC" gives "SELECT ID FROM ABC_00". The reader is closed at once,
            // since only reachability of the table matters.
            var testSqlString = "SELECT ID FROM " + TablePrefix + "_00";
            try {
                if (_stringConnectionToU7.IsEnabled) {
                    // A bad prefix sets error before returning, so the finally block still shows
                    // the message box and template.
                    if (!TablePrefixPattern.IsMatch(TablePrefix ?? string.Empty)) {
                        error = "Invalid table prefix.";
                        return false;
                    }

                    if (startPage.Mss) {
                        using (var connection = new SqlConnection(StringConnectionToU7)) {
                            var command = connection.CreateCommand();
                            command.Connection.Open();
                            command.CommandText = testSqlString;
                            command.ExecuteReader().Close();
                            connection.Close();
                        }
                    } else {
                        using (var connection = new OracleConnection(StringConnectionToU7)) {
                            var command = connection.CreateCommand();
                            command.Connection.Open();
                            command.CommandText = testSqlString;
                            command.ExecuteReader().Close();
                            connection.Close();
                        }
                    }
                }

                // Designer texts are always read through SQL Server, whichever database type
                // StartPage selected.
                if (_stringConnectionToDesigner.IsEnabled) {
                    using (var connection = new SqlConnection(StringConnectionToDesigner)) {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = "SELECT mmsublanguage FROM PORTAL_LANGUAGE";
                        command.ExecuteReader().Close();
                        connection.Close();
                    }
                }

                return true;
            } catch (SqlException ex) {
                error = ex.Message;
                return false;
            } catch (OracleException oracleEx) {
                error = oracleEx.Message;
                return false;
            } catch (Exception ex) {
                error = ex.Message;
                return false;
            } finally {
                if (error != string.Empty) {
                    MessageBox.Show(error, "Error Connecting to Database", MessageBoxButton.OK, MessageBoxImage.Hand);
                    if (startPage.Mss) {
                        _templateStringConnection.Text = SampleConnectionStringMss;
                    } else if (!page1Import.DesignerTexts) {
                        _templateStringConnection.Text = SampleConnectionStringOra;
                    } else if (page1Import.TextTable || page1Import.CatalogsTable) {
                        _templateStringConnection.Text =
                            SampleConnectionStringOra
                                .Remove(24, 1)
                                .Insert(24, "s:")
                            + "\n" +
                            SampleConnectionStringMss.Remove(0, 26);
                    } else {
                        _templateStringConnection.Text = SampleConnectionStringMss;
                    }
                } else {
                    _templateStringConnection.Text = string.Empty;
                }
            }
        }

        public override bool CanContinue()
        {
            // && binds tighter than ||, so continuing requires either the update connection plus
            // prefix, or the designer connection, and additionally a disabled button, meaning the
            // last check passed.
            return (_stringConnectionToU7.Text != string.Empty
                && _tablePrefix.Text != string.Empty
                || _stringConnectionToDesigner.Text != string.Empty)
                    && !buttonConnection.IsEnabled;
        }

        private void ButtonConnectionClick(object sender, RoutedEventArgs e)
        {
            // The button stays enabled on failure, so CanContinue stays false.
            if (CheckConnection()) {
                buttonConnection.IsEnabled = false;
            }

            CallStateChangedMethod();
        }

        public Settings GetSettings()
        {
            return _settings;
        }

        private void SaveSettingsClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; an indeterminate state counts as unchecked.
            if (_saveSettings.IsChecked == true) {
                _settings.SaveSettings = true;
            } else {
                _settings.SaveSettings = false;
            }
        }
    }
}
