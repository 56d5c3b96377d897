/*
 * WPF wizard page where the user picks what to export (designer texts, the text table, catalogs),
 * an output format and a target file. The path lives in two places: the text box holds what was
 * typed, and PathToExportFile holds it only after validation passed or the save dialog supplied
 * it. Any edit to the box clears PathToExportFile again. Pressing Enter or leaving the box runs
 * CheckPath, which validates the path and can create missing folders after asking. CanContinue
 * requires all three choices.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TranslationTool
{
    public partial class Page1Export : DependantPage
    {
        /// <summary>
        /// PathToExportFile starts empty, so CanContinue stays false until a path is chosen.
        /// </summary>
        public Page1Export()
        {
            InitializeComponent();
            PathToExportFile = string.Empty;
        }

        /// <summary>
        /// The three flags read IsChecked.Value, so none of the check boxes may be left in the
        /// null, indeterminate state.
        /// </summary>
        public bool DesignerTexts => _designerTexts.IsChecked.Value;

        public bool TextTable => _textTable.IsChecked.Value;

        public bool CatalogsTable => _catalogs.IsChecked.Value;

        /// <summary>
        /// Copied from the format box text only when browsing or validating, so it can lag behind
        /// the current selection until one of those runs.
        /// </summary>
        public string Format { get; private set; }

        public string PathToExportFile { get; private set; }

        #region Methods

        private void Page1ExportIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CallStateChangedMethod();
        }

        private void DesignerTextsClick(object sender, RoutedEventArgs e)
        {
            CallStateChangedMethod();
        }

        private void TextTableClick(object sender, RoutedEventArgs e)
        {
            CallStateChangedMethod();
        }

        private void CatalogsClick(object sender, RoutedEventArgs e)
        {
            CallStateChangedMethod();
        }

        /// <summary>
        /// Changing the format clears the typed path, whose extension may no longer fit. That
        /// raises TextChanged, which also clears PathToExportFile. The null check covers the event
        /// arriving before the text box field is set.
        /// </summary>
        private void FormatsSelection(object sender, SelectionChangedEventArgs e)
        {
            if (_pathToExportFile != null)
            {
                _pathToExportFile.Text = string.Empty;
            }
            CallStateChangedMethod();
        }

        private void BrowserClick(object sender, RoutedEventArgs e)
        {
            // The format must be chosen first because it selects the dialog's extension and
            // filter: "CSV (Excel)" gives .csv, and any other format gives .xml.
            Format = _outputFormats.Text;

            if (!string.IsNullOrEmpty(Format))
            {
                var dlg = new Microsoft.Win32.SaveFileDialog
                {
                    ValidateNames = true,
                    OverwritePrompt = true
                };

                if (_outputFormats.Text == "CSV (Excel)")
                {
                    dlg.DefaultExt = ".csv";
                    dlg.Filter = "CSV (.csv)|*.csv";
                }
                else
                {
                    dlg.DefaultExt = ".xml";
                    dlg.Filter = "Microsoft XML (.xml)|*.xml";
                }
                var result = dlg.ShowDialog();
                if (result == true)
                {
                    // Setting the text raises TextChanged, which clears PathToExportFile;
                    // assigning the property afterwards is what makes the dialog's choice count as
                    // validated. Swapping these two lines would leave it empty.
                    _pathToExportFile.Text = dlg.FileName;
                    PathToExportFile = _pathToExportFile.Text;
                }
            }
            else
            {
                MessageBox.Show("Please select the output format", "No output format selected", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            CallStateChangedMethod();
        }

        /// <summary>
        /// True only when at least one content box is checked, a format is selected and a validated
        /// path is stored. For example, the text table checked and CSV selected with a typed path
        /// not yet confirmed by Enter or by leaving the box gives false.
        /// </summary>
        public override bool CanContinue()
        {
            return ((DesignerTexts || TextTable || CatalogsTable) && _outputFormats.SelectedIndex >= 0 && PathToExportFile != string.Empty);
        }

        /// <summary>
        /// Any edit invalidates the stored path until it is checked again; the tooltip mirrors the
        /// full text so a long path can be read.
        /// </summary>
        private void PathToExportFileTextChanged(object sender, TextChangedEventArgs e)
        {
            PathToExportFile = string.Empty;
            _pathToExportFile.ToolTip = _pathToExportFile.Text;
            CallStateChangedMethod();
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure, returning false with
        /// errorDescription set. True means the path is usable and its folder exists or was just
        /// created. A missing format only shows a warning and clears the box, and the checks still
        /// run on path.
        /// </summary>
        private bool CheckPath(string path, out string errorDescription)
        {
            Format = _outputFormats.Text;

            if (string.IsNullOrEmpty((Format)))
            {
                MessageBox.Show("Please select the output format", "No output format selected", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                _pathToExportFile.Text = string.Empty;
            }

            errorDescription = string.Empty;

            try
            {
                // The characters are escaped so they can sit inside a regex character class; the
                // file-name check that follows looks only at the name without its extension.
                var invalidPathChars = Regex.Escape(new string(Path.GetInvalidPathChars()));
                var containsABadCharacter = new Regex(string.Format("[{0}]+", invalidPathChars));
                var isValidPath = !containsABadCharacter.IsMatch(path);
                if (!isValidPath)
                {
                    errorDescription = "Specified path contains incorrect charackters";
                    return false;
                }

                invalidPathChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                containsABadCharacter = new Regex(string.Format("[{0}]+", invalidPathChars));
                isValidPath = !containsABadCharacter.IsMatch(Path.GetFileNameWithoutExtension(path));
                if (!isValidPath)
                {
                    errorDescription = "Specified path contains incorrect charackters";
                    return false;
                }

                var extension = Path.GetExtension(path);

                // The extension must match the format exactly and case-sensitively, so "a.CSV"
                // fails for CSV; formats other than the two named are not checked here.
                if ((Format == "CSV (Excel)" && extension != ".csv") || (Format == "XML (Passolo)" && extension != ".xml"))
                {
                    errorDescription = "Specified extension of file is incorrect";
                    return false;
                }

                var directory = new DirectoryInfo(path);

                // Both root checks are needed: DirectoryInfo resolves a relative path against the
                // current directory, so its root can exist. GetPathRoot of a relative name such as
                // "out\a.csv" is empty, and that case is rejected next.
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

                var directoryPath = Path.GetDirectoryName(path);

                try
                {
                    if (!Directory.Exists(directoryPath))
                    {
                        if (MessageBox.Show(string.Format("Folder {0} does not exist. \nCreate ?", directoryPath), "Create folder", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            //recursive folder creation

                            var segments = directoryPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                            //check the root drive letter validity on windows
                            if (segments[0].Length > 2)
                            {
                                errorDescription = string.Format("Path: {0} cannot be properly processed.", path);
                                return false;
                            }

                            // Builds the path one segment at a time and creates each missing
                            // level; for "C:\out\sub" the checks are "C:", "C:\out" and
                            // "C:\out\sub". A first segment longer than two characters, such as a
                            // server name, is rejected just above.
                            var currentFullSegment = new StringBuilder();

                            foreach (var segment in segments)
                            {

                                if (currentFullSegment.Length > 0)
                                {
                                    currentFullSegment.Append('\\');
                                }
                                currentFullSegment.Append(segment);
                                var toCheckPath = currentFullSegment.ToString();

                                if (!Directory.Exists(toCheckPath))
                                {
                                    try
                                    {
                                        Directory.CreateDirectory(toCheckPath);
                                    }
                                    catch (Exception e)
                                    {
                                        // A creation failure returns the system message, and
                                        // folders already made for earlier segments stay in place.
                                        errorDescription = e.Message;
                                        return false;
                                    }
                                }
                            }

                            return true;
                        }
                        else
                        {
                            // Declining the prompt fails validation without creating anything.
                            errorDescription = string.Format("Folder: {0} \ndoes not exist and user does not agree to create it", directoryPath);
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // Any other exception in the folder step ends up here with a generic message.
                    errorDescription = string.Format("Folder: {0} cannot be created. \n", directoryPath);
                    return false;
                }
            }
            catch (Exception)
            {
                // Exceptions from the earlier checks, such as a path DirectoryInfo cannot accept,
                // become a generic failure message.
                errorDescription = string.Format("Path: {0} cannot be properly processed.", path);
                return false;
            }
        }

        /// <summary>
        /// Validate filepath
        /// </summary>
        private void CheckPathToExportFile()
        {
            // An empty box skips validation and simply clears the stored path.
            var isValid = false;

            if (!string.IsNullOrEmpty(_pathToExportFile.Text))
            {
                try
                {
                    isValid = CheckPath(_pathToExportFile.Text, out string message);
                    // Every failure message is shown as information; a successful check leaves the
                    // message empty and shows nothing.
                    if (message != string.Empty)
                    {
                        MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            PathToExportFile = isValid ? _pathToExportFile.Text : string.Empty;
        }

        private void PathToExportFileKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return validates; other keys just report the state change.
            if (e.Key == Key.Return)
            {
                CheckPathToExportFile();
            }
            CallStateChangedMethod();
        }

        private void PathToExportFileLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box runs the same validation, even when Enter already did.
            CheckPathToExportFile();
            CallStateChangedMethod();
        }

        #endregion Methods
    }
}
