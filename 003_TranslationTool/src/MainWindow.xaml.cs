/*
 * Hosts a page wizard in a frame and moves the user through one of six page sequences picked on
 * the start page: export or import via CSV or XML, or export or import of field help. All pages
 * are built once as fields and reused as the user moves back and forth. Before the window loads,
 * each page is given its dependencies on earlier pages and a shared state callback. A single index
 * into the active sequence drives navigation: Next and Back adjust it, LoadPage shows the matching
 * page, and the callback enables Next when the current page allows it. Keyboard commands reuse the
 * button handlers, and exiting from the last page can save the connection settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Diagnostics;

namespace TranslationTool
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Page instances live for the whole window, so values entered on a page survive Back and
        /// Next and can be read by later pages.
        /// </summary>
        private readonly StartPage _startPage = new StartPage();
        private readonly Page1Export _page1Export = new Page1Export();
        private readonly Page2Export _page2Export = new Page2Export();
        private readonly Page3Export _page3Export = new Page3Export();
        private readonly Page3ExportToCsv _page3ExportToCsv = new Page3ExportToCsv();
        private readonly Page4Export _page4Export = new Page4Export();
        private readonly Page4ExportToCsv _page4ExportToCsv = new Page4ExportToCsv();
        private readonly Page1Import _page1Import = new Page1Import();
        private readonly Page2Import _page2Import = new Page2Import();
        private readonly Page3Import _page3Import = new Page3Import();
        private readonly Page3ImportFromCsv _page3ImportFromCsv = new Page3ImportFromCsv();
        private readonly Page4Import _page4Import = new Page4Import();
        private readonly Page4ImportFromCsv _page4ImportFromCsv = new Page4ImportFromCsv();
        private readonly Page1ExportFh _page1ExportFh = new Page1ExportFh();
        private readonly Page2ExportFh _page2ExportFh = new Page2ExportFh();
        private readonly Page1ImportFh _page1ImportFh = new Page1ImportFh();
        private readonly Page2ImportFh _page2ImportFh = new Page2ImportFh();

        /// <summary>
        /// Position in the active sequence. It starts at 0, the start page, which is element 0 of
        /// all six lists.
        /// </summary>
        private int _pageIdx;
        private readonly List<DependantPage> _exportToCsvPages;
        private readonly List<DependantPage> _exportToXmlPages;
        private readonly List<DependantPage> _importFromCsvPages;
        private readonly List<DependantPage> _importFromXmlPages;
        private readonly List<DependantPage> _exportFhPages;
        private readonly List<DependantPage> _importFhPages;
        public static RoutedCommand LeftCommand = new RoutedCommand();
        public static RoutedCommand RightCommand = new RoutedCommand();
        public static RoutedCommand ExitCommand = new RoutedCommand();

        public MainWindow()
        {
            // The four CSV and XML sequences all have five pages. They share the start page and
            // the first two pages of their direction and differ only in their last two entries.
            _exportToCsvPages = new List<DependantPage>
                                    {
                                        _startPage,
                                        _page1Export,
                                        _page2Export,
                                        _page3ExportToCsv,
                                        _page4ExportToCsv
                                    };

            _importFromCsvPages = new List<DependantPage>
                                      {
                                          _startPage,
                                          _page1Import,
                                          _page2Import,
                                          _page3ImportFromCsv,
                                          _page4ImportFromCsv
                                      };

            _exportToXmlPages = new List<DependantPage>
                                    {
                                        _startPage,
                                        _page1Export,
                                        _page2Export,
                                        _page3Export,
                                        _page4Export
                                    };

            _importFromXmlPages = new List<DependantPage>
                                      {
                                          _startPage,
                                          _page1Import,
                                          _page2Import,
                                          _page3Import,
                                          _page4Import
                                      };

            // Field-help sequences have three pages, so their last index is 2 rather than 4.
            _exportFhPages = new List<DependantPage>
                                 {
                                     _startPage,
                                     _page1ExportFh,
                                     _page2ExportFh
                                 };

            _importFhPages = new List<DependantPage>
                                 {
                                     _startPage,
                                     _page1ImportFh,
                                     _page2ImportFh
                                 };

            // Callbacks and dependencies are wired before InitializeComponent and before the first
            // Navigate, so each page already has them when it is first shown.
            _startPage.SetControlStateChangedCallback(ControlChangedCallback);
            _page1Export.SetControlStateChangedCallback(ControlChangedCallback);
            _page1ExportFh.AddPageToDependsOn(_startPage);
            _page1ExportFh.SetControlStateChangedCallback(ControlChangedCallback);
            _page2Export.AddPageToDependsOn(_startPage);
            _page2Export.AddPageToDependsOn(_page1Export);
            _page2Export.SetControlStateChangedCallback(ControlChangedCallback);
            _page2ExportFh.AddPageToDependsOn(_startPage);
            _page2ExportFh.AddPageToDependsOn(_page1ExportFh);
            _page2ExportFh.SetControlStateChangedCallback(ControlChangedCallback);
            // Pages given GrayBack can turn the Back button on or off themselves, after LoadPage
            // has set it.
            _page2ExportFh.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));
            _page3Export.AddPageToDependsOn(_page1Export);
            _page3Export.AddPageToDependsOn(_page2Export);
            _page3Export.SetControlStateChangedCallback(ControlChangedCallback);
            _page3ExportToCsv.AddPageToDependsOn(_page1Export);
            _page3ExportToCsv.AddPageToDependsOn(_page2Export);
            _page3ExportToCsv.SetControlStateChangedCallback(ControlChangedCallback);
            _page4Export.AddPageToDependsOn(_startPage);
            _page4Export.AddPageToDependsOn(_page1Export);
            _page4Export.AddPageToDependsOn(_page2Export);
            _page4Export.AddPageToDependsOn(_page3Export);
            _page4Export.SetControlStateChangedCallback(ControlChangedCallback);
            _page4Export.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));
            _page4ExportToCsv.AddPageToDependsOn(_startPage);
            _page4ExportToCsv.AddPageToDependsOn(_page1Export);
            _page4ExportToCsv.AddPageToDependsOn(_page2Export);
            // The CSV end page depends on the CSV third page rather than the XML one, matching the
            // sequence it belongs to.
            _page4ExportToCsv.AddPageToDependsOn(_page3ExportToCsv);
            _page4ExportToCsv.SetControlStateChangedCallback(ControlChangedCallback);
            _page4ExportToCsv.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));
            _page1Import.SetControlStateChangedCallback(ControlChangedCallback);
            _page1ImportFh.AddPageToDependsOn(_startPage);
            _page1ImportFh.SetControlStateChangedCallback(ControlChangedCallback);
            _page2Import.AddPageToDependsOn(_startPage);
            _page2Import.AddPageToDependsOn(_page1Import);
            _page2Import.SetControlStateChangedCallback(ControlChangedCallback);
            _page2ImportFh.AddPageToDependsOn(_startPage);
            _page2ImportFh.AddPageToDependsOn(_page1ImportFh);
            _page2ImportFh.SetControlStateChangedCallback(ControlChangedCallback);
            _page2ImportFh.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));
            _page3Import.AddPageToDependsOn(_startPage);
            _page3Import.AddPageToDependsOn(_page1Import);
            _page3Import.AddPageToDependsOn(_page2Import);
            _page3Import.SetControlStateChangedCallback(ControlChangedCallback);
            _page3ImportFromCsv.AddPageToDependsOn(_startPage);
            _page3ImportFromCsv.AddPageToDependsOn(_page1Import);
            _page3ImportFromCsv.AddPageToDependsOn(_page2Import);
            _page3ImportFromCsv.SetControlStateChangedCallback(ControlChangedCallback);
            _page4Import.AddPageToDependsOn(_startPage);
            _page4Import.AddPageToDependsOn(_page1Import);
            _page4Import.AddPageToDependsOn(_page2Import);
            _page4Import.AddPageToDependsOn(_page3Import);
            _page4Import.SetControlStateChangedCallback(ControlChangedCallback);
            _page4Import.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));
            _page4ImportFromCsv.AddPageToDependsOn(_startPage);
            _page4ImportFromCsv.AddPageToDependsOn(_page1Import);
            _page4ImportFromCsv.AddPageToDependsOn(_page2Import);
            _page4ImportFromCsv.AddPageToDependsOn(_page3ImportFromCsv);
            _page4ImportFromCsv.SetControlStateChangedCallback(ControlChangedCallback);
            _page4ImportFromCsv.SetGrayButtonDeleg(new GrayButtonDeleg(GrayBack));

            InitializeComponent();

            // Shows the executing assembly's version, read at runtime.
            _version.Text = "V " + Assembly.GetExecutingAssembly().GetName().Version;

            // Both navigation buttons start disabled; Next becomes enabled only through a page's
            // state callback.
            _buttonNext.IsEnabled = false;
            _buttonBack.IsEnabled = false;
            _exit.IsEnabled = true;
            _frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            _frame.NavigationService.Navigate(_startPage);

            // Alt+B, Alt+N and Escape go to routed commands. Their handlers re-check the button
            // state before raising a Click, so the keyboard follows the same path as the mouse.
            KeyBinding leftKey = new KeyBinding(LeftCommand, new KeyGesture(Key.B, ModifierKeys.Alt));
            KeyBinding rightKey = new KeyBinding(RightCommand, new KeyGesture(Key.N, ModifierKeys.Alt));
            KeyBinding exitKey = new KeyBinding(ExitCommand, new KeyGesture(Key.Escape));

            InputBindings.Add(leftKey);
            InputBindings.Add(rightKey);
            InputBindings.Add(exitKey);
        }

        /// <summary>
        /// The index must change before LoadPage, which reads it to choose the page.
        /// </summary>
        private void ButtonNextClick(object sender, RoutedEventArgs e)
        {
            _pageIdx++;
            LoadPage();
        }

        private void ButtonBackClick(object sender, RoutedEventArgs e)
        {
            _pageIdx--;
            LoadPage();
        }

        /// <summary>
        /// Next is enabled when the reporting page allows continuing and the index is before the
        /// last page: 4 for five-page flows, 2 for field-help flows. At index 4 in an export flow,
        /// 4 &lt; 4 is false, so Next stays off whatever CanContinue returns.
        /// </summary>
        private void ControlChangedCallback(DependantPage page)
        {
            if (_startPage.Export || _startPage.Import)
                _buttonNext.IsEnabled = page.CanContinue() && _pageIdx < _exportToCsvPages.Count - 1;

            if (_startPage.ExportFieldHelp || _startPage.ImportFieldHelp)
                _buttonNext.IsEnabled = page.CanContinue() && _pageIdx < _exportFhPages.Count - 1;
        }

        /// <summary>
        /// Handed to pages as a delegate so they can switch Back on or off directly.
        /// </summary>
        public void GrayBack(bool isActive)
        {
            _buttonBack.IsEnabled = isActive;
        }

        /// <summary>
        /// Picks the sequence from the start page mode and, for CSV or XML flows, from the format
        /// box on page 1, then shows the page at the current index. The format is reread on every
        /// step: if it reads CSV (Excel), the last two steps come from the CSV lists, and any other
        /// value uses the XML lists.
        /// </summary>
        private void LoadPage()
        {
            NavigationService navigationService = _frame.NavigationService;
            if (_startPage.Export)
            {
                navigationService.Navigate(_page1Export._outputFormats.Text == "CSV (Excel)"
                    ? _exportToCsvPages[_pageIdx]
                    : _exportToXmlPages[_pageIdx]);
            }
            if (_startPage.Import)
            {
                navigationService.Navigate(_page1Import._inputFormats.Text == "CSV (Excel)"
                    ? _importFromCsvPages[_pageIdx]
                    : _importFromXmlPages[_pageIdx]);
            }
            if(_startPage.ExportFieldHelp)
                navigationService.Navigate(_exportFhPages[_pageIdx]);

            if(_startPage.ImportFieldHelp)
                navigationService.Navigate(_importFhPages[_pageIdx]);
            // Back is enabled on every page except the start page; pages holding GrayBack may
            // change this afterwards.
            _buttonBack.IsEnabled = _pageIdx > 0;
        }

        /// <summary>
        /// Set from a page's settings when exiting from the last page.
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// Settings are saved only when the user exits from the last page of the active flow, index
        /// 4 or 2. They come from the page with the connection fields for that mode and are written
        /// only if its SaveSettings flag is set. The application shuts down in every case.
        /// </summary>
        private void ExitClick(object sender, RoutedEventArgs e)
        {
            if (((_startPage.Export || _startPage.Import) && _pageIdx == 4) ||
                ((_startPage.ExportFieldHelp || _startPage.ImportFieldHelp) && _pageIdx == 2))
            {
                if (_startPage.Export) _settings = _page2Export.GetSettings();
                if (_startPage.Import) _settings = _page2Import.GetSettings();
                if (_startPage.ExportFieldHelp) _settings = _page1ExportFh.GetSettings();
                if (_startPage.ImportFieldHelp) _settings = _page1ImportFh.GetSettings();

                // Reaching this line requires one of the four mode flags to be set, so one of the
                // assignments above has run.
                if (_settings.SaveSettings)
                    _settings.SetSettings(_startPage.Mss);
            }

            Application.Current.Shutdown();
        }

        /// <summary>
        /// Raises Back's Click only when Back is enabled and the index is above the first page.
        /// </summary>
        private void ClickBackCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (_buttonBack.IsEnabled && _pageIdx > 0)
                _buttonBack.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Raises Next's Click only when the button is enabled and the index is before the last
        /// page of the active flow, so Alt+N cannot step past the end.
        /// </summary>
        private void ClickNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (_startPage.Export || _startPage.Import)
            {
                if (_buttonNext.IsEnabled && _pageIdx < _exportToCsvPages.Count - 1)
                    _buttonNext.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            if (_startPage.ExportFieldHelp || _startPage.ImportFieldHelp)
            {
                if (_buttonNext.IsEnabled && _pageIdx < _exportFhPages.Count - 1)
                    _buttonNext.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Escape exits only when a mode is chosen and the index is 0 or the last page of that flow
        /// (4 or 2); on the pages between, it does nothing.
        /// </summary>
        private void ClickExitCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (_startPage.Export || _startPage.Import)
            {
                if (_pageIdx == 0 || _pageIdx == 4)
                    _exit.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            if (_startPage.ExportFieldHelp || _startPage.ImportFieldHelp)
            {
                if (_pageIdx == 0 || _pageIdx == 2)
                    _exit.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Climbs three parent directories from the application base directory to find a Manuals
        /// folder and hands the administrator guide PDF there to Process.Start. If a parent is
        /// missing, the folder or file is absent, or anything throws, it offers the support page
        /// instead.
        /// </summary>
        private void ManualClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var buildPath = Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory)?.ToString();
                if (buildPath != null)
                {
                    var solutionPath = Directory.GetParent(buildPath)?.ToString();
                    if (solutionPath != null)
                    {
                        var srcPath = Directory.GetParent(solutionPath)?.ToString();
                        if (srcPath != null)
                        {
                            var manualsPath = Path.Combine(srcPath, @"Manuals");
                            var documentName = $@"{manualsPath}\core_AdministratorGuide_eng.pdf";

                            if (Directory.Exists(manualsPath))
                            {
                                if (File.Exists(documentName))
                                    Process.Start(documentName);
                                else if (MessageBox.Show(
                                    $"Could not find \n{documentName}\n" +
                                    $"\nThe requested documentation can be found on Sample CRM support page at " +
                                    $"https://support.vendor.example/supportweb \n" +
                                    $"\nWould you like to visit this page?",
                                    "Documentation not found", MessageBoxButton.YesNo,
                                    MessageBoxImage.Information) == MessageBoxResult.Yes)
                                    Process.Start(@"https://support.vendor.example/supportweb");
                            }
                            else
                            {
                                if (MessageBox.Show(
                                    $"Could not find \n{documentName}\n" +
                                    $"\nThe requested documentation can be found on Sample CRM support page at " +
                                    $"https://support.vendor.example/supportweb \n" +
                                    $"\nWould you like to visit this page?",
                                    "Documentation not found", MessageBoxButton.YesNo,
                                    MessageBoxImage.Information) == MessageBoxResult.Yes)
                                    Process.Start(@"https://support.vendor.example/supportweb");
                            }
                        }
                        else
                        {
                            NavigateToSupportPage();
                        }
                    }
                    else
                    {
                        NavigateToSupportPage();
                    }
                }
                else
                {
                    NavigateToSupportPage();
                }
            }
            catch (System.Exception ex)
            {
                // The exception text is shown first, then the same support-page prompt used by the
                // other failure paths.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK,MessageBoxImage.Error);
                NavigateToSupportPage();
            }
        }

        /// <summary>
        /// The support address is passed to Process.Start only when the user answers Yes.
        /// </summary>
        private void NavigateToSupportPage()
        {
            if (MessageBox.Show(
                    $"The requested documentation can be found on Sample CRM support page at " +
                    $"https://support.vendor.example/supportweb \n" +
                    $"\nWould you like to visit this page?",
                    "Documentation", MessageBoxButton.YesNo, MessageBoxImage.Information) ==
                MessageBoxResult.Yes)
                Process.Start(@"https://support.vendor.example/supportweb");
        }
    }
}
