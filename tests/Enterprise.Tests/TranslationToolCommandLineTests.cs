/*
 * Drives the command-line translation tool through two entry points: CmdLineProcessor.Process,
 * which turns an argument array into properties or throws with a message, and
 * CommandLineConsoleMain.ProcessCommands, which reads the static App.Args set just before it and
 * turns the outcome into an exit code (5 for help, 1 for bad parameters, 2 for a config file
 * without DataSource, 3 for an export that fails at the database). Export settings come from a
 * temporary config file that wraps an Export fragment, read by Export in the order
 * LoadXmlDocument, optional Validate, Parse. Steps that need a database get a loopback port that
 * was free a moment before and a two-second connect timeout, so the connection fails quickly and
 * only the failure path and its log are checked.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using TranslationTool;
using TranslationTool.CommandLine;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;
using Xunit;

namespace Enterprise.Tests
{
    public class TranslationToolCommandLineTests
    {
        /// <summary>
        /// Database ORA and TablePrefix CRM are what
        /// ExportParseReadsTheConfigFileAndTheCommandLineWins expects back as DatabaseType.Ora and
        /// "CRM"; the config files place this node before Export inside TranslationTool.
        /// </summary>
        private const string DataSource =
            "<DataSource><Database>ORA</Database><ConnectionString>Data Source=crm</ConnectionString>" +
            "<TablePrefix>CRM</TablePrefix><DesignerConnectionString>Server=127.0.0.1</DesignerConnectionString></DataSource>";

        [Fact]
        public void HelpPrintsTheUsageAndExitsWithFive()
        {
            // Usage goes to Console.Out, so it is captured here; the finally restores the real
            // writer even when the exit-code assertion fails, so later tests do not write into
            // this StringWriter.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // -? asks for usage only, and ProcessCommands returns 5 for it rather than 0.
                App.Args = new[] { "-?" };
                Assert.Equal(5, CommandLineConsoleMain.ProcessCommands());
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("-e or --export: Export texts", output.ToString());
        }

        [Fact]
        public void SwitchesAndValuesAreFoundByLongAndShortNames()
        {
            var processor = new CmdLineProcessor();
            // Three forms at once: a long name with its value as the next argument, a short name
            // with '=', and a value that itself holds '=' and ';'. Only the first '=' separates
            // name from value, so the connection string stays whole, and values stay strings, so
            // -l=3 gives "3".
            processor.Process(new[] { "-e", "--configFile", "export.xml", "-l=3", "--connectionString=Server=db;Database=crm", "-o=XML" });

            Assert.True(processor.IsExport);
            Assert.False(processor.IsResourceExport);
            Assert.Equal("export.xml", processor.ConfigFile);
            Assert.Equal("3", processor.TargetLanguage);
            Assert.Equal("Server=db;Database=crm", processor.ConnectionString);
            Assert.Equal("XML", processor.Output);

            // Switches from the first call are not kept, so IsExport is false again, and an option
            // not given reads as an empty string rather than null.
            processor.Process(new[] { "--exportResources", "--source=crm.dll", "--xmlDir=xml" });

            Assert.True(processor.IsResourceExport);
            Assert.False(processor.IsExport);
            Assert.Equal("xml", processor.XmlDirectory);
            Assert.Equal(string.Empty, processor.XmlFile);
        }

        /// <summary>
        /// Each case pairs the exact message with arguments that cause it: no command switch at
        /// all, an unknown switch, a switch whose value is missing because the next argument is
        /// another switch or because it is the last argument, and --export without a target
        /// language.
        /// </summary>
        [Theory]
        [InlineData("Missing mandatory parameters", "--connectionString=x")]
        [InlineData("Unknown parameter: --exportAll", "--exportAll")]
        [InlineData("No value for command line parameter --configFile found", "--export", "--configFile", "-l=3")]
        [InlineData("No value for command line parameter --configFile found", "--export", "-l=3", "--connectionString=x", "-o=XML", "--configFile")]
        [InlineData("--targetLanguage parameter must be provided when using --export flag", "--export", "--configFile=c.xml", "--connectionString=x", "-o=XML")]
        public void ParameterErrorsSayWhichAndExitWithOne(string message, params string[] args)
        {
            // ThrowsAny, because only the message is fixed, not the exception type.
            var error = Assert.ThrowsAny<Exception>(() => new CmdLineProcessor().Process(args));
            Assert.Equal(message, error.Message);

            // The same arguments through the console entry point do not throw; the error becomes
            // exit code 1.
            App.Args = args;
            Assert.Equal(1, CommandLineConsoleMain.ProcessCommands());
        }

        [Fact]
        public void InitDbReadsItsSettingsAndFailsWithoutTheDatabase()
        {
            // Binding to port 0 lets the OS pick a free port; stopping the listener right away
            // leaves nothing listening there, so the connection attempt below cannot reach a
            // server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var processor = new CmdLineProcessor();
            // --ignoreLangs takes a comma-separated list, which Parse turns into the integers 1
            // and 3.
            processor.Process(new[] { "--initdb", "--connectionString=Server=127.0.0.1," + port + ";Connect Timeout=2", "--ignoreLangs=1,3" });
            var initializer = new DatabaseTranslationInitialize(processor);
            var settings = initializer.Parse();

            Assert.Equal(new[] { 1, 3 }, settings.IgnoreLanguageIds);
            var log = new StringBuilder();
            // SealTexts does not throw when the database cannot be reached; it returns Failure and
            // writes the exception, whose type name appears in the log.
            Assert.Equal(ExecutionResult.Failure, initializer.SealTexts(settings, log));
            Assert.Contains("SqlException", log.ToString());
        }

        [Fact]
        public void ExportParseReadsTheConfigFileAndTheCommandLineWins()
        {
            // The file says CSV and target language 2, while the command line built in
            // ParseExportConfig says -o=XML and -l=3; the asserts show the command line wins for
            // both, while BaseLanguage and AdditionalLanguages come from the file.
            var settings = ParseExportConfig(
                "<Output>CSV</Output><ExportFile>texts.xml</ExportFile>" +
                "<ItemsToExport><TextTable>true</TextTable><Designer>true</Designer></ItemsToExport>" +
                "<Languages><TargetLanguage>2</TargetLanguage><BaseLanguage>1</BaseLanguage>" +
                "<AdditionalLanguages><Language>4</Language><Language>5</Language></AdditionalLanguages></Languages>" +
                "<XML><SourceLanguage>0</SourceLanguage></XML>" +
                "<Designer><Verticals><Vertical>Application</Vertical><Vertical>Runtime</Vertical></Verticals>" +
                "<Configurations><Configuration>Base</Configuration></Configurations></Designer>" +
                "<Options><OnlyExportUsedTextTableEntries>true</OnlyExportUsedTextTableEntries></Options>", validate: true);

            Assert.Equal("XML", settings.OutputFormat);
            // A relative ExportFile is resolved against the application base directory, not the
            // temp directory that holds the config file.
            Assert.Equal(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "texts.xml")), settings.ExportFilePath);
            Assert.Equal(DatabaseType.Ora, settings.DataSourceSettings.Database);
            Assert.Equal("CRM", settings.DataSourceSettings.TablePrefix);
            // Catalogs is absent from ItemsToExport and reads as false, as the absent
            // DatabaseIndependent option does below.
            Assert.True(settings.Items.TextTable && settings.Items.DesignerItems && !settings.Items.Catalogs);
            Assert.Equal(3, settings.ExportLanguages.TargetLanguage);
            Assert.Equal(1, settings.ExportLanguages.BaseLanguage);
            Assert.Equal(new long[] { 4, 5 }, settings.ExportLanguages.AdditionalLanguages);
            // Vertical names in the file are turned into VerticalType values.
            Assert.Equal(new[] { (int)VerticalType.Application, (int)VerticalType.Runtime }, settings.DesignerSettings.Verticals);
            Assert.Equal(new[] { "Base" }, settings.DesignerSettings.ConfigurationsNames);
            Assert.True(settings.ExportOptions.OnlyExportUsedTextTableEntries);
            Assert.False(settings.ExportOptions.DatabaseIndependent);
        }

        /// <summary>
        /// Validate is not called here, so each message comes from Parse itself: a missing
        /// ExportFile or DataSource node is named alone, all items false gives a general message,
        /// Catalogs needs the XML SourceLanguage node, and Layout is refused as a vertical.
        /// </summary>
        [Theory]
        [InlineData("ExportFile", "<ItemsToExport><TextTable>true</TextTable></ItemsToExport>", true)]
        [InlineData("DataSource", "<ExportFile>t.xml</ExportFile><ItemsToExport><TextTable>true</TextTable></ItemsToExport>", false)]
        [InlineData("No item to export specified", "<ExportFile>t.xml</ExportFile><ItemsToExport><TextTable>false</TextTable></ItemsToExport>", true)]
        [InlineData("Source language node missing", "<ExportFile>t.xml</ExportFile><ItemsToExport><Catalogs>true</Catalogs></ItemsToExport>", true)]
        [InlineData("Vertical type", "<ExportFile>t.xml</ExportFile><ItemsToExport><Designer>true</Designer></ItemsToExport>" +
            "<XML><SourceLanguage>0</SourceLanguage></XML><Designer><Verticals><Vertical>Layout</Vertical></Verticals></Designer>", true)]
        public void ExportParseRefusesAnIncompleteConfigFile(string message, string export, bool withDataSource)
        {
            var error = Assert.ThrowsAny<Exception>(() => ParseExportConfig(export, withDataSource));
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void ExportRefusesAConfigFileWithoutANodeThatTheSchemaRequires()
        {
            // With validation on, the schema check runs before Parse and rejects the designer
            // fragment once its Verticals node is removed; the exception names that node.
            var error = Assert.Throws<XmlSchemaValidationException>(() => ParseExportConfig(
                DesignerExport.Replace("<Verticals><Vertical>Type</Vertical></Verticals>", string.Empty), validate: true));
            Assert.Contains("Verticals", error.Message);
        }

        [Fact]
        public void ExportWithoutTheDataSourceNodeExitsWithTwo()
        {
            var config = Path.Combine(TempDirectory(), "export.xml");
            File.WriteAllText(config, "<TranslationTool><Export><ExportFile>t.xml</ExportFile>" + DesignerExport + "</Export></TranslationTool>");

            App.Args = new[] { "--export", "--configFile=" + config, "-l=3", "-o=XML", "--connectionString=x" };
            // A config file without DataSource fails before any database work, with exit code 2.
            Assert.Equal(2, CommandLineConsoleMain.ProcessCommands());
        }

        [Fact]
        public void ExportWritesTheExportFileOfTheConfigIntoItsReportAndFailsAtTheDatabase()
        {
            var directory = TempDirectory();
            var config = Path.Combine(directory, "export.xml");
            var report = Path.Combine(directory, "report.html");
            File.WriteAllText(config, "<TranslationTool>" + DataSource + "<Export><ExportFile>" + Path.Combine(directory, "texts.xml") + "</ExportFile>"
                + DesignerExport + "</Export></TranslationTool>");

            // --htmlReport names where the report goes; the connection string points at a port
            // with no listener.
            App.Args = new[] { "--export", "--configFile=" + config, "-l=3", "-o=XML", "--htmlReport=" + report,
                "--connectionString=Server=127.0.0.1," + FreePort() + ";Connect Timeout=2" };
            // Exit code 3 marks an export that started and then failed.
            Assert.Equal(3, CommandLineConsoleMain.ProcessCommands());

            var html = File.ReadAllText(report);
            // The report line joins the -o format, the -l language and the absolute ExportFile
            // path from the config.
            Assert.Contains("XML export of language 3 to " + Path.Combine(directory, "texts.xml"), html);
            Assert.Contains("Export failed", html);
            // A failed export leaves no export file behind.
            Assert.False(File.Exists(Path.Combine(directory, "texts.xml")));
        }

        [Fact]
        public void ImportReadsTheDesignerTextsOfAnExportFileAndFailsAtTheDatabase()
        {
            var directory = TempDirectory();
            var exportFile = Path.Combine(directory, "translated.xml");
            // One text-table entry, one catalog entry and two designer entries; the second
            // designer entry has no VerticalId but a TextGrpName, and the first carries an escaped
            // PL DATA tag inside its text.
            File.WriteAllText(exportFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE pslXMLExportImport SYSTEM \"pslXMLExportImport.dtd\">"
                + "<pslXMLExportImport><pslTransList Id=\"\" Source-Language=\"de\" Target-Language=\"en\">"
                + "<Entry Id=\"T_1_17\" Origin=\"text table\" Comment=\"\" AdditionalInfo=\"\" LangNo=\"2\">Customer</Entry>"
                + "<Entry Id=\"C_5_1_0\" Origin=\"catalog\" Comment=\"5\" LangNo=\"2\" TenantNo=\"0\" Code=\"1\" ParentCode=\"0\">Red</Entry>"
                + "<Entry Id=\"D_4711\" Origin=\"\" Comment=\"\" Language=\"English\" LangNo=\"-1\" ConfigId=\"100\" TextId=\"4711\" TextGrpName=\"\" No=\"3\" "
                + "VerticalId=\"1\">Welcome&lt;PL DATA=\"\\n\"&gt;back</Entry>"
                + "<Entry Id=\"D_Start_4\" Origin=\"\" Comment=\"\" Language=\"English\" LangNo=\"-1\" ConfigId=\"101\" TextId=\"12\" TextGrpName=\"Start\" No=\"4\">It's</Entry>"
                + "</pslTransList></pslXMLExportImport>");

            var processor = new CmdLineProcessor();
            processor.Process(new[] { "--import", "--exportFile=" + exportFile, "-l=5", "--connectionString=Server=127.0.0.1," + FreePort() + ";Connect Timeout=2" });
            var importer = new Import(processor);
            importer.LoadXmlDocument();
            importer.Validate();
            var settings = importer.Parse();
            // LanguageId comes from -l as a string; LanguageName matches the Language attribute of
            // the entries.
            Assert.Equal("5", settings.LanguageId);
            Assert.Equal("English", settings.LanguageName);

            // ReadItems is static and reads the file again by path; only the two designer entries
            // come back, in file order.
            var items = Import.ReadItems(exportFile);
            // Items are joined as TextId/ConfigId/VerticalId/TextGrpName/No/Text: the missing
            // VerticalId reads as -1, the empty TextGrpName stays empty, and the PL DATA tag
            // holding \n becomes a real newline between "Welcome" and "back".
            Assert.Equal(new[] { "4711/100/1//3/Welcome\nback", "12/101/-1/Start/4/It's" },
                items.Select(item => string.Join("/", item.TextId, item.ConfigId, item.VerticalId, item.TextGrpName, item.No, item.Text)));

            var log = new StringBuilder();
            // ImportStrings, like SealTexts, reports the unreachable database through its return
            // value and the log instead of throwing.
            Assert.Equal(ExecutionResult.Failure, importer.ImportStrings(settings, log));
            Assert.Contains("SqlException", log.ToString());

            // LoadXmlDocument reads the file again on each call, so overwriting it with a bare
            // Resources root makes the next Validate fail the schema check.
            File.WriteAllText(exportFile, "<Resources/>");
            importer.LoadXmlDocument();
            Assert.Throws<XmlSchemaException>(() => importer.Validate());
        }

        /// <summary>
        /// The smallest designer export that passes Validate and Parse; three tests use it, one
        /// after removing its Verticals node.
        /// </summary>
        private const string DesignerExport =
            "<ItemsToExport><Designer>true</Designer></ItemsToExport><XML><SourceLanguage>1</SourceLanguage></XML>" +
            "<Designer><Verticals><Vertical>Type</Vertical></Verticals><Configurations><Configuration>Base</Configuration></Configurations></Designer>";

        /// <summary>
        /// A fresh directory under the temp path, unique by a new GUID and not deleted afterwards;
        /// internal so the resource tests use it too.
        /// </summary>
        internal static string TempDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// A port the OS just handed out and that no longer has a listener, as in
        /// InitDbReadsItsSettingsAndFailsWithoutTheDatabase.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes the fragment into a temporary config file, with or without DataSource, and runs
        /// Export's steps in the order they must be called: LoadXmlDocument, Validate when asked,
        /// then Parse.
        /// </summary>
        private static ExportSettings ParseExportConfig(string export, bool withDataSource = true, bool validate = false)
        {
            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(config, "<TranslationTool>" + (withDataSource ? DataSource : "") + "<Export>" + export + "</Export></TranslationTool>");
            try
            {
                var processor = new CmdLineProcessor();
                // -l=3 and -o=XML are the values the command line contributes to the parsed
                // settings.
                processor.Process(new[] { "--export", "--configFile=" + config, "-l=3", "--connectionString=x", "-o=XML" });
                var parser = new Export(processor);
                parser.LoadXmlDocument();
                if (validate)
                {
                    parser.Validate();
                }
                // The log is thrown away; only the returned settings or the exception matter.
                return parser.Parse(new StringBuilder());
            }
            finally
            {
                // The config file is deleted whether Parse returns or throws.
                File.Delete(config);
            }
        }
    }
}
