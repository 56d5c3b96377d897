/*
 * Collects the import choices: which content to import (designer texts, text table, catalogs), the
 * input format, an optional database-independent flag, and the path of an existing .csv or .xml
 * file. As on the export page, PathToImportFile is set only after the path passes CheckPath or
 * comes from the open dialog. Any edit of the path box clears it again. CanContinue combines these
 * choices, and every handler ends by calling CallStateChangedMethod.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace TranslationTool
{
	public partial class Page1Import : DependantPage
	{
		/// <summary>
		/// The database-independent option starts disabled and the path starts empty, which
		/// CanContinue treats as no file chosen.
		/// </summary>
		public Page1Import()
		{
			InitializeComponent();
			_databaseIndependent.IsEnabled	= false;
			PathToImportFile				= string.Empty;
		}

		public bool DesignerTexts => _designerTexts.IsChecked == true;
		public bool TextTable => _textTable.IsChecked == true;
		public bool CatalogsTable => _catalogs.IsChecked == true;
		public string Format { get; private set; }
		public string PathToImportFile { get; private set; }
		public bool DatabaseIndependent => _databaseIndependent.IsChecked == true;

		private void Page1ImportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			CallStateChangedMethod();
		}

		/// <summary>
		/// Enables the database-independent option while designer texts or catalogs is checked.
		/// Once both are off, it is disabled and also unchecked, so a stale tick cannot reach
		/// DatabaseIndependent.
		/// </summary>
		private void DesignerTextsClick(object sender, RoutedEventArgs e)
		{
			if (_designerTexts.IsChecked != null)
			{
				if ((bool)_designerTexts.IsChecked || (bool)_catalogs.IsChecked)
				{
					_databaseIndependent.IsEnabled = true;
				}
				else
				{
					_databaseIndependent.IsEnabled	= false;
					_databaseIndependent.IsChecked 	= false;
				}
			}

			CallStateChangedMethod();
		}

		private void TextTableClick(object sender, RoutedEventArgs e)
		{
			CallStateChangedMethod();
		}

		/// <summary>
		/// Same rule as DesignerTextsClick, triggered from the catalogs box.
		/// </summary>
		private void CatalogsClick(object sender, RoutedEventArgs e)
		{
			if (_catalogs.IsChecked != null)
			{
				if ((bool)_designerTexts.IsChecked || (bool)_catalogs.IsChecked)
				{
					_databaseIndependent.IsEnabled = true;
				}
				else
				{
					_databaseIndependent.IsEnabled = false;
					_databaseIndependent.IsChecked = false;
				}
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// A new format clears the path, which also clears PathToImportFile through the
		/// text-changed handler. The null check covers the event arriving before the text box field
		/// is set.
		/// </summary>
		private void FormatsSelection(object sender, SelectionChangedEventArgs e)
		{
			if (_pathToImportFile is not null)
			{
				_pathToImportFile.Text = string.Empty;
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// Format is captured from the combo box text; the dialog filters for CSV when it is CSV
		/// (Excel) and for XML for any other format.
		/// </summary>
		private void BrowserClick(object sender, RoutedEventArgs e)
		{
			Format = _inputFormats.Text;

			if (!string.IsNullOrEmpty(Format))
			{
				var dialog = new OpenFileDialog()
				{
					ValidateNames = true
				};

				if (_inputFormats.Text == "CSV (Excel)")
				{
					dialog.DefaultExt	= ".csv";
					dialog.Filter		= @"CSV (.csv)|*.csv";
				}
				else
				{
					dialog.DefaultExt	= ".xml";
					dialog.Filter		= @"Microsoft XML (.xml)|*.xml";
				}

				if (dialog.ShowDialog() == true)
				{
					_pathToImportFile.Text = dialog.FileName;
					// Set after the text so the clearing done by PathToImportFileTextChanged is
					// overwritten.
					PathToImportFile = _pathToImportFile.Text;
				}
			}
			else
			{
				MessageBox.Show("Please select the input format", "No input format", MessageBoxButton.OK, MessageBoxImage.Warning);
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// Needs at least one content type, a selected format and an accepted path.
		/// </summary>
		public override bool CanContinue()
		{
			return (_designerTexts.IsChecked == true || _textTable.IsChecked == true || _catalogs.IsChecked == true) && _inputFormats.SelectedIndex >= 0 && PathToImportFile != string.Empty;
		}

		private void PathToImportFileTextChanged(object sender, TextChangedEventArgs e)
		{
			PathToImportFile = string.Empty;
			CallStateChangedMethod();
			_pathToImportFile.ToolTip = _pathToImportFile.Text;
		}

		/// <summary>
		/// Same sequence of checks as the export page, except that the extension must match the
		/// format and the file must already exist. An empty format warns and clears the box, yet
		/// the checks still run on the passed path.
		/// </summary>
		private bool CheckPath(string path, out string errorDescription)
		{
			Format = _inputFormats.Text;

			if (string.IsNullOrEmpty(Format))
			{
				MessageBox.Show("Please select the input format", "No input format", MessageBoxButton.OK, MessageBoxImage.Warning);
				_pathToImportFile.Text = string.Empty;
			}

			errorDescription = string.Empty;

			try
			{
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

				// && binds tighter than ||, so CSV (Excel) needs .csv, XML (Passolo) needs .xml,
				// and any other format text passes this check.
				if (Format == "CSV (Excel)" && extension != ".csv" || Format == "XML (Passolo)" && extension != ".xml")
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

				// Unlike export, the file itself must exist before the path is accepted.
				if (!File.Exists(path))
				{
					errorDescription = $"File: {path} does not exist";
					return false;
				}

				var directoryName = Path.GetDirectoryName(path);

				try
				{
					if (!Directory.Exists(directoryName))
					{
						if (MessageBox.Show($"Folder {directoryName} does not exist. \nCreate ?", "Create folder", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
						{
							// Splitting on backslashes and the two-character drive check work as
							// on the export page.
							var folders = directoryName.Split(['\\'], StringSplitOptions.RemoveEmptyEntries);

							if (folders[0].Length > 2)
							{
								errorDescription = $"Path: {path} cannot be properly processed.";
								return false;
							}

							var pathAccumulate = new StringBuilder();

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
		/// An empty box or a failed check leaves PathToImportFile empty; when a reason exists it is
		/// shown.
		/// </summary>
		private void CheckPathToImportFile()
		{
			bool result = false;

			if (!string.IsNullOrEmpty(_pathToImportFile.Text))
			{
				try
				{
					result = CheckPath(_pathToImportFile.Text, out string errorDescription);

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

			PathToImportFile = result ? _pathToImportFile.Text : string.Empty;
		}

		/// <summary>
		/// Return validates the typed path; other keys only refresh the state.
		/// </summary>
		private void PathToImportFileKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CheckPathToImportFile();
			}

			CallStateChangedMethod();
		}

		/// <summary>
		/// Leaving the box validates too, so a typed path is accepted without pressing Return.
		/// </summary>
		private void PathToImportFileLostFocus(object sender, RoutedEventArgs e)
		{
			CheckPathToImportFile();
			CallStateChangedMethod();
		}
	}
}
