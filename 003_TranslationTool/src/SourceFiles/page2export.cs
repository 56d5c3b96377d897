/*
 * Implements a wizard page where the user enters connection strings for an U7 database and a
 * Designer database (SQL Server or Oracle, as chosen on StartPage). It then tests those
 * connections and loads the language and configuration lists the later export steps read. Which
 * fields are enabled follows the tables picked on Page1Export. Editing any field re-enables the
 * connection button, and CanContinue only allows moving on once the button has been disabled by a
 * successful test. Typed values are written back into the shared Settings object under the MSS or
 * Oracle key, depending on the database type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace TranslationTool
{
    public partial class Page2Export : DependantPage
    {
        /// <summary>
        /// Shown in the template label as a hint; Remove/Insert calls elsewhere rely on its first
        /// 26 characters being the "Sample Connection String:\n" header.
        /// </summary>
        public const string SampleConnectionStringMss = "Sample Connection String:\nServer=[name];Database=[name];UID=[login];PWD=[password]";
        public const string SampleConnectionStringOra = "Sample Connection String:\nData Source=[name];user id=[login];password=[password]";
        /// <summary>
        /// Set by GetLanguagesU7 to the ID of a row flagged as catalog base language; with several
        /// such rows the last one read wins.
        /// </summary>
        public long BaseLang { get; set; }
        public List<string> AvailableLanguages { get; private set; }
        /// <summary>
        /// Filled by GetLanguages: matched U7 languages when both databases are used, otherwise all
        /// languages of the single database in use.
        /// </summary>
        public List<LanguageTable> Languages { get; private set; }
        public List<LanguageTable> LanguagesU7 { get; private set; }
        /// <summary>
        /// Maps Designer configid to name, loaded only when Designer texts are exported.
        /// </summary>
        public Dictionary<int, string> Configurations { get; private set; }
        public bool ImportDesignerUpdate { get; private set; }
        /// <summary>
        /// Holds the stored connection strings and prefixes; the text-changed handlers write into
        /// it and GetSettings hands it to other pages.
        /// </summary>
        private readonly Settings _settings = new Settings();

        public Page2Export()
        {
            InitializeComponent();
            // Loads stored values before the page is shown, so the visibility handler can copy
            // them into the text boxes.
            _settings.GetSettings();
        }

        public string StringConnectionToU7 => _stringConnectionToU7.Text;
        public string StringConnectionToDesigner => _stringConnectionToDesigner.Text;
        public string TablePrefix => _tablePrefix.Text;

        /// <summary>
        /// Runs each time the page becomes visible or hidden, so it reloads the fields from
        /// settings and re-enables the button, forcing a fresh connection test.
        /// </summary>
        private void Page2ExportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var startPage = GetPage<StartPage>();
            var page1 = GetPage<Page1Export>();

            if (startPage.Mss)
            {
                _stringConnectionToU7.Text = _settings.UpdateSevenMss;
                _tablePrefix.Text = _settings.TablePrefixMss;
                _stringConnectionToDesigner.Text = _settings.DesignerMss;
            }
            else
            {
                _stringConnectionToU7.Text = _settings.UpdateSevenOracle;
                _tablePrefix.Text = _settings.TablePrefixOracle;
                // The Designer connection is always opened with SqlConnection, so in Oracle mode a
                // stored Designer value that starts with "Data" is replaced by
                // Settings.SampleConnStringMss.
                _stringConnectionToDesigner.Text = _settings.DesignerOracle.StartsWith("Data") ? Settings.SampleConnStringMss : _settings.DesignerOracle;
            }

            ImportDesignerUpdate = _settings.ImportDesignerUpdate;

            _saveSettings.IsEnabled = true;
            buttonConnection.IsEnabled = true;

            // Clearing a disabled field matters: GetLanguages decides which databases to read by
            // checking whether the strings are empty, and the text-changed handlers skip empty
            // text, so the stored setting stays intact.
            _stringConnectionToDesigner.IsEnabled = page1.DesignerTexts;
            if (!_stringConnectionToDesigner.IsEnabled)
            {
                _stringConnectionToDesigner.Text = string.Empty;
            }

            _stringConnectionToU7.IsEnabled = page1.TextTable || page1.CatalogsTable;
            if (!_stringConnectionToU7.IsEnabled)
            {
                _stringConnectionToU7.Text = string.Empty;
            }

            // The prefix only applies to U7 tables, so it follows the U7 field's enabled state.
            _tablePrefix.IsEnabled = _stringConnectionToU7.IsEnabled;
            if (!_tablePrefix.IsEnabled)
            {
                _tablePrefix.Text = string.Empty;
            }

            if (buttonConnection.IsEnabled && startPage.Mss)
            {
                _templateStringConnection.Text = SampleConnectionStringMss;
            }
            if (buttonConnection.IsEnabled && startPage.Oracle)
            {
                if (!page1.DesignerTexts)
                {
                    _templateStringConnection.Text = SampleConnectionStringOra;
                }
                else if (page1.TextTable || page1.CatalogsTable)
                {
                    // Builds a combined hint. Index 24 is the colon after "String", so the header
                    // becomes "Sample Connection Strings:". Remove(0, 26) strips the MSS header
                    // including its newline, leaving "Server=[name];...". The Oracle sample is
                    // then followed by the SQL Server sample on the next line.
                    _templateStringConnection.Text = SampleConnectionStringOra.Remove(24, 1).Insert(24, "s:") + "\n" + SampleConnectionStringMss.Remove(0, 26);
                }
                else
                {
                    // Designer texts only in Oracle mode: the sole connection is the Designer one,
                    // which is SQL Server, so the MSS sample is shown.
                    _templateStringConnection.Text = SampleConnectionStringMss;
                }
            }
            // Lets the wizard re-query CanContinue after the enabled and text states changed.
            CallStateChangedMethod();
        }

        /// <summary>
        /// Any edit re-enables the button, which blocks CanContinue until the connection is tested
        /// again.
        /// </summary>
        private void StringConnectionToU7TextChanged(object sender, TextChangedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            // Empty text is not saved, so clearing the field never erases the stored string.
            if (_stringConnectionToU7.Text != string.Empty)
            {
                if (GetPage<StartPage>().Mss)
                {
                    _settings.UpdateSevenMss = _stringConnectionToU7.Text;
                }
                else
                {
                    _settings.UpdateSevenOracle = _stringConnectionToU7.Text;
                }
            }
        }

        private void TablePrefixTextChanged(object sender, TextChangedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            if (_tablePrefix.Text != string.Empty)
            {
                if (GetPage<StartPage>().Mss)
                {
                    _settings.TablePrefixMss = _tablePrefix.Text;
                }
                else
                {
                    _settings.TablePrefixOracle = _tablePrefix.Text;
                }
            }
        }

        private void StringConnectionToDesignerTextChanged(object sender, TextChangedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
            CallStateChangedMethod();

            if (_stringConnectionToDesigner.Text != string.Empty)
            {
                if (GetPage<StartPage>().Mss)
                {
                    _settings.DesignerMss = _stringConnectionToDesigner.Text;
                }
                else
                {
                    _settings.DesignerOracle = _stringConnectionToDesigner.Text;
                }
            }
        }

        /// <summary>
        /// Returns true only if every enabled connection opens and a probe query runs. The U7 probe
        /// reads ID from "&lt;prefix&gt;_00", e.g. prefix "U7" queries U7_00. The Designer probe
        /// reads PORTAL_LANGUAGE. Any exception becomes false with its message kept for the finally
        /// block.
        /// </summary>
        private bool CheckConnection()
        {
            var startPage = GetPage<StartPage>();
            var page1 = GetPage<Page1Export>();
            var message = string.Empty;
            var query = "SELECT ID FROM " + TablePrefix + "_00";

            try
            {
                if (_stringConnectionToU7.IsEnabled)
                {
                    if (startPage.Mss)
                    {
                        using (var connection = new SqlConnection(StringConnectionToU7))
                        {
                            var command = connection.CreateCommand();
                            command.Connection.Open();
                            command.CommandText = query;
                            command.ExecuteReader().Close();
                            // Close is explicit, but the using block would also dispose the
                            // connection if the probe throws.
                            connection.Close();
                        }
                    }
                    else
                    {
                        using (var connection = new OracleConnection(StringConnectionToU7))
                        {
                            var command = connection.CreateCommand();
                            command.Connection.Open();
                            command.CommandText = query;
                            command.ExecuteReader().Close();
                            connection.Close();
                        }
                    }
                }
                if (_stringConnectionToDesigner.IsEnabled)
                {
                    using (var connection = new SqlConnection(StringConnectionToDesigner))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = "SELECT mmsublanguage FROM PORTAL_LANGUAGE";
                        command.ExecuteReader().Close();
                        connection.Close();
                    }
                }
                return true;
            }
            catch (SqlException e)
            {
                message = e.Message;
                return false;
            }
            catch (OracleException e)
            {
                message = e.Message;
                return false;
            }
            catch (Exception e)
            {
                message = e.Message;
                return false;
            }
            finally
            {
                // A non-empty message means a failure: the error is shown and the
                // connection-string hint is restored for the current database type. On success the
                // hint is cleared.
                if (message != string.Empty)
                {
                    MessageBox.Show(message, "Error Connecting to Database", MessageBoxButton.OK, MessageBoxImage.Error);

                    if (startPage.Mss)
                    {
                        _templateStringConnection.Text = SampleConnectionStringMss;
                    }
                    else if (!page1.DesignerTexts)
                    {
                        _templateStringConnection.Text = SampleConnectionStringOra;
                    }
                    else if (page1.TextTable || page1.CatalogsTable)
                    {
                        _templateStringConnection.Text = SampleConnectionStringOra.Remove(24, 1).Insert(24, "s:") + "\n" + SampleConnectionStringMss.Remove(0, 26);
                    }
                    else
                    {
                        _templateStringConnection.Text = SampleConnectionStringMss;
                    }
                }
                else
                {
                    _templateStringConnection.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Both fields enabled: all three values are required. Otherwise, because &amp;&amp; binds
        /// tighter than ||, either (U7 string and prefix) or the Designer string is enough. In
        /// every case the button must be disabled, i.e. the last test succeeded.
        /// </summary>
        public override bool CanContinue()
        {
            if (_stringConnectionToU7.IsEnabled && _stringConnectionToDesigner.IsEnabled)
            {
                return _stringConnectionToU7.Text != string.Empty && _tablePrefix.Text != string.Empty && _stringConnectionToDesigner.Text != string.Empty && !buttonConnection.IsEnabled;
            }
            else
            {
                return (_stringConnectionToU7.Text != string.Empty && _tablePrefix.Text != string.Empty || _stringConnectionToDesigner.Text != string.Empty) && !buttonConnection.IsEnabled;
            }
        }

        private void ButtonConnectionClick(object sender, RoutedEventArgs e)
        {
            // Only both strings empty is rejected here; a partly filled form still goes to
            // CheckConnection.
            if (_stringConnectionToU7.Text == string.Empty & _stringConnectionToDesigner.Text == string.Empty)
            {
                MessageBox.Show("Please set the connection string");
            }
            else if (CheckConnection())
            {
                // Disabling the button marks the connection as verified for CanContinue; the lists
                // are loaded only after a successful test.
                buttonConnection.IsEnabled = false;
                GetLanguages();
                GetConfiguration();
            }
            CallStateChangedMethod();
        }

        /// <summary>
        /// Rebuilds AvailableLanguages, LanguagesU7 and Languages from scratch. Which branch runs
        /// depends on which connection strings are non-empty. The u7 and dt lists are only fetched
        /// for the tables chosen on Page1Export, so each branch depends on the emptied disabled
        /// fields to match those choices.
        /// </summary>
        public void GetLanguages()
        {
            List<LanguageTable> u7 = null;
            List<LanguageTable> dt = null;

            AvailableLanguages = new List<string>();
            LanguagesU7 = new List<LanguageTable>();
            var page1 = GetPage<Page1Export>();

            if (page1.TextTable || page1.CatalogsTable)
            {
                u7 = GetLanguagesU7();
            }
            if (page1.DesignerTexts)
            {
                dt = GetLanguagesDesigner();
            }

            Languages = new List<LanguageTable>();
            if (StringConnectionToU7 != string.Empty && StringConnectionToDesigner != string.Empty)
            {
                // Joins U7 and Designer languages on LanguageNr. Each matching U7 entry gets the
                // Designer LangId and goes into Languages. Every U7 entry goes into LanguagesU7
                // whether matched or not. Two Designer rows with the same number add the U7 entry
                // twice, and it keeps the last LangId.
                foreach (var langU7 in u7)
                {
                    foreach (var langDt in dt)
                    {
                        if (langDt.LanguageNr == langU7.LanguageNr)
                        {
                            Languages.Add(langU7);
                            langU7.LangId = langDt.LangId;
                        }
                    }
                    LanguagesU7.Add(langU7);
                }
                // For catalogs only languages flagged as catalog languages are offered. The base
                // language is always excluded. Entries are shown as "Name (Nr)", e.g. "English
                // (2)".
                if (page1.CatalogsTable)
                {
                    foreach (var l in Languages)
                    {
                        if (l.CatLang && !l.CatBaseLang)
                        {
                            AvailableLanguages.Add(l.LanguageName + " (" + l.LanguageNr.ToString() + ")");
                        }
                    }
                }
                else
                {
                    foreach (var l in Languages)
                    {
                        if (!l.CatBaseLang)
                        {
                            AvailableLanguages.Add(l.LanguageName + " (" + l.LanguageNr.ToString() + ")");
                        }
                    }
                }
            }

            if (StringConnectionToU7 != string.Empty && StringConnectionToDesigner == string.Empty)
            {
                foreach (var langU7 in u7)
                {
                    Languages.Add(langU7);
                    LanguagesU7.Add(langU7);
                }

                if (page1.CatalogsTable)
                {
                    foreach (var l in Languages)
                    {
                        if (l.CatLang && !l.CatBaseLang)
                        {
                            AvailableLanguages.Add(l.LanguageName + " (" + l.LanguageNr.ToString() + ")");
                        }
                    }
                }
                else
                {
                    foreach (var l in Languages)
                    {
                        if (!l.CatBaseLang)
                        {
                            AvailableLanguages.Add(l.LanguageName + " (" + l.LanguageNr.ToString() + ")");
                        }
                    }
                }
            }

            // Designer-only export: every Designer language is listed, with no catalog or
            // base-language filter.
            if (StringConnectionToU7 == string.Empty && StringConnectionToDesigner != string.Empty)
            {
                foreach (var langDt in dt)
                {
                    Languages.Add(langDt);
                }
                foreach (var l in Languages)
                {
                    AvailableLanguages.Add(l.LanguageName + " (" + l.LanguageNr.ToString() + ")");
                }
            }
        }

        /// <summary>
        /// Reads the U7 language table named prefix plus LanguageTable.Tableshort, sorted by
        /// SpracheText. Returns an empty list if no U7 string is set.
        /// </summary>
        public List<LanguageTable> GetLanguagesU7()
        {
            var languages = new List<LanguageTable>();
            var query = "SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + TablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
            var startPage = GetPage<StartPage>();

            if (StringConnectionToU7 != string.Empty)
            {
                if (startPage.Mss)
                {
                    using (var connection = new SqlConnection(StringConnectionToU7))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = query;
                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // On SQL Server the columns are read with their typed casts: ID as
                            // long, SpracheMM as byte, and the flags as bool.
                            var lang = new LanguageTable
                            {
                                LanguageNr = (long)reader["ID"],
                                LanguageName = reader["SpracheText"].ToString(),
                                LangMm = (byte)reader["SpracheMM"],
                                CatLang = (bool)reader["KatSprache"],
                                CatBaseLang = (bool)reader["KatBasisSprache"]
                            };
                            languages.Add(lang);
                            if (lang.CatBaseLang)
                            {
                                BaseLang = lang.LanguageNr;
                            }
                        }
                        reader.Close();
                        connection.Close();
                    }
                }
                else
                {
                    using (var connection = new OracleConnection(StringConnectionToU7))
                    {
                        var command = connection.CreateCommand();
                        command.Connection.Open();
                        command.CommandText = query;
                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // On Oracle the numeric columns come back as decimal and are narrowed.
                            // The flag columns are read as byte arrays, and only their first byte
                            // decides true (non-zero) or false.
                            var lang = new LanguageTable
                            {
                                LanguageNr = (long)reader.GetDecimal(0),
                                LanguageName = reader["SpracheText"].ToString(),
                                LangMm = (byte)reader.GetDecimal(2),
                                CatLang = Convert.ToBoolean(((byte[])reader["KatSprache"])[0]),
                                CatBaseLang = Convert.ToBoolean(((byte[])reader["KatBasisSprache"])[0])
                            };
                            languages.Add(lang);
                            if (lang.CatBaseLang)
                            {
                                BaseLang = lang.LanguageNr;
                            }
                        }
                        reader.Close();
                        connection.Close();
                    }
                }
            }
            return languages;
        }

        /// <summary>
        /// Reads Designer languages from PORTAL_LANGUAGE sorted by name. Rows without mmsublanguage
        /// are kept only for a Designer-only "XML (Passolo)" export with ImportDesignerUpdate set;
        /// otherwise the query filters them out.
        /// </summary>
        public List<LanguageTable> GetLanguagesDesigner()
        {
            var page1 = GetPage<Page1Export>();
            var portalLanguage = new List<LanguageTable>();
            string query;
            if (ImportDesignerUpdate && page1.Format == "XML (Passolo)" && page1.DesignerTexts && !page1.TextTable && !page1.CatalogsTable)
            {
                query = "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE ORDER BY name ASC";
            }
            else
            {
                query = "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE WHERE mmsublanguage IS NOT NULL ORDER BY name ASC";
            }
            if (StringConnectionToDesigner != string.Empty)
            {
                using (var connection = new SqlConnection(StringConnectionToDesigner))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = query;
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        var lang = new LanguageTable
                        {
                            LangId = (int)reader["langid"],
                            LanguageName = reader["name"].ToString()
                        };
                        // A NULL mmsublanguage turns into an empty string via ToString, so
                        // LanguageNr is left unset for that row and the int cast is avoided.
                        if (!string.IsNullOrEmpty(reader["mmsublanguage"].ToString()))
                        {
                            lang.LanguageNr = (int)reader["mmsublanguage"];
                        }
                        portalLanguage.Add(lang);
                    }
                    reader.Close();
                    connection.Close();
                }
            }
            return portalLanguage;
        }

        /// <summary>
        /// Reloads the Designer configurations. The list stays empty when Designer texts are not
        /// exported, and a repeated configid would make Dictionary.Add throw.
        /// </summary>
        public void GetConfiguration()
        {
            Configurations = new Dictionary<int, string>();
            if (GetPage<Page1Export>().DesignerTexts)
            {
                using (var connection = new SqlConnection(StringConnectionToDesigner))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = "SELECT configid, name FROM PORTAL_CONFIG ORDER BY name ASC";
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Configurations.Add((int)reader["configid"], reader["name"].ToString());
                    }
                    reader.Close();
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Gives other pages the same Settings instance this page edits, so their reads see values
        /// typed here.
        /// </summary>
        public Settings GetSettings()
        {
            return _settings;
        }

        /// <summary>
        /// Event hook that re-enables the button and thus requires a new connection test.
        /// </summary>
        private void ButtonConnectionEnabled(object sender, RoutedEventArgs e)
        {
            buttonConnection.IsEnabled = true;
        }

        /// <summary>
        /// Copies the checkbox state into Settings.SaveSettings; IsChecked.Value assumes the box is
        /// never in the indeterminate (null) state.
        /// </summary>
        private void SaveSettingsClick(object sender, RoutedEventArgs e)
        {
            if (_saveSettings.IsChecked.Value)
            {
                _settings.SaveSettings = true;
            }
            else
            {
                _settings.SaveSettings = false;
            }
        }
    }
}
