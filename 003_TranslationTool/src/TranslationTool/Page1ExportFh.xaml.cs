/*
 * Collects the settings for exporting to an Excel workbook: a database connection string, a table
 * prefix and a target .xlsx path. The connection is tested against SQL Server or Oracle, chosen by
 * the StartPage's Mss flag. A successful test disables the connect button and loads the language
 * list from the database. A path is accepted into PathToExportFile only after CheckPath validates
 * it or the save dialog supplies it, and any edit of the path text clears it again. CanContinue
 * reads those two states, while each edit is mirrored into the shared Settings object, kept
 * separately for each database kind.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace TranslationTool
{
	public partial class Page1ExportFh : DependantPage
	{
		/// <summary>
		/// Loaded once in the constructor; the text-changed handlers write into it and the
		/// visibility handler reads from it, so values survive between visits to the page.
		/// </summary>
		private readonly Settings _settings = new();
		public Page1ExportFh()
		{
			InitializeComponent();
			_settings.GetSettings();
		}
		public string ConnectionString => _connectionString.Text;
		public string TablePrefix => _tablePrefix.Text;
		/// <summary>
		/// Null until GetLanguages runs; afterwards it always starts with the language-independent
		/// entry.
		/// </summary>
		public List<LanguageTable> Languages { get; set; }

		/// <summary>
		/// Holds a path only after it passed CheckPath or came from the save dialog; otherwise it
		/// is empty or still null, and CanContinue requires it non-empty.
		/// </summary>
		public string PathToExportFile { get; private set; }

		/// <summary>
		/// Allows only letters, digits and _ . $ #, and the empty prefix too because of the *
		/// quantifier; the prefix is concatenated straight into SQL text, so both query builders
		/// call this first.
		/// </summary>
		private static bool IsValidTablePrefix(string prefix)
		{
			return prefix is not null && Regex.IsMatch(prefix, @"^[A-Za-z0-9_.$#]*$");
		}

		public void GetLanguages()
		{
			// Entry 0 always comes first, ahead of the sorted database rows, and is the only entry
			// when the connection string is empty or the prefix fails validation.
			Languages =
			[
				new()
				{
					LanguageNr		= 0,
					LanguageName	= "Language-independent"
				}
			];

			// The table name is the prefix followed by LanguageTable.Tableshort; rows come back
			// sorted by SpracheText.
			var query = @"SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + TablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
			var mss = GetPage<StartPage>().Mss;

			if (ConnectionString != string.Empty && IsValidTablePrefix(TablePrefix))
			{
				if (mss)
				{
					using var mssConnection = new System.Data.SqlClient.SqlConnection(ConnectionString);
					var command = mssConnection.CreateCommand();
					command.Connection.Open();
					command.CommandText = query;
					var sqldr = command.ExecuteReader();

					while (sqldr.Read())
					{
						// The SQL Server reader yields values that are unboxed directly: long ID,
						// byte SpracheMM and bool flags.
						var language = new LanguageTable
						{
							LanguageNr	= (long)sqldr["ID"],
							LanguageName= sqldr["SpracheText"].ToString(),
							LangMm		= (byte)sqldr["SpracheMM"],
							CatLang		= (bool)sqldr["KatSprache"],
							CatBaseLang	= (bool)sqldr["KatBasisSprache"]
						};

						Languages.Add(language);
					}

					sqldr.Close();
					mssConnection.Close();
				}
				else
				{
					using var oracleConnection = new System.Data.OracleClient.OracleConnection(ConnectionString);
					var command = oracleConnection.CreateCommand();
					command.Connection.Open();
					command.CommandText = query;
					var orcdr = command.ExecuteReader();

					while (orcdr.Read())
					{
						// The Oracle reader yields numbers as decimal, which are cast down, and
						// each flag as a byte array whose first byte is converted, so a nonzero
						// byte means true.
						var language = new LanguageTable
						{
							LanguageNr	= (long)orcdr.GetDecimal(0),
							LanguageName= orcdr["SpracheText"].ToString(),
							LangMm		= (byte)orcdr.GetDecimal(2),
							CatLang		= Convert.ToBoolean(((byte[])orcdr["KatSprache"])[0]),
							CatBaseLang	= Convert.ToBoolean(((byte[])orcdr["KatBasisSprache"])[0])
						};

						Languages.Add(language);
					}

					orcdr.Close();
					oracleConnection.Close();
				}
			}
		}

		/// <summary>
		/// The connect button is disabled only after CheckConnection succeeds, and CanContinue
		/// reads that as a working connection. Then the languages are loaded and, if no path is
		/// accepted yet, the saved file name is tried.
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

				// A saved name that fails CheckPath leaves the path empty, and the reason is
				// shown.
				if (PathToExportFile == string.Empty && _settings.FileName != string.Empty) 
				{
					var result = CheckPath(_settings.FileName, out var errorDescription);
					PathToExportFile = result ? _settings.FileName : string.Empty;

					if (errorDescription != string.Empty)
					{
						MessageBox.Show(errorDescription, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// Runs a probe query against the table named by the prefix plus _00. An invalid prefix or
		/// any exception yields false. The finally block then shows the message and a sample
		/// connection string for the chosen database kind, or clears that sample on success.
		/// </summary>
		private bool CheckConnection()
		{
			bool mss = GetPage<StartPage>().Mss;

			string errorDescription	= string.Empty;
			string query			= @"SELECT ID FROM " + TablePrefix + "_00";

			try
			{
				// Returning from inside try still runs finally, which displays this message.
				if (!IsValidTablePrefix(TablePrefix))
				{
					errorDescription = "Table prefix contains incorrect characters";
					return false;
				}

				if (mss)
				{
					using var mssConnection = new System.Data.SqlClient.SqlConnection(ConnectionString);
					var command = mssConnection.CreateCommand();
					command.Connection.Open();
					command.CommandText = query;
					command.ExecuteReader().Close();
					mssConnection.Close();
				}
				else
				{
					using var orcConnection = new System.Data.OracleClient.OracleConnection(ConnectionString);
					var orcCommand = orcConnection.CreateCommand();
					orcCommand.Connection.Open();
					orcCommand.CommandText = query;
					orcCommand.ExecuteReader().Close();
					orcConnection.Close();
				}

				return true;
			}
			catch (System.Data.SqlClient.SqlException ex)
			{
				errorDescription = ex.Message;
			}
			catch (System.Data.OracleClient.OracleException ex)
			{
				errorDescription = ex.Message;
			}
			catch (Exception ex)
			{
				errorDescription = ex.Message;
			}
			finally
			{
				if (errorDescription != string.Empty)
				{
					MessageBox.Show(errorDescription, "Error Connecting to Database", MessageBoxButton.OK, MessageBoxImage.Error);
					_templateStringConnection.Text = mss ? "Sample Connection String:\nServer=[name];Database=[name];UID=[login];PWD=[password]" : "Sample Connection String:\nData Source=[name];user id=[login];password=[password]";
				}
				else
				{
					_templateStringConnection.Text = string.Empty;
				}
			}

			return false;
		}

		/// <summary>
		/// Any edit re-enables the connect button, so CanContinue stays false until the connection
		/// is checked again; the value is saved under the current database kind.
		/// </summary>
		private void ConnectionStringTextChanged(object sender, TextChangedEventArgs e)
		{
			_buttonConnection.IsEnabled = true;

			if (GetPage<StartPage>().Mss)
			{
				_settings.UpdateSevenMss = _connectionString.Text;
			}
			else
			{
				_settings.UpdateSevenOracle = _connectionString.Text;
			}
			
			CallStateChangedMethod();
		}

		/// <summary>
		/// Same pattern as the connection string: the prefix is stored per database kind and forces
		/// a new connection check.
		/// </summary>
		private void TablePrefixTextChanged(object sender, TextChangedEventArgs e)
		{
			_buttonConnection.IsEnabled = true;

			if (GetPage<StartPage>().Mss)
			{
				_settings.TablePrefixMss = _tablePrefix.Text;
			}
			else
			{
				_settings.TablePrefixOracle = _tablePrefix.Text;
			}
			
			CallStateChangedMethod();
		}

		/// <summary>
		/// A name chosen here is accepted directly, without going through CheckPath.
		/// </summary>
		private void BrowserClick(object sender, RoutedEventArgs e)
		{
			var dialog = new SaveFileDialog()
			{
				ValidateNames	= true,
				OverwritePrompt	= true,
				DefaultExt		= ".xlsx",
				Filter			= @"Excel Workbook (.xlsx)|*.xlsx"
			};

			if (dialog.ShowDialog() == true)
			{
				_pathToExportFile.Text = dialog.FileName;
				// Must follow the text assignment, because setting the text fires
				// PathToExportFileTextChanged, which clears PathToExportFile.
				PathToExportFile = _pathToExportFile.Text;
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// Checks run in order: invalid path characters, invalid file-name characters, the .xlsx
		/// extension, an existing and non-empty root, and a non-empty file name. A missing folder
		/// can then be created. The first failure sets errorDescription and returns false, and any
		/// unexpected exception becomes a generic message.
		/// </summary>
		private static bool CheckPath(string path, out string errorDescription)
		{
			errorDescription = string.Empty;

			try
			{
				// Escaped so regex metacharacters among the invalid characters stay literal inside
				// the character class.
				var invalidFileChars = Regex.Escape(new string(Path.GetInvalidPathChars()));
				var regex = new Regex($"[{invalidFileChars}]+");

				if (regex.IsMatch(path))
				{
					errorDescription = "Specified path contains incorrect charackters";
					return false;
				}

				invalidFileChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
				regex = new Regex($"[{invalidFileChars}]+");

				if (regex.IsMatch(Path.GetFileNameWithoutExtension(path)))
				{
					errorDescription = "Specified path contains incorrect charackters";
					return false;
				}

				var extension = Path.GetExtension(path);

				// The comparison is case-sensitive, so .XLSX is rejected.
				if (extension != ".xlsx")
				{
					errorDescription = "Specified extension of file is incorrect";
					return false;
				}

				var directory = new DirectoryInfo(path);

				if (!directory.Root.Exists)
				{
					errorDescription = "The root of the specified path is incorrect";
					return false;
				}

				if (string.IsNullOrEmpty(Path.GetPathRoot(path)))
				{
					errorDescription = "The root of the specified path is incorrect";
					return false;
				}

				if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path)))
				{
					errorDescription = "Specified file name is empty";
					return false;
				}

				var directoryName = Path.GetDirectoryName(path);

				try
				{
					if (!Directory.Exists(directoryName))
					{
						if (MessageBox.Show($"Folder {directoryName} does not exist. \nCreate ?", "Create folder", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
						{
							// Rebuilds the folder one segment at a time. For example, C:\Data\Out
							// splits into C:, Data and Out, so C:\Data and then C:\Data\Out are
							// created where missing.
							var folders = directoryName.Split(['\\'], StringSplitOptions.RemoveEmptyEntries);

							// The first segment must be a drive such as C:; one longer than two
							// characters, such as the server name of a \\server\share path, is
							// refused.
							if (folders[0].Length > 2)
							{
								errorDescription = $"Path: {path} cannot be properly processed.";
								return false;
							}

							var pathAccumulate = new System.Text.StringBuilder();

							foreach (var folder in folders)
							{
								if (pathAccumulate.Length > 0)
								{
									pathAccumulate.Append('\\');
								}

								pathAccumulate.Append(folder);
								var catalog = pathAccumulate.ToString();

								if (!Directory.Exists(catalog))
								{
									try
									{
										Directory.CreateDirectory(catalog);
									}
									catch (Exception ex)
									{
										errorDescription = ex.Message;
										return false;
									}
								}
							}

							return true;
						}
						else
						{
							errorDescription = $"Folder: {directoryName} \ndoes not exist and user does not agree to create it";
							return false;
						}
					}

					return true;
				}
				catch (Exception)
				{
					errorDescription = $"Folder: {directoryName} cannot be created. \n";
					return false;
				}
			}
			catch (Exception)
			{
				errorDescription = $"Path: {path} cannot be properly processed.";
				return false;
			}
		}

		/// <summary>
		/// Validates whatever is typed; an empty box or any failure leaves PathToExportFile empty.
		/// </summary>
		private void CheckPathToExportFile()
		{
			bool result = false;

			if (!string.IsNullOrEmpty(_pathToExportFile.Text))
			{
				try
				{
					result = CheckPath(_pathToExportFile.Text, out string errorDescription);

					if (errorDescription != string.Empty)
					{
						MessageBox.Show(errorDescription, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}

			PathToExportFile = result ? _pathToExportFile.Text : string.Empty;
		}

		/// <summary>
		/// Typing invalidates the accepted path until Return, focus loss or browsing validates it
		/// again; the raw text is still stored in settings.
		/// </summary>
		private void PathToExportFileTextChanged(object sender, TextChangedEventArgs e)
		{
			PathToExportFile = string.Empty;
			_settings.FileName = _pathToExportFile.Text;
			_pathToExportFile.ToolTip = _pathToExportFile.Text;
			CallStateChangedMethod();
		}

		/// <summary>
		/// True only after a successful connection check, shown by the disabled button, and with an
		/// accepted export path.
		/// </summary>
		public override bool CanContinue()
		{
			return !_buttonConnection.IsEnabled && !string.IsNullOrEmpty(PathToExportFile);
		}

		/// <summary>
		/// Reloads the fields from settings for the current database kind and re-enables the
		/// connect button, so the connection must be checked again. Text that differs from the
		/// current value raises the text-changed handlers, which write the values back to settings.
		/// </summary>
		private void Page1ExportFhIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var startPage = GetPage<StartPage>();
			_buttonConnection.IsEnabled = true;

			if (startPage.Mss)
			{
				_connectionString.Text		= _settings.UpdateSevenMss;
				_tablePrefix.Text			= _settings.TablePrefixMss;
			}
			else
			{
				_connectionString.Text		= _settings.UpdateSevenOracle;
				_tablePrefix.Text			= _settings.TablePrefixOracle;
			}

			_pathToExportFile.Text			= _settings.FileName;
			CallStateChangedMethod();
		}

		private void SaveSettingsClick(object sender, RoutedEventArgs e)
		{
			// A null checkbox state counts as unchecked.
			_settings.SaveSettings = _saveSettings.IsChecked == true;
	}

		/// <summary>
		/// Returns the same Settings instance this page edits.
		/// </summary>
		public Settings GetSettings()
		{
			return _settings;
		}

		/// <summary>
		/// Only Return triggers validation; other keys just refresh the state.
		/// </summary>
		private void PathToExportFileKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CheckPathToExportFile();
			}

			CallStateChangedMethod();
		}

		private void PathToExportFileLostFocus(object sender, RoutedEventArgs e)
		{
			CheckPathToExportFile();
			CallStateChangedMethod();
		}
	}
}
