// Placeholders for the command-line workers that issue 13 writes (export, import, resource export,
// missing ids): CommandLineConsoleMain.ProcessCommands calls them and the repository does not hold them.
// Each says that its job is not in this build yet. This file goes when issue 13 brings the workers in.
using System;
using System.Text;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;

namespace TranslationTool.CommandLine.CommandLineParser
{
    public partial class Export
    {
        public static string OutputHtmlReport
        {
            get { throw PendingWorkers.NotInBuild("--export"); }
        }

        public static ExecutionResult ExportTexts(ExportSettings settings, StringBuilder logInfo)
        {
            throw PendingWorkers.NotInBuild("--export");
        }
    }
}

namespace TranslationTool.CommandLine
{
    internal static class PendingWorkers
    {
        internal static Exception NotInBuild(string command)
        {
            return new NotImplementedException(command + " is not in this build yet.");
        }
    }

    public class ResourceExport
    {
        public ResourceExport(CmdLineProcessor processor)
        {
        }

        public static string OutputHtmlReport
        {
            get { throw PendingWorkers.NotInBuild("--exportResources"); }
        }

        public ResourceExportSettings Parse()
        {
            throw PendingWorkers.NotInBuild("--exportResources");
        }

        public ExecutionResult ExportTexts(ResourceExportSettings settings, StringBuilder logInfo, bool report)
        {
            throw PendingWorkers.NotInBuild("--exportResources / --createGeneratedXml");
        }

        public void MergeMissingItems(string sourceLanguageXmlPath, string exportFilePath)
        {
            throw PendingWorkers.NotInBuild("--createGeneratedXml");
        }

        public ExecutionResult GenerateXMLDatabase(string source, string output, StringBuilder logInfo)
        {
            throw PendingWorkers.NotInBuild("--createGeneratedAllXml");
        }
    }

    public class Import
    {
        public Import(CmdLineProcessor processor)
        {
        }

        public void LoadXmlDocument()
        {
            throw PendingWorkers.NotInBuild("--import / -xmlConvert");
        }

        public void Validate()
        {
            throw PendingWorkers.NotInBuild("--import / -xmlConvert");
        }

        public DatabaseImportSettings Parse()
        {
            throw PendingWorkers.NotInBuild("--import");
        }

        public ExecutionResult ImportStrings(DatabaseImportSettings settings, StringBuilder logInfo)
        {
            throw PendingWorkers.NotInBuild("--import");
        }

        public ExecutionResult updateXml(string exportFile, string output, string connectionString, StringBuilder logInfo)
        {
            throw PendingWorkers.NotInBuild("-xmlConvert");
        }
    }

    public class MissingTexts
    {
        public void LogMissingTexts(string xmlFile, string connectionString, StringBuilder logInfo)
        {
            throw PendingWorkers.NotInBuild("--missingIds");
        }
    }
}
