/*
 * Lets the user pick one of four operations (export, import, export field help, import field help)
 * and one of two database kinds. Each Checked handler marks its box, resets the matching flag
 * properties so the last choice wins, and then calls the inherited CallStateChangedMethod.
 * CanContinue reads the boxes themselves rather than the flags, and requires one operation and one
 * database choice.
 */
using System.Windows;
using System.Windows.Controls;

namespace TranslationTool
{
    public partial class StartPage : DependantPage
    {
        public StartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All six flags start false and change only in the handlers below, so they hold the last
        /// choice made rather than a live copy of the boxes.
        /// </summary>
        public bool Export { get; private set; }
        public bool Import { get; private set; }
        public bool ExportFieldHelp { get; private set; }
        public bool ImportFieldHelp { get; private set; }
        public bool Mss { get; private set; }
        public bool Oracle { get; private set; }

        private void ExportSelectionChecked(object sender, RoutedEventArgs e)
        {
            _exportSelection.IsChecked = true;
            Export = true;
            Import = false;
            ExportFieldHelp = false;
            ImportFieldHelp = false;
            // Any operation choice enables both database boxes; no code here disables them again.
            _mss.IsEnabled = true;
            _oracle.IsEnabled = true;

            CallStateChangedMethod();
        }

        private void ImportSelectionChecked(object sender, RoutedEventArgs e)
        {
            _importSelection.IsChecked = true;
            Import = true;
            Export = false;
            ExportFieldHelp = false;
            ImportFieldHelp = false;
            _mss.IsEnabled = true;
            _oracle.IsEnabled = true;

            CallStateChangedMethod();
        }

        private void ExportFieldHelpChecked(object sender, RoutedEventArgs e)
        {
            _exportFieldHelp.IsChecked = true;
            ExportFieldHelp = true;
            ImportFieldHelp = false;
            Export = false;
            Import = false;
            _mss.IsEnabled = true;
            _oracle.IsEnabled = true;

            CallStateChangedMethod();
        }

        private void ImportFieldHelpChecked(object sender, RoutedEventArgs e)
        {
            _importFieldHelp.IsChecked = true;
            ImportFieldHelp = true;
            ExportFieldHelp = false;
            Export = false;
            Import = false;
            _mss.IsEnabled = true;
            _oracle.IsEnabled = true;

            CallStateChangedMethod();
        }

        private void MssChecked(object sender, RoutedEventArgs e)
        {
            _mss.IsChecked = true;
            // The flags keep Mss and Oracle mutually exclusive, just as the four operation flags
            // exclude each other.
            Mss = true;
            Oracle = false;

            CallStateChangedMethod();
        }

        private void OracleChecked(object sender, RoutedEventArgs e)
        {
            _oracle.IsChecked = true;
            Mss = false;
            Oracle = true;

            CallStateChangedMethod();
        }

        private void StartPageIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing or hiding the page also sends the state notification, so the current choice
            // is reported each time the page's visibility changes.
            CallStateChangedMethod();
        }

        public override bool CanContinue()
        {
            // IsChecked is a nullable bool, so .Value throws if any box is indeterminate; for
            // example Import with Oracle gives true, while Import alone gives false.
            return (_exportSelection.IsChecked.Value ||
                    _importSelection.IsChecked.Value ||
                    _exportFieldHelp.IsChecked.Value ||
                    _importFieldHelp.IsChecked.Value) &&
                   (_mss.IsChecked.Value || _oracle.IsChecked.Value);
        }
    }
}
