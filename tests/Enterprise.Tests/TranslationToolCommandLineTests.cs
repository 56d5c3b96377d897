using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TranslationTool;
using TranslationTool.CommandLine;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;
using Xunit;

namespace Enterprise.Tests
{
    public class TranslationToolCommandLineTests
    {
        private const string DataSource =
            "<DataSource><Database>ORA</Database><ConnectionString>Data Source=crm</ConnectionString>" +
            "<TablePrefix>CRM</TablePrefix><DesignerConnectionString>Server=127.0.0.1</DesignerConnectionString></DataSource>";

        [Fact]
        public void HelpPrintsTheUsageAndExitsWithFive()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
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
            processor.Process(new[] { "-e", "--configFile", "export.xml", "-l=3", "--connectionString=Server=db;Database=crm", "-o=XML" });

            Assert.True(processor.IsExport);
            Assert.False(processor.IsResourceExport);
            Assert.Equal("export.xml", processor.ConfigFile);
            Assert.Equal("3", processor.TargetLanguage);
            Assert.Equal("Server=db;Database=crm", processor.ConnectionString);
            Assert.Equal("XML", processor.Output);

            processor.Process(new[] { "--exportResources", "--source=crm.dll", "--xmlDir=xml" });

            Assert.True(processor.IsResourceExport);
            Assert.False(processor.IsExport);
            Assert.Equal("xml", processor.XmlDirectory);
            Assert.Equal(string.Empty, processor.XmlFile);
        }

        [Theory]
        [InlineData("Missing mandatory parameters", "--connectionString=x")]
        [InlineData("Unknown parameter: --exportAll", "--exportAll")]
        [InlineData("No value for command line parameter --configFile found", "--export", "--configFile", "-l=3")]
        [InlineData("--targetLanguage parameter must be provided when using --export flag", "--export", "--configFile=c.xml", "--connectionString=x", "-o=XML")]
        public void ParameterErrorsSayWhichAndExitWithOne(string message, params string[] args)
        {
            var error = Assert.ThrowsAny<Exception>(() => new CmdLineProcessor().Process(args));
            Assert.Equal(message, error.Message);

            App.Args = args;
            Assert.Equal(1, CommandLineConsoleMain.ProcessCommands());
        }

        [Fact]
        public void InitDbReadsItsSettingsAndFailsWithoutTheDatabase()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var processor = new CmdLineProcessor();
            processor.Process(new[] { "--initdb", "--connectionString=Server=127.0.0.1," + port + ";Connect Timeout=2", "--ignoreLangs=1,3" });
            var initializer = new DatabaseTranslationInitialize(processor);
            var settings = initializer.Parse();

            Assert.Equal(new[] { 1, 3 }, settings.IgnoreLanguageIds);
            var log = new StringBuilder();
            Assert.Equal(ExecutionResult.Failure, initializer.SealTexts(settings, log));
            Assert.Contains("SqlException", log.ToString());
        }

        [Fact]
        public void ExportParseReadsTheConfigFileAndTheCommandLineWins()
        {
            var settings = ParseExportConfig(
                "<Output>CSV</Output><ExportFile>texts.xml</ExportFile>" +
                "<ItemsToExport><TextTable>true</TextTable><Designer>true</Designer></ItemsToExport>" +
                "<Languages><TargetLanguage>2</TargetLanguage><BaseLanguage>1</BaseLanguage>" +
                "<AdditionalLanguages><Language>4</Language><Language>5</Language></AdditionalLanguages></Languages>" +
                "<XML><SourceLanguage>0</SourceLanguage></XML>" +
                "<Designer><Verticals><Vertical>Application</Vertical><Vertical>Runtime</Vertical></Verticals>" +
                "<Configurations><Configuration>Base</Configuration></Configurations></Designer>" +
                "<Options><OnlyExportUsedTextTableEntries>true</OnlyExportUsedTextTableEntries></Options>");

            Assert.Equal("XML", settings.OutputFormat);
            Assert.Equal(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "texts.xml")), settings.ExportFilePath);
            Assert.Equal(DatabaseType.Ora, settings.DataSourceSettings.Database);
            Assert.Equal("CRM", settings.DataSourceSettings.TablePrefix);
            Assert.True(settings.Items.TextTable && settings.Items.DesignerItems && !settings.Items.Catalogs);
            Assert.Equal(3, settings.ExportLanguages.TargetLanguage);
            Assert.Equal(1, settings.ExportLanguages.BaseLanguage);
            Assert.Equal(new long[] { 4, 5 }, settings.ExportLanguages.AdditionalLanguages);
            Assert.Equal(new[] { (int)VerticalType.Application, (int)VerticalType.Runtime }, settings.DesignerSettings.Verticals);
            Assert.Equal(new[] { "Base" }, settings.DesignerSettings.ConfigurationsNames);
            Assert.True(settings.ExportOptions.OnlyExportUsedTextTableEntries);
            Assert.False(settings.ExportOptions.DatabaseIndependent);
        }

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

        private static ExportSettings ParseExportConfig(string export, bool withDataSource = true)
        {
            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(config, "<TranslationTool>" + (withDataSource ? DataSource : "") + "<Export>" + export + "</Export></TranslationTool>");
            try
            {
                var processor = new CmdLineProcessor();
                processor.Process(new[] { "--export", "--configFile=" + config, "-l=3", "--connectionString=x", "-o=XML" });
                var parser = new Export(processor);
                parser.LoadXmlDocument();
                return parser.Parse(new StringBuilder());
            }
            finally
            {
                File.Delete(config);
            }
        }
    }
}
