/*
 * Runs the last step of the import wizard: it reads choices from StartPage and the three earlier
 * import pages, checks the target language, and writes texts and catalog values into prefixed
 * tables on SQL Server or Oracle and designer texts into a SQL Server designer database. Import
 * drives each run in this order: log path, header, language checks, ImportToMssDatabase or
 * ImportToOraDatabase, CreateCatalogService, then ImportToDatabase. Log lines collect in one
 * StringBuilder that Import writes once at the end. The progress bar's Maximum is fixed before any
 * import method runs, and the methods advance Value per processed item. _languageNr, set by the
 * language check, picks the SpracheNr written.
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
using System.Windows.Documents;
using System.Windows.Input;

namespace TranslationTool
{
	/// <summary>
	/// Interaction logic for Page4Import.xaml
	/// </summary>
	public partial class Page4Import : DependantPage
	{
		/// <summary>
		/// Matches the signature of DependencyObject.SetValue, so _progressBar.SetValue can be
		/// wrapped and passed to Dispatcher.Invoke with the dependency property and the new value
		/// as its argument array.
		/// </summary>
		private delegate void UpdateProgressBarDelegate
		(
			System.Windows.DependencyProperty dp, Object value
		);

		/// <summary>
		/// Callback handed in through SetGrayButtonDeleg; Import passes false when a run starts and
		/// true when a run completes or stops at one of its checks. Every call is guarded by a null
		/// check, so the page also runs without it.
		/// </summary>
		private GrayButtonDeleg _grayButtonDeleg;

		/// <summary>
		/// LanguageNr of the entry from page3.GetLanguagesU7 whose name matches the target
		/// language; written only during Import's language check. When greater than zero,
		/// ImportToMssDatabase and ImportToOraDatabase use it as the SpracheNr instead of one taken
		/// from the imported items.
		/// </summary>
		private long _languageNr;

		public Page4Import()
		{
			InitializeComponent();
			// Cancel stays disabled until Import starts a run.
			_cancelImport.IsEnabled = false;
		}

		/// <summary>
		/// Must be called before Import for the page to gray out and later restore the other
		/// buttons during a run.
		/// </summary>
		public void SetGrayButtonDeleg(GrayButtonDeleg grayButtonDeleg)
		{
			_grayButtonDeleg = grayButtonDeleg;
		}

		/// <summary>
		/// Click handler for the import button. The order matters: buttons are locked first, the
		/// catalog file check and the log writer come before any log line, the language checks run
		/// before the progress maximum is set, and the table import precedes CreateCatalogService,
		/// which is handed the skipped list the table import fills. The log reaches the file only
		/// in the finally block of the main try.
		/// </summary>
		private void Import(object sender, RoutedEventArgs e)
		{
			// Locks the import button and unlocks cancel for the length of the run; the callback
			// grays out the other buttons.
			_buttonImport.IsEnabled = false;
			_cancelImport.IsEnabled = true;
			if (_grayButtonDeleg != null)
				_grayButtonDeleg(false);
			var page = this.GetPage<StartPage>();
			var page1 = this.GetPage<Page1Import>();
			var page2 = this.GetPage<Page2Import>();
			var page3 = this.GetPage<Page3Import>();
			bool foundCatalogFile = false;
			// With catalogs selected, FoundCatalogFile may ask whether to continue without
			// mm_catno.txt; a No restores the buttons and ends the run before anything is logged.
			if (page1.CatalogsTable)
			{
				foundCatalogFile = FoundCatalogFile();

				if (!foundCatalogFile)
				{
					_cancelImport.IsEnabled = false;
					_buttonImport.IsEnabled = true;
					if (_grayButtonDeleg != null)
						_grayButtonDeleg(true);
					return;
				}
			}

			// allTexts holds the parsed lists and language information from page 3; its lists may
			// be replaced below, so every later step sees the changed object.
			var allTexts = page3.AllTexts;

			// The default log path sits next to the executable. The block below moves it into a db
			// folder when one exists: with a BaseDirectory ending in a separator, such as
			// X\app\bin\, the first GetParent only drops that separator and the second yields
			// X\app, so the log goes to X\app\db.
			string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.log");

			try
			{
				DirectoryInfo info = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
				if (info != null)
				{
					DirectoryInfo dbInfo = Directory.GetParent(info.ToString());
					if (dbInfo != null)
					{
						string dbDir = Path.Combine(dbInfo.ToString(), "db");
						if (Directory.Exists(dbDir))
						{
							logFile = Path.Combine(dbDir, "TranslationTool.log");
						}
					}
				}
			}
			catch (Exception)
			{
			}


			// Still empty here, so its count adds nothing to the progress maximum;
			// ImportToDatabase fills it.
			var skippedDesignerTexts = new List<Designer>();
			var messages = new List<string>();
			// The log file is opened for appending. When that fails and the user chooses to go on,
			// writer stays null and the collected log is never written, since the finally block
			// checks for null.
			StreamWriter writer = null;
			try
			{
				writer = new StreamWriter(logFile, true);
			}
			catch (Exception exc)
			{
				// A No restores both buttons and the status text and ends the run.
				if (MessageBox.Show(String.Format("{0}\n\n Would you like to continue import anyway?", exc.Message),
					"Missing required privileges to access the path", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
				    MessageBoxResult.No)
				{
					_buttonImport.IsEnabled = true;
					_cancelImport.IsEnabled = false;
					_textBlock.Text = string.Empty;
					if (_grayButtonDeleg != null)
						_grayButtonDeleg(true);
					return;
				}
			}

			// Every later step appends to this builder; nothing reaches the file until the finally
			// block at the end of Import.
			var logInfo = new StringBuilder();

			logInfo.AppendLine("*****" + DateTime.Now + "*****");
			// The header records the tool's assembly version and which of the three import kinds
			// were chosen.
			logInfo.AppendLine(string.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version));
			logInfo.AppendLine("Import: Text Table - " + page1.TextTable + ", Catalogs - " + page1.CatalogsTable
							   + ", Designer - " + page1.DesignerTexts);
			if (page1.TextTable || page1.CatalogsTable)
			{
				logInfo.AppendLine("Current station number: " + page3.CurrentStatNr);
			}
			logInfo.AppendLine(page1.Format + " as input format");
			// Connection details are logged only for connections that were given, with credential
			// entries removed by GetLogFromConnectionString; page.Oracle picks which keywords
			// count as credentials.
			if (page2.StringConnectionToU7 != string.Empty)
			{
				logInfo.AppendLine("update CRM database connection:");
				string logConnectionInfo = GetLogFromConnectionString(page2.StringConnectionToU7, page.Oracle);
				logInfo.AppendLine(logConnectionInfo);
				logInfo.AppendLine("Table prefix: " + page2.TablePrefix);
			}
			if (page2.StringConnectionToDesigner != string.Empty)
			{
				logInfo.AppendLine("designer database connection:");
				// The designer database is always opened with SqlConnection, so the SQL Server
				// keyword set is used.
				string logConnectionInfo = GetLogFromConnectionString(page2.StringConnectionToDesigner, false);
				logInfo.AppendLine(logConnectionInfo);
			}
			// A set TextLangName means only the designer import may write: the text, catalog and
			// skipped catalog lists are replaced by empty ones so nothing is left for the table
			// import, and the summary later reports the run as incomplete.
			if (!string.IsNullOrEmpty(allTexts.TextLangName))
			{
				if (page1.TextTable || page1.CatalogsTable)
				{
					allTexts.AllTexts = new List<TextTable>();
					allTexts.AllCatalogs = new List<CatalogTable>();
					allTexts.SkippedCatalogs = new List<CatalogTable>();
					logInfo.AppendLine("Only import into designer database possible");
				}
			}
			if (!string.IsNullOrEmpty(allTexts.TextLangName))
			{
				logInfo.AppendLine("Language to translate: " + allTexts.TextLangName);
			}
			else
			{
				logInfo.AppendLine("Language to translate: " + allTexts.TextLangNr);
			}
			if (page3.TargetLangId > 0)
			{
				logInfo.AppendLine("Language to translate changed on: " + page3.TargetLangName);
			}

			// The table-database check runs only with a table connection, a target language picked
			// on page 3 and a TextLangName equal to the empty string; a null TextLangName fails
			// that comparison, so the check is skipped.
			bool isLanguageOk = false;
			if (page2.StringConnectionToU7 != string.Empty && page3.TargetLangId > 0 && allTexts.TextLangName == string.Empty)
			{
				logInfo.AppendLine(string.Format("Checking if language {0} exists in update CRM database", page3.TargetLangName));
				var languages = page3.GetLanguagesU7();
				// Scans every language of the table database. A name match records its LanguageNr,
				// then three catalog rules can end the run: the target is the catalog base
				// language, it is not a catalog language, or its number is 0. Each stop shows a
				// message, logs it, disables both buttons and lets the callback restore the other
				// buttons.
				for (int i = 0; i < languages.Count; i++)
				{
					if (languages[i].LanguageName == page3.TargetLangName)
					{
						_languageNr = languages[i].LanguageNr;
						if (page1.CatalogsTable && languages[i].CatBaseLang == true)
						{
							MessageBox.Show("Catalog values cannot be imported into the 'Catalogue Table'.\nThe target language is the catalog base language.",
								"Cannot import data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
							logInfo.AppendLine("Catalog values cannot be imported into the 'Catalogue Table'.\nThe target language is the catalog base language.");
							_cancelImport.IsEnabled = false;
							_buttonImport.IsEnabled = false;
							if (_grayButtonDeleg != null)
								_grayButtonDeleg(true);
							return;
						}
						if (page1.CatalogsTable && languages[i].CatLang == false)
						{
							MessageBox.Show("Catalog values cannot be imported into the 'Catalogue Table'.\nThe target language is not the catalog language.",
								"Cannot import data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
							logInfo.AppendLine("Catalog values cannot be imported into the 'Catalogue Table'.\nThe target language is not the catalog language.");
							_cancelImport.IsEnabled = false;
							_buttonImport.IsEnabled = false;
							if (_grayButtonDeleg != null)
								_grayButtonDeleg(true);
							return;
						}
						if (page1.CatalogsTable && _languageNr == 0)
						{
							MessageBox.Show("The target language may not be language number 0.\nThe texts cannot be imported",
								"Cannot import data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
							logInfo.AppendLine("The target language may not be language number 0.\nThe texts cannot be imported");
							_cancelImport.IsEnabled = false;
							_buttonImport.IsEnabled = false;
							if (_grayButtonDeleg != null)
								_grayButtonDeleg(true);
							return;
						}
						// With duplicate names the loop keeps going, so a later match overwrites
						// _languageNr and must pass the same rules.
						isLanguageOk = true;
						logInfo.AppendLine(string.Format("Language {0} exists in update CRM database ", page3.TargetLangName));
					}
				}
			}
			// Same guard as the check above plus no match: the target language does not exist in
			// the table database, so the run stops.
			if (page2.StringConnectionToU7 != string.Empty && page3.TargetLangId > 0 && allTexts.TextLangName == string.Empty && !isLanguageOk)
			{
				string logMessage =
					String.Format("Data cannot be imported.\nLanguage {0} does not exist in update CRM database.",
					page3.TargetLangName);
				MessageBox.Show(logMessage, "Cannot import data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				logInfo.AppendLine(logMessage);
				_cancelImport.IsEnabled = false;
				_buttonImport.IsEnabled = false;
				if (_grayButtonDeleg != null)
					_grayButtonDeleg(true);
				return;
			}

			// Configurations are logged as Value (Key) pairs, each ending in a semicolon; a key 3
			// with value Main gives "Main (3); ".
			logInfo.AppendLine("Designer configuration(s):");
			string logConfigurations = string.Empty;
			foreach (var configuration in allTexts.Configurations)
			{
				logConfigurations = logConfigurations + configuration.Value + " (" + configuration.Key + "); ";
			}
			logInfo.AppendLine(logConfigurations);
			logInfo.AppendLine("Database independent: " + page1.DatabaseIndependent);

			// The flag is reused for the designer database check, which runs only in database
			// independent mode with a target language chosen; a match here only logs and sets no
			// language number.
			isLanguageOk = false;
			if (page1.DatabaseIndependent && page3.TargetLangId > 0)
			{
				logInfo.AppendLine(string.Format("Checking if language {0} exists in designer database", page3.TargetLangName));
				var languages = page3.GetLanguagesDesigner();
				for (int i = 0; i < languages.Count; i++)
				{
					if (languages[i].LanguageName == page3.TargetLangName)
					{
						isLanguageOk = true;
						logInfo.AppendLine(string.Format("Language {0} exists in designer database ", page3.TargetLangName));
					}
				}
			}
			// No match in the designer database ends the run the same way as the table database
			// check.
			if (page1.DatabaseIndependent && page3.TargetLangId > 0 && !isLanguageOk)
			{
				string logMessage =
					String.Format("Data cannot be imported.\nLanguage {0} does not exist in designer database.",
					page3.TargetLangName);
				MessageBox.Show(logMessage, "Cannot import data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				logInfo.AppendLine(logMessage);
				_cancelImport.IsEnabled = false;
				_buttonImport.IsEnabled = false;
				if (_grayButtonDeleg != null)
					_grayButtonDeleg(true);
				return;
			}

			try
			{
				_progressBar.Value = 0;
				string skippedTexts = string.Empty;

				// The maximum is the sum of all item counts, with null lists counting zero. For 10
				// texts, 5 catalogs, 3 designer texts and 2 skipped catalogs it is 20; each import
				// loop and each skipped-catalog log row adds one step.
				_progressBar.Maximum = (allTexts.AllTexts == null ? 0 : allTexts.AllTexts.Count) + (allTexts.AllCatalogs == null ? 0 : allTexts.AllCatalogs.Count) +
										(allTexts.AllDesignerTexts == null ? 0 : allTexts.AllDesignerTexts.Count) +
										(allTexts.SkippedCatalogs == null ? 0 : allTexts.SkippedCatalogs.Count) + skippedDesignerTexts.Count;

				if (page1.TextTable || page1.CatalogsTable)
				{
					// Table import runs only when no TextLangName is set, matching the emptied
					// lists above.
					if (string.IsNullOrEmpty(allTexts.TextLangName))
					{
						logInfo.AppendLine("Importing texts to update CRM database");
						List<CatalogTable> skippedCatalogs = allTexts.SkippedCatalogs;

						// Catalogs already in the skipped list before the import are logged as
						// comma-separated rows under a header, each taking one progress step.
						if (skippedCatalogs != null && page1.CatalogsTable && skippedCatalogs.Count > 0)
						{
							logInfo.AppendLine("The following catalog(s) were skipped because catalog(s) values without external key(s) in base language");
							logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
							var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
							foreach (var catalog in skippedCatalogs)
							{
								_progressBar.Value++;
								// Invoking SetValue through the dispatcher at Background priority
								// lets queued work of higher priority, such as rendering and
								// input, run first, so the bar repaints while this loop holds the
								// UI thread.
								Dispatcher.Invoke(
									updateProgressBarDelegate,
									System.Windows.Threading.DispatcherPriority.Background,
									new object[] { ProgressBar.ValueProperty, _progressBar.Value }
									);
								logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo,
									catalog.LanguageNr, catalog.TenantNr, catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
							}
						}

						// page.Mss picks SQL Server over Oracle. Both methods set skippedTexts to
						// a non-empty value when a text is skipped and add catalogs they cannot
						// import to skippedCatalogs.
						if (page.Mss)
						{
							ImportToMssDatabase(allTexts.AllTexts, ref skippedTexts, allTexts.AllCatalogs, ref skippedCatalogs, logInfo);
						}
						else
						{
							ImportToOraDatabase(allTexts.AllTexts, ref skippedTexts, allTexts.AllCatalogs, ref skippedCatalogs, logInfo);
						}

						// Catalog service records are created only for a non-empty catalog list
						// with the catalog option on and foundCatalogFile true, which covers both
						// a present mm_catno.txt and a user who chose to continue without it.
						if (allTexts.AllCatalogs.Count != 0 && page1.CatalogsTable && foundCatalogFile)
						{
							CreateCatalogService(allTexts.AllCatalogs, skippedCatalogs, logInfo);
						}
					}
				}
				if (page1.DesignerTexts)
				{
					logInfo.AppendLine("Importing texts to designer database");
					// Designer texts go through their own connection; ImportToDatabase fills
					// skippedDesignerTexts and adds one explanation line to messages per kind of
					// skip.
					ImportToDatabase(allTexts.AllDesignerTexts, ref skippedDesignerTexts, ref messages, logInfo);
					if (skippedDesignerTexts.Count != 0)
					{
						// The explanation lines come first, then one row per skipped text, each
						// adding a progress step.
						logInfo.AppendLine("The following text(s) were skipped during importing to designer database");
						logInfo.AppendLine("TextId, CustomConfigName, CustomConfigId, ConfigName, ConfigId, TextGroupName");
						var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
						foreach (string message in messages)
						{
							logInfo.AppendLine(message);
						}
						foreach (Designer text in skippedDesignerTexts)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}", text.TextId, text.CustomConfigName, text.CustomConfigId,
								text.ConfigName, text.ConfigId, text.TextGroupName));
						}
					}
				}
				// The run counts as incomplete when a text was skipped, catalogs were skipped with
				// the catalog option on, designer texts were skipped with the designer option on,
				// or a TextLangName blocked the chosen table import; the user is then pointed to
				// the log file and the bar is reset.
				if (skippedTexts != string.Empty || (allTexts.SkippedCatalogs != null && allTexts.SkippedCatalogs.Count != 0 && page1.CatalogsTable)
					|| (skippedDesignerTexts.Count != 0 && page1.DesignerTexts) ||
					(!string.IsNullOrEmpty(allTexts.TextLangName) && (page1.TextTable || page1.CatalogsTable)))
				{
					System.Windows.MessageBox.Show(string.Format("Not all texts could be imported. \nPlease check the log file for more information.\n{0}", logFile),
						"Please check the log file", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
					logInfo.AppendLine("*****Not all texts could be imported.*****");
					_progressBar.Value = 0;
				}
				else
				{
					logInfo.AppendLine("*****Texts successfully imported *****");
				}
				logInfo.AppendLine();

				// After a finished run both buttons stay disabled; Page4ImportIsVisibleChanged
				// enables import again when the page's visibility changes.
				_buttonImport.IsEnabled = false;
				_cancelImport.IsEnabled = false;
				if (_grayButtonDeleg != null)
					_grayButtonDeleg(true);

				// Connection settings are saved only when page 2 asks for it, with page.Mss passed
				// along.
				Settings settings = page2.GetSettings();
				if (settings.SaveSettings)
				{
					settings.SetSettings(page.Mss);
				}
			}
			catch (Page4Export.CancelException ex)
			{
				_cancelImport.IsEnabled = false;
				_buttonImport.IsEnabled = false;
				System.Windows.MessageBox.Show(ex.Message, "Info", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
				_progressBar.Value = 0;
				_textBlock.Text = string.Empty;
			}
			catch (Exception exc)
			{
				logInfo.AppendLine("Error: " + exc.Message);
				logInfo.AppendLine(exc.StackTrace);
				System.Windows.MessageBox.Show(string.Format("Import failed: {0}\nPlease check the log file for more information.\n{1}", exc.Message, logFile),
					"Error", System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
				_cancelImport.IsEnabled = false;
				_buttonImport.IsEnabled = false;
				_progressBar.Value = 0;
				_textBlock.Text = string.Empty;
			}
			finally
			{
				if (writer != null)
				{
					writer.Write(logInfo.ToString());
					writer.Close();
				}
			}
		}

		/// <summary>
		/// Writes texts and catalog values into the tables named by the prefix on SQL Server,
		/// through one connection and one reused command. Every reader is closed before the command
		/// runs its next query, since SqlClient refuses a new query while a reader on the same
		/// connection is open unless multiple active result sets are enabled. A CancelException is
		/// handled inside, so Import carries on with the steps after this call.
		/// </summary>
		public void ImportToMssDatabase(List<TextTable> allTexts, ref string skippedTexts, List<CatalogTable> allCatalogs, ref List<CatalogTable> skippedCatalogs,
			StringBuilder logInfo)
		{
			var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
			var page1 = this.GetPage<Page1Import>();
			var page2 = this.GetPage<Page2Import>();

			// The SpracheNr to write: _languageNr when set, otherwise the first catalog's
			// LanguageNr, or the first text's when there are no catalogs. With _languageNr 0, a
			// first text in language 2 and a first catalog in language 3, lang is 3.
			long lang = 0;
			if (_languageNr > 0)
			{
				lang = _languageNr;
			}
			else
			{
				if (allTexts.Count != 0)
				{
					lang = allTexts[0].LanguageNr;
				}
				if (allCatalogs.Count != 0)
				{
					lang = allCatalogs[0].LanguageNr;
				}
			}

			// t is the table prefix; every query names its table as t followed by _04 or _KA.
			string t = page2.TablePrefix;
			// The using block disposes the connection even when an exception other than
			// CancelException leaves the method for Import's handler.
			using (var connection = new SqlConnection(page2.StringConnectionToU7))
			{
				try
				{
					SqlCommand command = connection.CreateCommand();
					command.Connection.Open();
					// For each text: when a row for its Id04 exists in lang, it is updated if that
					// row has LosKZ = 0 and skipped otherwise. When no row exists in lang but rows
					// exist in other languages, a new row is inserted only if one of them has
					// LosKZ = 0. When no row exists at all, a new row is inserted.
					if (allTexts.Count != 0 && page1.TextTable)
					{
						foreach (TextTable text in allTexts)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							string query = string.Format(
								"SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2}",
								t, text.Id04, lang);
							command.CommandText = query;
							SqlDataReader reader = command.ExecuteReader();
							if (reader.Read())
							{
								reader.Close();
								query = string.Format(
									"SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKZ = 0",
									t, text.Id04, lang);
								command.CommandText = query;
								reader = command.ExecuteReader();
								if (reader.Read())
								{
									reader.Close();
									String comm;
									// Upd gets the current time as the 17-digit number from
									// GetDateTime.
									long upd = GetDateTime();

									// A non-null Text updates the Text column; otherwise LongText
									// is written.
									if (text.Text != null)
									{
										comm = string.Format(
											"UPDATE {0}_04 SET Text=N'{1}', Upd={2} WHERE ID_04 = {3} AND SpracheNr = {4} AND LosKZ = 0",
											t, text.Text, upd, text.Id04, lang);
									}
									else
									{
										comm = string.Format(
											"UPDATE {0}_04 SET LongText=N'{1}', Upd={2} WHERE ID_04 = {3} AND SpracheNr = {4} AND LosKZ = 0",
											t, text.LongText, upd, text.Id04, lang);
									}
									// Database.ExecuteQuery receives the statement together with
									// the text and the log.
									Database.ExecuteQuery(command, comm, text, logInfo);
								}
								else
								{
									reader.Close();
									logInfo.AppendLine(string.Format(
										"Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})",
										text.Text, text.TextStNo, text.TextINo, text.Id04));
									// skippedTexts is only a flag; Import tests it against the
									// empty string.
									skippedTexts = "yes";
								}
							}
							else
							{
								// No row in lang: look for the Id04 in any language.
								reader.Close();
								query = string.Format(
									"SELECT ID FROM {0}_04 WHERE ID_04 = {1}",
									t, text.Id04);
								command.CommandText = query;
								reader = command.ExecuteReader();
								bool exist = false;
								if (reader.Read())
								{
									reader.Close();
									query = string.Format(
										"SELECT ID FROM {0}_04 WHERE ID_04 = {1} AND LosKZ = 0",
										t, text.Id04);
									command.CommandText = query;
									reader = command.ExecuteReader();
									if (reader.Read())
									{
										exist = true;
									}
									reader.Close();
									if (exist)
									{
										// Some row of this Id04 has LosKZ = 0, so a row for lang
										// is added.
										InsertTextMss(command, text, t, lang, logInfo);
									}
									else
									{
										logInfo.AppendLine(string.Format(
											"Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})",
											text.Text, text.TextStNo, text.TextINo, text.Id04));
										skippedTexts = "yes";
									}
								}
								else
								{
									reader.Close();
									// The Id04 is unknown in the table, so the text is inserted as
									// a new row.
									InsertTextMss(command, text, t, lang, logInfo);
								}
							}
						}
					}
					else
					{
						// Texts not imported: the bar jumps to the text count, standing for the
						// steps the loop would have taken.
						_progressBar.Value = allTexts.Count;
						Dispatcher.Invoke(
							updateProgressBarDelegate,
							System.Windows.Threading.DispatcherPriority.Background,
							new object[] { ProgressBar.ValueProperty, _progressBar.Value }
							);
					}
					// Each catalog is first looked up in lang through the query Database.SetQuery
					// builds; a hit supplies Code and Unterkat1. Database.CheckTextForCatalogValue
					// then decides: a true result means the text already exists and the catalog is
					// skipped, otherwise the entry is updated or, in database independent mode,
					// possibly inserted. Updates mark the catalog Type U, inserts N.
					if (allCatalogs.Count != 0 && page1.CatalogsTable)
					{
						foreach (CatalogTable catalog in allCatalogs)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							command.CommandText = Database.SetQuery(catalog, t, lang, page1.DatabaseIndependent);

							SqlDataReader reader = command.ExecuteReader();
							if (reader.Read())
							{
								// Both columns are cast straight to int, so they must come back as
								// 32-bit integers.
								int code = (int)reader["Code"];
								int ucode = (int)reader["Unterkat1"];
								reader.Close();
								if (!Database.CheckTextForCatalogValue(command, catalog, t, lang, code, ucode))
								{
									String query;
									// In database independent mode the codes from the lookup
									// replace the catalog's own. With an ExtKey the row is updated
									// by ExtKey; without one the row at those codes is read: an
									// empty stored ExtKey allows an update, a non-empty one is
									// logged as a key difference and skipped, and no row leads to
									// an insert with the next ID from Database.GetNextId.
									if (page1.DatabaseIndependent)
									{
										catalog.Code = code;
										catalog.ParentCode = ucode;
										if (catalog.ExtKey != string.Empty)
										{
											query = string.Format(
												"UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND ExtKey = '{5}'",
												t, catalog.Text, catalog.CatNo, lang, catalog.TenantNr, catalog.ExtKey);
											Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
											catalog.Type = "U";
										}
										else
										{
											string query2 = string.Format(
												"SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
												t, catalog.CatNo, lang, catalog.TenantNr, code, ucode);
											command.CommandText = query2;
											reader = command.ExecuteReader();
											if (reader.Read())
											{
												string key = reader["ExtKey"].ToString();
												reader.Close();
												if (key == string.Empty)
												{
													query = string.Format(
														"UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND Code = {5} AND Unterkat1 = {6}",
														t, catalog.Text, catalog.CatNo, lang, catalog.TenantNr, code, ucode);
													Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
													catalog.Type = "U";
												}
												else
												{
													logInfo.AppendLine(string.Format("There were differences between external keys"));
													logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
													logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr,
														catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
													skippedCatalogs.Add(catalog);
												}
											}
											else
											{
												reader.Close();
												long next = Database.GetNextId(command, t, string.Format("{0}{1}", t, "_KA"));
												query = string.Format(
													"INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, ExtKey, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, N'{5}', '{6}', {7}, {8})",
													t, next, catalog.CatNo, lang, catalog.TenantNr, catalog.Text, catalog.ExtKey, code, ucode);
												Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
												catalog.Type = "N";
											}
										}
									}
									else
									{
										// Otherwise the catalog's own Code and ParentCode select
										// the row to update.
										query = string.Format(
											"UPDATE {0}_KA SET Text=N'{1}' WHERE KatNr = {2} AND SpracheNr = {3} AND MandNr = {4} AND Code = {5} AND Unterkat1 = {6}",
											t, catalog.Text, catalog.CatNo, lang, catalog.TenantNr, catalog.Code, catalog.ParentCode);
										Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
										catalog.Type = "U";
									}
								}
								else
								{
									// Log rows differ by mode: external keys in database
									// independent mode, codes otherwise.
									if (page1.DatabaseIndependent)
									{
										logInfo.AppendLine(String.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, ExtKeyBaseLang: {3}, ExtKey: {4})",
										catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
									}
									else
									{
										logInfo.AppendLine(String.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, Code: {3}, Ucode: {4})",
										catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode));
									}
									skippedCatalogs.Add(catalog);
								}
							}
							else
							{
								reader.Close();
								string query = string.Empty;
								if (page1.DatabaseIndependent)
								{
									if (catalog.ExtKey != string.Empty)
									{
										query = string.Format(
											"SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND ExtKey = '{3}'",
											t, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang);
									}
									else
									{
										logInfo.AppendLine(string.Format("Catalog doesn't exist in base language"));
										logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
										logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr,
											catalog.TenantNr, catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
										skippedCatalogs.Add(catalog);
										continue;
									}
								}
								else
								{
									query = string.Format(
										"SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND Code = {3} AND Unterkat1 = {4}",
										t, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode);
								}
								command.CommandText = query;
								reader = command.ExecuteReader();
								// exists turns true on any base-language row. In database
								// independent mode codeT and ucodeT take the codes of the last row
								// read; with no row they stay 0 and -1.
								bool exists = false;
								int codeT = 0;
								int ucodeT = -1;
								while (reader.Read())
								{
									exists = true;
									if (page1.DatabaseIndependent)
									{
										codeT = (int)reader["Code"];
										ucodeT = (int)reader["Unterkat1"];
									}
								}
								reader.Close();
								// In database independent mode, an existing lang row at the
								// base-language codes resets exists, so the catalog is logged as a
								// key difference and skipped rather than inserted.
								if (page1.DatabaseIndependent)
								{
									query = string.Format(
										"SELECT * FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5} ",
										t, catalog.CatNo, lang, catalog.TenantNr, codeT, ucodeT);
									command.CommandText = query;
									reader = command.ExecuteReader();
									while (reader.Read())
									{
										exists = false;
									}
									reader.Close();
								}
								if (exists)
								{
									bool textExists;
									if (page1.DatabaseIndependent)
									{
										textExists = Database.CheckTextForCatalogValue(command, catalog, t, lang, codeT, ucodeT);
									}
									else
									{
										textExists = Database.CheckTextForCatalogValue(command, catalog, t, lang, catalog.Code, catalog.ParentCode);
									}
									// A new row gets the next ID and, in database independent
									// mode, the base-language codes, which are also stored on the
									// catalog.
									if (!textExists)
									{
										long next = Database.GetNextId(command, t, string.Format("{0}{1}", t, "_KA"));
										if (page1.DatabaseIndependent)
										{
											catalog.Code = codeT;
											catalog.ParentCode = ucodeT;
											query = string.Format(
												"INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, ExtKey, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, N'{5}', '{6}', {7}, {8})",
												t, next, catalog.CatNo, lang, catalog.TenantNr, catalog.Text, catalog.ExtKey, codeT, ucodeT);
										}
										else
										{
											query = string.Format(
												"INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Code, Unterkat1, Text) VALUES ({1}, {2}, {3}, {4}, {5}, {6}, N'{7}')",
												t, next, catalog.CatNo, lang, catalog.TenantNr, catalog.Code, catalog.ParentCode, catalog.Text);
										}
										Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
										catalog.Type = "N";
									}
									else
									{
										if (page1.DatabaseIndependent)
										{
											logInfo.AppendLine(String.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, ExtKeyBaseLang: {3}, ExtKey: {4})",
											catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang, catalog.ExtKey));
										}
										else
										{
											logInfo.AppendLine(String.Format("Text was not imported because it already exists in the current catalog (Text: {0}, CatNo.: {1}, TenantNo.: {2}, Code: {3}, Ucode: {4})",
											catalog.Text, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode));
										}
										skippedCatalogs.Add(catalog);
									}
								}
								else
								{
									logInfo.AppendLine(string.Format("There were differences between external keys"));
									logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
									logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr,
										catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
									skippedCatalogs.Add(catalog);
								}
							}
						}
					}
					else
					{
						// Catalogs not imported: their count is added to the bar in one step.
						_progressBar.Value += allCatalogs.Count;
						Dispatcher.Invoke(
							updateProgressBarDelegate,
							System.Windows.Threading.DispatcherPriority.Background,
							new object[] { ProgressBar.ValueProperty, _progressBar.Value }
							);
					}
					connection.Close();
                	// The status reads as successful when nothing was skipped, or when skipped
                	// catalogs exist but the catalog option is off.
                	if ((String.IsNullOrEmpty(skippedTexts) && skippedCatalogs.Count == 0) || (skippedCatalogs.Count != 0 && !page1.CatalogsTable))
                	{
						_textBlock.Text = "Import was successful.";
					}
				}
				catch (Page4Export.CancelException ex)
				{
					connection.Close();
					_cancelImport.IsEnabled = false;
					_buttonImport.IsEnabled = false;
					System.Windows.MessageBox.Show(ex.Message, "Info", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
					_progressBar.Value = 0;
						_textBlock.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Oracle counterpart of ImportToMssDatabase with the same decisions and language choice.
		/// It differs in that LosKZ is compared with '00', texts are written as NClob parameters
		/// from temporary LOBs, each text write runs in its own transaction, numeric columns are
		/// read as decimals by position, and the status is set only when nothing at all was
		/// skipped.
		/// </summary>
		public void ImportToOraDatabase(List<TextTable> allTexts, ref string skippedTexts, List<CatalogTable> allCatalogs, ref List<CatalogTable> skippedCatalogs,
			StringBuilder logInfo)
		{
			var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
			var page1 = this.GetPage<Page1Import>();
			var page2 = this.GetPage<Page2Import>();

			long lang = 0;
			if (_languageNr > 0)
			{
				lang = _languageNr;
			}
			else
			{
				if (allTexts.Count != 0)
				{
					lang = allTexts[0].LanguageNr;
				}
				if (allCatalogs.Count != 0)
				{
					lang = allCatalogs[0].LanguageNr;
				}
			}
			string t = page2.TablePrefix;
			using (var connection = new OracleConnection(page2.StringConnectionToU7))
			{
				try
				{
					OracleCommand command = connection.CreateCommand();
					command.Connection.Open();
					if (allTexts.Count != 0 && page1.TextTable)
					{
						foreach (TextTable text in allTexts)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							string query = string.Format(
								"SELECT ID, ID_04, SpracheNr, MandNr FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2}", t, text.Id04, lang);
							command.CommandText = query;
							OracleDataReader reader = command.ExecuteReader();
							if (reader.Read())
							{
								reader.Close();
								query = string.Format(
									"SELECT * FROM {0}_04 WHERE ID_04 = {1} AND SpracheNr = {2} AND LosKZ = ('00')", t, text.Id04, lang);
								command.CommandText = query;
								reader = command.ExecuteReader();
								if (reader.Read())
								{
									reader.Close();
									// Each update gets its own transaction on the shared command:
									// committed on success, rolled back with a log entry through
									// Database.WriteToLogFile on failure, so one failing text does
									// not stop the loop.
									OracleTransaction transaction = connection.BeginTransaction();
									command.Transaction = transaction;
									String query2;
									OracleLob oracleLob;
									long upd = GetDateTime();

									if (text.Text != null)
									{
										// Database.CreateTempLob receives the text, and the LOB's
										// Value is bound to the text placeholder of the statement
										// as an NClob parameter.
										oracleLob = Database.CreateTempLob(command, text.Text);
										query2 = string.Format(
											"UPDATE {0}_04 SET Text =: text, Upd = {1} WHERE ID_04 = {2} AND SpracheNr = {3} AND LosKZ = ('00')", t, upd, text.Id04, lang);
									}
									else
									{
										oracleLob = Database.CreateTempLob(command, text.LongText);
										query2 = string.Format(
											"UPDATE {0}_04 SET LongText=: text, Upd = {1} WHERE ID_04 = {2} AND SpracheNr = {3} AND LosKZ = ('00')", t, upd, text.Id04, lang);
									}
									command.CommandText = query2;
									command.CommandType = CommandType.Text;
									// Parameters are cleared before binding and again after the
									// statement, so no text parameter carries over into the next
									// query on the shared command.
									command.Parameters.Clear();
									var nclob = new OracleParameter("text", OracleType.NClob)
									{ Value = oracleLob.Value };
									command.Parameters.Add(nclob);
									try
									{
										command.ExecuteNonQuery();
										transaction.Commit();
									}
									catch (Exception exc)
									{
										// The log message shows Text or, when that is null,
										// LongText.
										string logMessage = "Error importing text '{0}' (stNo: {1}, no: {2})";
										if (text.Text != null)
										{
										    logMessage = string.Format(logMessage, text.Text, text.TextStNo, text.TextINo);
										}
										else
										{
										    logMessage = string.Format(logMessage, text.LongText, text.TextStNo, text.TextINo);
										}
										Database.WriteToLogFile(logInfo, exc, logMessage);
										transaction.Rollback();
									}
									command.Parameters.Clear();
								}
								else
								{
									reader.Close();
									logInfo.AppendLine(string.Format(
										"Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})",
										text.Text, text.TextStNo, text.TextINo, text.Id04));
									skippedTexts = "yes";
								}
							}
							else
							{
								reader.Close();
								query = string.Format(
									"SELECT ID FROM {0}_04 WHERE ID_04 = {1}", t, text.Id04);
								command.CommandText = query;
								reader = command.ExecuteReader();
								bool exists = false;
								if (reader.Read())
								{
									reader.Close();
									query = string.Format(
										"SELECT ID FROM {0}_04 WHERE ID_04 = {1} AND LosKZ = ('00')", t, text.Id04);
									command.CommandText = query;
									reader = command.ExecuteReader();
									if (reader.Read())
									{
										exists = true;
									}
									reader.Close();
									if (exists)
									{
										// InsertTextOracle also takes the connection, since it
										// opens its own transaction.
										InsertTextOracle(connection, command, text, t, lang, logInfo);
									}
									else
									{
										logInfo.AppendLine(string.Format(
										"Error importing text (LosKZ = 1) '{0}' (stNo: {1}, no: {2}, id: {3})",
										text.Text, text.TextStNo, text.TextINo, text.Id04));
										skippedTexts = "yes";
									}
								}
								else
								{
									reader.Close();
									InsertTextOracle(connection, command, text, t, lang, logInfo);
								}
							}
						}
					}
					else
					{
						_progressBar.Value = allTexts.Count;
						Dispatcher.Invoke(
							updateProgressBarDelegate,
							System.Windows.Threading.DispatcherPriority.Background,
							new object[] { ProgressBar.ValueProperty, _progressBar.Value }
							);
					}
					if (allCatalogs.Count != 0 && page1.CatalogsTable)
					{
						foreach (CatalogTable catalog in allCatalogs)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							command.CommandText = Database.SetQuery(catalog, t, lang, page1.DatabaseIndependent);
							OracleDataReader reader = command.ExecuteReader();
							if (reader.Read())
							{
								// Code and Unterkat1 are read from positions 3 and 4 as decimals
								// and narrowed to int, the same order KatNr, SpracheNr, MandNr,
								// Code, Unterkat1 that the base-language queries below select.
								int code = (int)reader.GetDecimal(3);
								int ucode = (int)reader.GetDecimal(4);
								reader.Close();
								if (!Database.CheckTextForCatalogValue(command, catalog, t, lang, code, ucode))
								{
									String query;
									if (page1.DatabaseIndependent)
									{
										catalog.Code = code;
										catalog.ParentCode = ucode;
										if (catalog.ExtKey != string.Empty)
										{
											// The catalog text is not put into the SQL; the
											// statement holds a text placeholder and is passed
											// with the catalog to Database.ExecuteQuery.
											query = string.Format(
												"UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND ExtKey = '{4}'",
												t, catalog.CatNo, lang, catalog.TenantNr, catalog.ExtKey);
											Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
											catalog.Type = "U";
										}
										else
										{
											string query2 = string.Format(
												"SELECT KatNr, SpracheNr, MandNr, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
												t, catalog.CatNo, lang, catalog.TenantNr, code, ucode);
											command.CommandText = query2;
											reader = command.ExecuteReader();
											if (reader.Read())
											{
												// The stored key is trimmed, so a key of only spaces
												// counts as empty and allows the update.
												string key = reader["ExtKey"].ToString().Trim();
												reader.Close();
												if (key == string.Empty)
												{
													query = string.Format(
														"UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
														t, catalog.CatNo, lang, catalog.TenantNr, code, ucode);
													Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
													catalog.Type = "U";
												}
												else
												{
													logInfo.AppendLine(string.Format("There were differences between external keys"));
													logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
													logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr,
														catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
													skippedCatalogs.Add(catalog);
												}
											}
											else
											{
												reader.Close();
												// Oracle uses the GetNextId overload that takes only
												// the table name.
												long next = Database.GetNextId(command, string.Format("{0}{1}", t, "_KA"));
												query = string.Format(
													"INSERT INTO {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, Code, Unterkat1) VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})",
													t, next, catalog.CatNo, lang, catalog.TenantNr, code, ucode);
												Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
												catalog.Type = "N";
											}
										}
									}
									else
									{
										query = string.Format(
											"UPDATE {0}_KA SET Text=: text WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5}",
											t, catalog.CatNo, lang, catalog.TenantNr, catalog.Code, catalog.ParentCode);
										Database.ExecuteQuery(command, query, catalog, skippedCatalogs, logInfo);
										catalog.Type = "U";
									}
								}
								else
								{
									if (page1.DatabaseIndependent)
									{
										logInfo.AppendLine(String.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, ExtKeyBaseLang: {4}, ExtKey: {5})",
										"Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, catalog.TenantNr,
										catalog.ExtKeyBaseLang, catalog.ExtKey));
									}
									else
									{
										logInfo.AppendLine(String.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, Code: {4}, Ucode: {5})",
										"Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, catalog.TenantNr,
										catalog.Code, catalog.ParentCode));
									}
									skippedCatalogs.Add(catalog);
								}
							}
							else
							{
								reader.Close();
								string query = string.Empty;
								if (page1.DatabaseIndependent)
								{
									if (catalog.ExtKey != string.Empty)
									{
										query = string.Format(
											"SELECT KatNr, SpracheNr, MandNr, Code, Unterkat1, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND ExtKey = '{3}'",
											t, catalog.CatNo, catalog.TenantNr, catalog.ExtKeyBaseLang);
									}
									else
									{
										logInfo.AppendLine(string.Format("Catalog doesn't exist in base language"));
										logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
										logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr,
											catalog.TenantNr, catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
										skippedCatalogs.Add(catalog);
										continue;
									}
								}
								else
								{
									query = string.Format(
										"SELECT KatNr, SpracheNr, MandNr, Code, Unterkat1 FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = 0 AND MandNr = {2} AND Code = {3} AND Unterkat1 = {4}",
										t, catalog.CatNo, catalog.TenantNr, catalog.Code, catalog.ParentCode);
								}
								command.CommandText = query;
								reader = command.ExecuteReader();
								bool exists = false;
								int codeT = 0;
								int ucodeT = -1;
								// As in the SQL Server branch, the last base-language row read
								// decides codeT and ucodeT.
								while (reader.Read())
								{
									exists = true;
									if (page1.DatabaseIndependent)
									{
										codeT = (int)reader.GetDecimal(3);
										ucodeT = (int)reader.GetDecimal(4);
									}
								}
								reader.Close();
								if (page1.DatabaseIndependent)
								{
									query = string.Format(
										"SELECT KatNr, SpracheNr, MandNr, ExtKey FROM {0}_KA WHERE KatNr = {1} AND SpracheNr = {2} AND MandNr = {3} AND Code = {4} AND Unterkat1 = {5} ",
										t, catalog.CatNo, lang, catalog.TenantNr, codeT, ucodeT);
									command.CommandText = query;
									reader = command.ExecuteReader();
									while (reader.Read())
									{
										exists = false;
									}
									reader.Close();
								}
								if (exists)
								{
									bool textExists;
									if (page1.DatabaseIndependent)
									{
										textExists = Database.CheckTextForCatalogValue(command, catalog, t, lang, codeT, ucodeT);
									}
									else
									{
										textExists = Database.CheckTextForCatalogValue(command, catalog, t, lang, catalog.Code, catalog.ParentCode);
									}
									if (!textExists)
									{
										long next = Database.GetNextId(command, string.Format("{0}{1}", t, "_KA"));
										if (page1.DatabaseIndependent)
										{
											catalog.Code = codeT;
											catalog.ParentCode = ucodeT;
										}
										// The insert statement comes from the Database.SetQuery
										// overload that also takes the new ID.
										String query2 = Database.SetQuery(catalog, t, lang, next, page1.DatabaseIndependent);
										Database.ExecuteQuery(command, query2, catalog, skippedCatalogs, logInfo);
										catalog.Type = "N";
									}
									else
									{
										if (page1.DatabaseIndependent)
										{
											logInfo.AppendLine(String.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, ExtKeyBaseLang: {4}, ExtKey: {5})",
												"Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, catalog.TenantNr,
												catalog.ExtKeyBaseLang, catalog.ExtKey));
										}
										else
										{
											logInfo.AppendLine(String.Format("{0} (Text: {1}, CatNo.: {2}, TenantNo.: {3}, Code: {4}, Ucode: {5})",
												"Text was not imported because it already exists in the current catalog", catalog.Text, catalog.CatNo, catalog.TenantNr,
												catalog.Code, catalog.ParentCode));
										}
										skippedCatalogs.Add(catalog);
									}
								}
								else
								{
									logInfo.AppendLine(string.Format("There were differences between external keys"));
									logInfo.AppendLine("CatalogCode, LanguageNr, TenantNr, Code, ExtKeyBaseLang, ExtKey, Text");
									logInfo.AppendLine(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", catalog.CatNo, catalog.LanguageNr, catalog.TenantNr,
										catalog.Code, catalog.ExtKeyBaseLang, catalog.ExtKey, catalog.Text));
									skippedCatalogs.Add(catalog);
								}
							}
						}
					}
					else
					{
						_progressBar.Value += allCatalogs.Count;
						Dispatcher.Invoke(
							updateProgressBarDelegate,
							System.Windows.Threading.DispatcherPriority.Background,
							new object[] { ProgressBar.ValueProperty, _progressBar.Value }
							);
					}
					connection.Close();
					// Unlike the SQL Server version, success is shown only when neither texts nor
					// catalogs were skipped.
					if (skippedCatalogs.Count == 0 && string.IsNullOrEmpty(skippedTexts))
					{
                        _textBlock.Text = "Import was successful.";
					}
				}
				catch (Page4Export.CancelException ex)
				{
					connection.Close();
					_cancelImport.IsEnabled = false;
					_buttonImport.IsEnabled = false;
					System.Windows.MessageBox.Show(ex.Message, "Info", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
					_progressBar.Value = 0;
						_textBlock.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Writes designer texts into the designer database on SQL Server. The language is
		/// page3.TargetLangId when non-zero, else page3.LangId. Texts without CustomConfigName go
		/// to PORTAL_TEXT_LANG and PORTAL_TEXT; those with one go to PORTAL_TEXT_CUSTOM under that
		/// configuration. In database independent mode texts are found by configuration, text group
		/// name and entry number; otherwise by the TextId and ConfigId they carry. Texts that
		/// cannot be placed go into skippedDesignerTexts, and flags record which explanation lines
		/// to add to messages.
		/// </summary>
		public void ImportToDatabase(List<Designer> designerTexts, ref List<Designer> skippedDesignerTexts, ref List<string> messages, StringBuilder logInfo)
		{
			var updateProgressBarDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
			var page1 = this.GetPage<Page1Import>();
			var page2 = this.GetPage<Page2Import>();
			var page3 = this.GetPage<Page3Import>();

			// One flag per explanation; each adds its line to messages once after the loop,
			// however many texts it covered.
			bool messageTextGroupName = false, messageTextId = false, messagePortalCustom = false;
			int language;

			if (page3.TargetLangId != 0)
			{
				language = page3.TargetLangId;
			}
			else
			{
				language = page3.LangId;
			}

			// One SQL Server connection and command serve every designer text; readers are closed
			// before each next query for the same reason as in the table import.
			using (var connection = new SqlConnection(page2.StringConnectionToDesigner))
			{
				try
				{
					SqlCommand command = connection.CreateCommand();
					command.Connection.Open();
					if (designerTexts.Count != 0 && page1.DesignerTexts)
					{
						foreach (Designer text in designerTexts)
						{
							_progressBar.Value++;
							Dispatcher.Invoke(
								updateProgressBarDelegate,
								System.Windows.Threading.DispatcherPriority.Background,
								new object[] { ProgressBar.ValueProperty, _progressBar.Value }
								);
							if (string.IsNullOrEmpty(text.CustomConfigName))
							{
								// The configuration and text group names go in as parameters,
								// added once per text and shared by the queries that follow; the
								// list is cleared first so the previous text's values are gone.
								if (page1.DatabaseIndependent)
								{
									command.Parameters.Clear();
									command.Parameters.AddWithValue("@configName", text.ConfigName);
									command.Parameters.AddWithValue("@textGroupName", text.TextGroupName);
									string query = "SELECT configid FROM PORTAL_CONFIG WHERE name = @configName";
									command.CommandText = query;
									SqlDataReader reader = command.ExecuteReader();
									if (reader.Read())
									{
										int configid = (int)reader[0];
										reader.Close();

										// A VerticalId above -1 narrows the text group to that
										// vertical; -1 or lower matches any.
										if (text.VerticalId > -1)
										{
											query = string.Format(
											"SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = @textGroupName AND configid = {0} AND verticalid = {1}", configid, text.VerticalId);
										}
										else
										{
											query = string.Format(
											"SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = @textGroupName AND configid = {0}", configid);
										}
										command.CommandText = query;
										reader = command.ExecuteReader();
										if (reader.Read())
										{
											int textgroupid = (int)reader[0];
											reader.Close();
											// A textgroupid of zero or less leaves the text
											// neither written nor listed as skipped.
											if (textgroupid > 0)
											{
												query = string.Format(
													"SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textgroupid = {0} AND nr = {1} AND configid = {2}",
													textgroupid, text.Nr, configid);
												command.CommandText = query;
												reader = command.ExecuteReader();
												if (reader.Read())
												{
													int textid = (int)reader[0];
													reader.Close();
													// Sealed texts, per Database.IsSealedText, are left
													// alone and not listed as skipped.
													if (!Database.IsSealedText(command, textid, configid))
													{
														query = string.Format(
														"SELECT textid, langid FROM PORTAL_TEXT_LANG WHERE textid = {0} AND langid = {1}", textid, language);
														command.CommandText = query;
														reader = command.ExecuteReader();
														// An existing row for the language is updated; with
														// UpdateDefaultTexts the default_text in PORTAL_TEXT
														// is set to the same text.
														if (reader.Read())
														{
															reader.Close();
															string comm = string.Format(
																"UPDATE PORTAL_TEXT_LANG SET text = N'{0}' WHERE textid = {1} AND langid = {2}",
																text.LangText, textid, language);
															Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, -1);
															if (page3.UpdateDefaultTexts)
															{
																comm = string.Format(
																"UPDATE PORTAL_TEXT SET default_text = N'{0}' WHERE textid = {1}",
																text.LangText, textid);
																Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, -1);
															}
														}
														else
														{
															// No row for the language: with UpdateDefaultTexts
															// only default_text is updated and no language row
															// is added; otherwise a PORTAL_TEXT_LANG row is
															// inserted.
															reader.Close();
															string comm;
															if (page3.UpdateDefaultTexts)
															{
																comm = string.Format(
																"UPDATE PORTAL_TEXT SET default_text = N'{0}' WHERE textid = {1}",
																text.LangText, textid);
															}
															else
															{
																comm = string.Format(
																	"INSERT INTO PORTAL_TEXT_LANG (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
																	textid, configid, language, text.LangText);
															}
															Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, -1);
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
										// An unknown configuration name skips the text without an
										// explanation flag.
										reader.Close();
										skippedDesignerTexts.Add(text);
									}
								}
								else
								{
									// Outside database independent mode the TextId and ConfigId
									// from the import are used directly. A missing language row is
									// handled only when the TextId appears in
									// PORTAL_TEXTGROUP_ENTRY, by an insert or, with
									// UpdateDefaultTexts, a default_text update; otherwise the
									// text is skipped with the TextId flag.
									if (!Database.IsSealedText(command, text.TextId, text.ConfigId))
									{
										string query = string.Format(
											"SELECT textid, langid FROM PORTAL_TEXT_LANG WHERE textid = {0} AND langid = {1}", text.TextId, language);
										command.CommandText = query;
										SqlDataReader reader = command.ExecuteReader();
										if (reader.Read())
										{
											reader.Close();
											string comm = string.Format(
												"UPDATE PORTAL_TEXT_LANG SET text = N'{0}' WHERE textid = {1} AND langid = {2}",
												text.LangText, text.TextId, language);
											Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
											if (page3.UpdateDefaultTexts)
											{
												comm = string.Format(
												"UPDATE PORTAL_TEXT SET default_text = N'{0}' WHERE textid = {1}",
												text.LangText, text.TextId);
												Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
											}
										}
										else
										{
											reader.Close();
											query = string.Format(
												"SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textid = {0}", text.TextId);
											command.CommandText = query;
											reader = command.ExecuteReader();
											if (reader.Read())
											{
												reader.Close();
												String comm;
												if (page3.UpdateDefaultTexts)
												{
													comm = string.Format(
														"UPDATE PORTAL_TEXT SET default_text = N'{0}' WHERE textid = {1}",
														text.LangText, text.TextId);
												}
												else
												{
													comm = string.Format(
														"INSERT INTO PORTAL_TEXT_LANG (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
														text.TextId, text.ConfigId, language, text.LangText);
												}
												Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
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

							}
							else
							{
								// Custom configuration texts: the configuration is looked up by
								// CustomConfigName, and an unknown name skips the text without a
								// flag.
								command.Parameters.Clear();
								command.Parameters.AddWithValue("@configName", text.CustomConfigName);
								command.Parameters.AddWithValue("@textGroupName", text.TextGroupName);
								string query = "SELECT configid FROM PORTAL_CONFIG WHERE name = @configName";
								command.CommandText = query;
								SqlDataReader reader = command.ExecuteReader();
								if (reader.Read())
								{
									int customConfigId = (int)reader[0];
									reader.Close();
									if (page1.DatabaseIndependent)
									{
										// Here the text group is searched by name and, when set,
										// vertical only, without a configuration filter.
										if (text.VerticalId > -1)
										{
											query = string.Format(
											"SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = @textGroupName AND verticalid = {0}",
											text.VerticalId);
										}
										else
										{
											query = "SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = @textGroupName";
										}
										command.CommandText = query;
										reader = command.ExecuteReader();
										if (reader.Read())
										{
											int textgroupid = (int)reader[0];
											reader.Close();
											if (textgroupid > 0)
											{
												query = string.Format(
													"SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textgroupid = {0} AND nr = {1}",
													textgroupid, text.Nr);
												command.CommandText = query;
												reader = command.ExecuteReader();
												if (reader.Read())
												{
													int textid = (int)reader[0];
													reader.Close();
													// Sealed custom texts, per
													// Database.IsSealedTextCustom, are left alone and
													// not listed as skipped.
													if (!Database.IsSealedTextCustom(command, textid, customConfigId))
													{
														query = string.Format(
														"SELECT textid, langid, configid FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = {1} AND configid = {2}", textid, language, customConfigId);
														command.CommandText = query;
														reader = command.ExecuteReader();
														if (reader.Read())
														{
															reader.Close();
															string comm = string.Format(
																"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = {2} AND configid = {3}",
																text.LangText, textid, language, customConfigId);
															Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, textid);
															// With UpdateDefaultTexts the row with langid -1 for
															// this text and configuration gets the same text.
															if (page3.UpdateDefaultTexts)
															{
																comm = string.Format(
																"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = -1 AND configid = {2}",
																text.LangText, textid, customConfigId);
																Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, textid);
															}
														}
														else
														{
															// No row for the language: a row with langid -1 must
															// exist; then either that row is updated, with
															// UpdateDefaultTexts, or a language row is inserted.
															// Without it the text is skipped, with no flag in
															// this branch.
															reader.Close();
															query = string.Format(
															"SELECT * FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = -1 AND configid = {1}", textid, customConfigId);
															command.CommandText = query;
															reader = command.ExecuteReader();
															if (reader.Read())
															{
																reader.Close();
																string comm;
																if (page3.UpdateDefaultTexts)
																{
																	comm = string.Format(
																	"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = -1 AND configid = {2}",
																	text.LangText, textid, customConfigId);
																}
																else
																{
																	comm = string.Format(
																		"INSERT INTO PORTAL_TEXT_CUSTOM (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
																		textid, customConfigId, language, text.LangText);
																}
																Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, textid);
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
									else
									{
										// Same steps by the imported TextId; here a missing langid
										// -1 row sets the PORTAL_TEXT_CUSTOM message flag.
										if (!Database.IsSealedTextCustom(command, text.TextId, customConfigId))
										{
											string query2 = string.Format(
											"SELECT textid, langid, configid FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = {1} AND configid = {2}",
											text.TextId, language, customConfigId);
											command.CommandText = query2;
											reader = command.ExecuteReader();
											if (reader.Read())
											{
												reader.Close();
												string comm = string.Format(
													"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = {2} AND configid = {3}",
													text.LangText, text.TextId, language, customConfigId);
												Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
												if (page3.UpdateDefaultTexts)
												{
													comm = string.Format(
													"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = -1 AND configid = {2}",
													text.LangText, text.TextId, customConfigId);
													Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
												}
											}
											else
											{
												reader.Close();
												query2 = string.Format(
													"SELECT * FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = -1 AND configid = {1}", text.TextId, customConfigId);
												command.CommandText = query2;
												reader = command.ExecuteReader();
												if (reader.Read())
												{
													reader.Close();
													String comm;
													if (page3.UpdateDefaultTexts)
													{
														comm = string.Format(
														"UPDATE PORTAL_TEXT_CUSTOM SET text = N'{0}' WHERE textid = {1} AND langid = -1 AND configid = {2}",
														text.LangText, text.TextId, customConfigId);
													}
													else
													{
														comm = string.Format(
															"INSERT INTO PORTAL_TEXT_CUSTOM (textid, configid, langid, text) VALUES ({0}, {1}, {2}, N'{3}')",
															text.TextId, customConfigId, language, text.LangText);
													}
													Database.ExecuteQuery(command, comm, text, logInfo, skippedDesignerTexts, text.TextId);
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
								}
								else
								{
									reader.Close();
									skippedDesignerTexts.Add(text);
								}
							}
						}
					}
					connection.Close();
					// The status shows success when nothing was skipped, but is cleared when a
					// TextLangName kept the chosen text or catalog import from running.
					if (skippedDesignerTexts.Count == 0)
					{
						_textBlock.Text = "Import was successful.";
					}
					if(!string.IsNullOrEmpty(page3.AllTexts.TextLangName))
					{
						if(page1.TextTable || page1.CatalogsTable)
						{
							_textBlock.Text = string.Empty;
						}
					}
					// Explanation lines are appended after the loop; Import logs them before the
					// skipped rows.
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
				catch (Page4Export.CancelException ex)
				{
					connection.Close();
					_cancelImport.IsEnabled = false;
					_buttonImport.IsEnabled = false;
					System.Windows.MessageBox.Show(ex.Message, "Info", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
					_progressBar.Value = 0;
						_textBlock.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Stops a run by throwing the CancelException that the catch blocks in the import methods
		/// and in Import handle.
		/// </summary>
		private void CancelImportClick(object sender, RoutedEventArgs e)
		{
			throw new Page4Export.CancelException("Import to database(s) canceled by user.");
		}

		/// <summary>
		/// Fires when the page is shown or hidden and readies it for a new run: import enabled,
		/// status cleared, bar at zero.
		/// </summary>
		private void Page4ImportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			_buttonImport.IsEnabled = true;
			_textBlock.Text = string.Empty;
			_progressBar.Value = 0;
		}

		/// <summary>
		/// Builds a log copy of a connection string without credentials. Elements split on
		/// semicolons are dropped when, trimmed and lowercased, they start with a keyword for the
		/// database kind; the rest keep their spacing and are rejoined with semicolons. For SQL
		/// Server, Server=s;Uid=u;Pwd=p gives Server=s; for Oracle, Data Source=d;User
		/// Id=u;Password=p gives Data Source=d. An empty string gives an empty result.
		/// </summary>
		private static string GetLogFromConnectionString(string connectionString, bool isOracle)
		{
			string[] keyWords = isOracle ? new[] { "user id", "password" } : new[] { "uid", "pwd", "password" };
			string[] elements = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			if (elements == null || elements.Length == 0)
			{
				return string.Empty;
			}

			string logConnectionInfo = string.Empty;
			foreach (var element in elements)
			{
				bool isProtectedElement = false;
				foreach (string keyWord in keyWords)
				{
					if (element.Trim().ToLower().StartsWith(keyWord))
					{
						isProtectedElement = true;
						break;
					}
				}
				if (!isProtectedElement)
				{
					// A separator goes in only between kept elements, so the result has no leading
					// or trailing semicolon.
					if (!String.IsNullOrEmpty(logConnectionInfo))
					{
						logConnectionInfo += ";";
					}
					logConnectionInfo += element;
				}
			}
			return logConnectionInfo;
		}

		/// <summary>
		/// Inserts a new _04 row for the target language on SQL Server. The ID puts
		/// page3.CurrentStatNr in the upper 32 bits and adds the next number from
		/// Database.GetNextId: CurrentStatNr 5 gives hex 00000005 followed by 00000000, which is
		/// 21474836480, and a next number of 7 makes the ID 21474836487. ID_042 is copied from an
		/// existing positive ID_042 of the same Id04, or 0 when none exists.
		/// </summary>
		private void InsertTextMss(SqlCommand command, TextTable text, string tablePrefix, long targetLanguage, StringBuilder logInfo)
		{
			var page3 = this.GetPage<Page3Import>();
			long id = Convert.ToInt64(Convert.ToString(page3.CurrentStatNr, 16).PadLeft(8, '0')
									   + Convert.ToString(0, 16).PadLeft(8, '0'), 16);
			id = id + Database.GetNextId(command, tablePrefix, string.Format("{0}{1}", tablePrefix, "_04"));

			string query = string.Format("Select distinct (ID_042) from {0}{1} where ID_04 = {2} and ID_042 > 0", tablePrefix, "_04", text.Id04);
			command.CommandText = query;
			SqlDataReader reader = command.ExecuteReader();
			long id42 = 0;
			if (reader.Read())
			{
				// The cast unboxes, so ID_042 must come back as a 64-bit integer.
				id42 = (long)reader[0];
			}
			reader.Close();

			String comm;
			long neu = GetDateTime();
			// As with updates, a non-null Text fills Text, otherwise LongText; AstNr gets
			// CurrentStatNr and Neu the current GetDateTime value.
			if (text.Text != null)
			{
				comm = String.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, Text, AstNr, Neu) " +
					"VALUES ({1}, {2}, {3}, {4}, N'{5}', {6}, {7})", tablePrefix, id,
					text.Id04, id42, targetLanguage, text.Text, page3.CurrentStatNr, neu);
			}
			else
			{
				comm = String.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, LongText, AstNr, Neu) " +
					"VALUES ({1}, {2}, {3}, {4}, N'{5}', {6}, {7})", tablePrefix, id,
					text.Id04, id42, targetLanguage, text.LongText, page3.CurrentStatNr, neu);
			}
			Database.ExecuteQuery(command, comm, text, logInfo);
		}

		/// <summary>
		/// Oracle counterpart of InsertTextMss with the same ID and ID_042 rules; the text goes in
		/// as an NClob parameter inside a transaction that is committed, or rolled back with a log
		/// entry on failure.
		/// </summary>
		private void InsertTextOracle(OracleConnection connection, OracleCommand command, TextTable text, string tablePrefix, long targetLanguage, StringBuilder logInfo)
		{
			var page3 = this.GetPage<Page3Import>();
			long id = Convert.ToInt64(Convert.ToString(page3.CurrentStatNr, 16).PadLeft(8, '0')
									   + Convert.ToString(0, 16).PadLeft(8, '0'), 16);
			id = id + Database.GetNextId(command, string.Format("{0}{1}", tablePrefix, "_04"));

			string query = string.Format("Select distinct (ID_042) from {0}{1} where ID_04 = {2} and ID_042 > 0", tablePrefix, "_04", text.Id04);
			command.CommandText = query;
			OracleDataReader reader = command.ExecuteReader();
			long id42 = 0;
			if (reader.Read())
			{
				// Read as decimal and narrowed to long.
				id42 = (long)reader.GetDecimal(0);
			}
			reader.Close();

			OracleTransaction transaction = connection.BeginTransaction();
			command.Transaction = transaction;

			String comm;
			OracleLob oracleLob;
			long neu = GetDateTime();
			if (text.Text != null)
			{
				oracleLob = Database.CreateTempLob(command, text.Text);
				comm = String.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, Text, AstNr, Neu) " +
					"VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})", tablePrefix, id,
					text.Id04, id42, targetLanguage, page3.CurrentStatNr, neu);
			}
			else
			{
				oracleLob = Database.CreateTempLob(command, text.LongText);
				comm = String.Format("INSERT INTO {0}_04 (ID, ID_04, ID_042, SpracheNr, LongText, AstNr, Neu) " +
					"VALUES ({1}, {2}, {3}, {4}, : text, {5}, {6})", tablePrefix, id,
					text.Id04, id42, targetLanguage, page3.CurrentStatNr, neu);
			}

			command.CommandText = comm;
			command.CommandType = CommandType.Text;
			command.Parameters.Clear();
			var nclob = new OracleParameter("text", OracleType.NClob)
			{ Value = oracleLob.Value };
			command.Parameters.Add(nclob);
			try
			{
				command.ExecuteNonQuery();
				transaction.Commit();
			}
			catch (Exception exc)
			{
				string logMessage = "Error importing text '{0}' (stNo: {1}, no: {2})";
				if (text.Text != null)
				{
					logMessage = string.Format(logMessage, text.Text, text.TextStNo, text.TextINo);
				}
				else
				{
					logMessage = string.Format(logMessage, text.LongText, text.TextStNo, text.TextINo);			
				}
				Database.WriteToLogFile(logInfo, exc, logMessage);
				transaction.Rollback();
			}
			// Clearing leaves the shared command without parameters for the caller's next query.
			command.Parameters.Clear();
		}

		/// <summary>
		/// Returns the local time as the digits yyyyMMddHHmmssfff read as one number: month, day,
		/// hour, minute and second are padded to two digits and milliseconds to three, so a month
		/// of 3 becomes 03. With a four-digit year the result has 17 digits, well inside the range
		/// of long.
		/// </summary>
		public static long GetDateTime()
		{
			DateTime d = DateTime.Now;
			var sb = new StringBuilder();
			sb.Append(d.Year);
			int month = d.Month;
			if (month < 10)
			{
				sb.Append("0" + month);
			}
			else
			{
				sb.Append(month);
			}
			int day = d.Day;
			if (day < 10)
			{
				sb.Append("0" + day);
			}
			else
			{
				sb.Append(day);
			}
			int hour = d.Hour;
			if (hour < 10)
			{
				sb.Append("0" + hour);
			}
			else
			{
				sb.Append(hour);
			}
			int minute = d.Minute;
			if (minute < 10)
			{
				sb.Append("0" + minute);
			}
			else
			{
				sb.Append(minute);
			}
			int second = d.Second;
			if (second < 10)
			{
				sb.Append("0" + second);
			}
			else
			{
				sb.Append(second);
			}
			// Milliseconds need three digits: 7 gives 007, 45 gives 045, 123 stays as is.
			int m = d.Millisecond;
			if (m < 100)
			{
				if (m < 10)
				{
					sb.Append("00" + m);
				}
				else
				{
					sb.Append("0" + m);
				}
			}
			else
			{
				sb.Append(m);
			}
			return Convert.ToInt64(sb.ToString());
		}

		/// <summary>
		/// Checks for mm_catno.txt in the db folder beside the application's parent folder; for a
		/// BaseDirectory X\app\bin\ that is X\app\db\mm_catno.txt. Returns false only when the file
		/// is missing or cannot be located and the user answers No; a Yes returns true without the
		/// file.
		/// </summary>
		private bool FoundCatalogFile()
		{
			string file = string.Empty;
			try
			{
				file = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString(), @"db\mm_catno.txt");
				if (!File.Exists(file))
				{
					if (MessageBox.Show(String.Format("It will not be possible to create catalog service records because mm_catno.txt file does not exist in: \n{0}\nWould you like to continue import anyway?", file),
						"Missing file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
					{
						return false;
					}
				}
			}
			catch (Exception)
			{
				// A failure before the path was built shows a shortened placeholder path in the
				// prompt.
				if (file == string.Empty)
				{
					file = @"...db\mm_catno.txt";
				}
				if (MessageBox.Show(String.Format("It will not be possible to create catalog service records because mm_catno.txt file does not exist in: \n{0}\nWould you like to continue import anyway?", file),
					"Missing file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates catalog maintenance records for the imported catalogs. Catalogs that appear in
		/// skippedCatalogs, compared with ==, are left out: of 5 catalogs with 2 skipped, 3 are
		/// passed on. CatalogMaintenance.CreateCatalogService builds the records from them, and
		/// ImportCatalogService writes them when there are any.
		/// </summary>
		private void CreateCatalogService(List<CatalogTable> catalogsTable, List<CatalogTable> skippedCatalogs, StringBuilder logInfo)
		{
			var page = this.GetPage<StartPage>();
			var page2 = this.GetPage<Page2Import>();
			List<CatalogTable> catalogs = catalogsTable;
			// With nothing skipped the original list is used as is.
			if (skippedCatalogs.Count > 0)
			{
				catalogs = new List<CatalogTable>();
				foreach (var catalog in catalogsTable)
				{
					if (skippedCatalogs.Where(sc => sc == catalog).FirstOrDefault() == null)
					{
						catalogs.Add(catalog);
					}
				}
			}
			if (catalogs.Count > 0)
			{
				var catalogMaintenance = CatalogMaintenance.CreateCatalogService(catalogs, page2.StringConnectionToU7, page2.TablePrefix,
										 page.Mss, logInfo);
				if (catalogMaintenance.Count > 0)
				{
					ImportCatalogService(catalogMaintenance, page2.StringConnectionToU7, page2.TablePrefix, page.Mss, logInfo);
				}
			}
		}

		/// <summary>
		/// Writes catalog maintenance records through one connection, SQL Server or Oracle by
		/// isMss, numbering them from CatalogMaintenance.GetNextId. A record that fails is logged
		/// with its KatNr and text and the loop goes on; id and kwA rise only after a successful
		/// write, so failures use no ID and the final count shows only written records.
		/// </summary>
		public void ImportCatalogService(List<CatalogMaintenance> catalogs, string connectionString, string tablePrefix, bool isMss, StringBuilder logInfo)
		{
			var page3 = this.GetPage<Page3Import>();
			long id = CatalogMaintenance.GetNextId(connectionString, tablePrefix, isMss);
			int kwA = 0;
			if (isMss)
			{
				using (var connection = new SqlConnection(connectionString))
				{
					SqlCommand command = connection.CreateCommand();
					command.Connection.Open();

					foreach (var catalog in catalogs)
					{
						// Single quotes in the four Kw texts are doubled, the SQL escape for a
						// quote inside a string literal, and the objects themselves are changed.
						// The Oracle branch does not do this and writes through
						// Database.ExecuteOracleParams.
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
						if (!String.IsNullOrEmpty(catalog.KwNUText))
						{
							catalog.KwNUText = catalog.KwNUText.Replace("'", "''");
						}
						// Database.SetQuery gets true for SQL Server, the next ID and
						// page3.CurrentStatNr.
						command.CommandText = Database.SetQuery(catalog, tablePrefix, true, id, page3.CurrentStatNr);
						try
						{
							command.ExecuteNonQuery();
							id++;
							kwA++;
						}
						catch (Exception exc)
						{
							logInfo.AppendLine(exc.Message);
							logInfo.AppendLine(exc.StackTrace);
							logInfo.AppendLine(string.Format("Catalog maintenance: KatNr - {0}, Text - {1}", catalog.CatalogNr, catalog.KwText));
						}
					}
					connection.Close();
				}
			}
			else
			{
				using (var connection = new OracleConnection(connectionString))
				{
					OracleCommand command = connection.CreateCommand();
					command.Connection.Open();
					foreach (var catalog in catalogs)
					{
						command.CommandText = Database.SetQuery(catalog, tablePrefix, false, id, page3.CurrentStatNr);
						try
						{
							Database.ExecuteOracleParams(command, catalog);
							id++;
							kwA++;
						}
						catch (Exception exc)
						{
							logInfo.AppendLine(exc.Message);
							logInfo.AppendLine(exc.StackTrace);
							logInfo.AppendLine(string.Format("Catalog maintenance: KatNr - {0}, Text - {1}", catalog.CatalogNr, catalog.KwText));
						}
					}
					connection.Close();
				}
			}
			// Logs how many records were written.
			logInfo.AppendLine(string.Format("Created: {0} catalog maintenance records (KW)", kwA));
		}
	}
}
