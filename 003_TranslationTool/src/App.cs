using System;
using System.Runtime.CompilerServices;
using System.Windows;
using TranslationTool.CommandLine;

namespace TranslationTool
{
    /// <summary>
    /// Entry point: with arguments the command line runs, without them the wizard (MainWindow) opens.
    /// No WPF type is touched on the command-line path, so the command line runs where WPF does not.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// The command-line arguments, read by CommandLineConsoleMain.ProcessCommands
        /// </summary>
        public static string[] Args { get; set; }

        [STAThread]
        public static int Main(string[] args)
        {
            Args = args;
            if (args.Length > 0)
            {
                return CommandLineConsoleMain.ProcessCommands();
            }

            ShowMainWindow();
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowMainWindow()
        {
            new Application { StartupUri = new Uri("src/MainWindow.xaml", UriKind.Relative) }.Run();
        }
    }
}
