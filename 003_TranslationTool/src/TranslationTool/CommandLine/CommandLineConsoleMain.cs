/*
 * Runs the console mode of the tool. It parses App.Args with CmdLineProcessor, picks one operation
 * from the parsed flags and turns that operation's ExecutionResult into a process exit code.
 * InitializeLog must run first because it creates the StringBuilder that every branch and every
 * catch block appends to, and it opens the log file in append mode. Log text is buffered in memory
 * for the whole run and written to the file once, in the finally block of ProcessCommands. The
 * exit codes assigned are 0 for success or a skipped id fix, 3 for failure and most exceptions, 4
 * for cancel or an unopenable log, 5 for help, and an ExceptionBase's own ErrorCode.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using TranslationTool.Enums;
using TranslationTool.CommandLine.CommandLineParser;

namespace TranslationTool.CommandLine
{
    public static class CommandLineConsoleMain
    {
        /// <summary>
        /// Builds the log header and opens the log writer. If any step throws, it returns false and
        /// leaves log null, and callers treat a null writer as "no file logging". logInfo is
        /// created before the try, so it is non-null even when the method fails.
        /// </summary>
        private static bool InitializeLog(out StreamWriter log, out StringBuilder logInfo)
        {
            log = null;
            logInfo = new StringBuilder();

            try
            {
                // This is the fallback location next to the executable, used when no db folder is
                // found.
                var logpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"TranslationTool.log");

                // If BaseDirectory ends with a separator, GetParent only strips it, so
                // applicationPath is the base directory itself and directoryPath is its parent.
                // For example, a base of ...\tool\bin\ leads to ...\tool\db\TranslationTool.log
                // when ...\tool\db exists.
                var applicationPath = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
                if (applicationPath != null)
                {
                    var directoryPath = Directory.GetParent(applicationPath.ToString());
                    if (directoryPath != null)
                    {
                        var logDirectoryPath = Path.Combine(directoryPath.ToString(), "db");
                        // The db folder is used only if it already exists; nothing here creates
                        // it.
                        if (Directory.Exists(logDirectoryPath))
                        {
                            logpath = Path.Combine(logDirectoryPath, @"TranslationTool.log");
                        }
                    }
                }

                // A timestamped marker separates this run's block from earlier runs in the
                // appended file.
                logInfo.AppendLine("*****" + DateTime.Now + "*****");
                var assemblyMessage = string.Format("translation tool: {0}", Assembly.GetExecutingAssembly().GetName().Version);
                logInfo.AppendLine(assemblyMessage);

                Console.WriteLine("----------------------------------------");
                Console.WriteLine(assemblyMessage);

                // Passing true appends to the file. A failure to open, such as missing write
                // permission, goes to the catch below with log still null.
                log = new StreamWriter(logpath, true);
            }
            catch (Exception e)
            {
                // The message goes to the console because there is no log file to hold it.
                Console.WriteLine(string.Format("No privileges to create log file (exception: {0})", e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the exit code. At most one operation runs, because the flags are tested in a
        /// fixed else-if order: export, resource export, resource import, database import, XML
        /// convert, init DB, fix ids, generate XML, generate all XML, missing ids. When several
        /// flags are set, only the first one in that order runs. The help check stands apart from
        /// this chain.
        /// </summary>
        public static int ProcessCommands()
        {
            var args = App.Args;
            StreamWriter log = null;
            StringBuilder logInfo = null;
            // Stays 0 when no operation flag matches. The missing-ids branch never assigns it.
            var returnValue = 0;

            try
            {
                // Must come before anything that touches logInfo, because this call creates it.
                if (!InitializeLog(out log, out logInfo))
                {
                    returnValue = 4;
                }

                var parser = new CmdLineProcessor();

                // Raw arguments are recorded before parsing, so they reach the log even if Process
                // throws.
                logInfo.AppendLine("Parsed commandline arguments:" + string.Join(" ", args));
                parser.Process(args);

                if (parser.IsHelp)
                {
                    parser.DisplayHelpText(Console.Out);
                    logInfo.AppendLine("Help was encountered. Written help to Console.Out and closing application now.");
                    returnValue = 5;
                }

                if (parser.IsExport)
                {
                    Console.WriteLine(Strings.CommandLineParseExportXml, parser.ConfigFile);
                    // ParameterParser builds the settings from the parser and also receives
                    // logInfo.
                    var exportSettings = ParameterParser.ExportSettings(parser, logInfo);
                    // The command-line connection string and target language are assigned after
                    // the settings are built, replacing whatever they held. A TargetLanguage that
                    // Convert.ToInt32 cannot convert throws, ends in the general catch and gives
                    // 3.
                    exportSettings.DataSourceSettings.DesignerConnectionString = parser.ConnectionString;
                    exportSettings.Lang = Convert.ToInt32(parser.TargetLanguage);

                    var result = Export.ExportTexts(exportSettings, logInfo);
                    // The report is written before the result is examined, so failed and cancelled
                    // exports also produce one.
                    if (!string.IsNullOrWhiteSpace(parser.HTMLReport))
                    {
                        File.WriteAllText(parser.HTMLReport, Export.OutputHtmlReport);
                    }

                    // Success maps to 0, Failure to 3 and Cancel to 4.
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineExportSuccessful);
                            logInfo.AppendLine("*****Texts are exported successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineExportFailed);
                            logInfo.AppendLine("*****Export failed*****\n");
                            returnValue = 3;
                            break;
                        case ExecutionResult.Cancel:
                            Console.WriteLine(Strings.CommandLineExportCancelled);
                            logInfo.AppendLine("*****Export cancelled*****\n");
                            returnValue = 4;
                            break;
                    }
                }
                else if (parser.IsResourceExport)
                {
                    Console.WriteLine(Strings.CommandLineParseResource, parser.Source);
                    // Settings come from ResourceExport.Parse. The call below passes true as its
                    // third argument, where the generate-XML branch passes false.
                    var exporter = new ResourceExport(parser);

                    var exportSettings = exporter.Parse();
                    var result = exporter.ExportTexts(exportSettings, logInfo, true);
                    if (!string.IsNullOrWhiteSpace(parser.HTMLReport))
                    {
                        File.WriteAllText(parser.HTMLReport, ResourceExport.OutputHtmlReport);
                    }

                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineExportSuccessful);
                            logInfo.AppendLine("*****Resource texts are exported successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineExportFailed);
                            logInfo.AppendLine("*****Resource export failed*****\n");
                            returnValue = 3;
                            break;
                        case ExecutionResult.Cancel:
                            Console.WriteLine(Strings.CommandLineExportCancelled);
                            logInfo.AppendLine("*****Resource export cancelled*****\n");
                            returnValue = 4;
                            break;
                    }
                }
                else if (parser.IsResourceImport)
                {

                    // Resource import runs in two steps: an id fix pass, whose fourth argument is
                    // the state of the fix-ids flag, and then the import itself. Success and
                    // Cancel from the fix both give 0 and both let the import run. Failure gives 3
                    // and skips the import.
                    Console.WriteLine("Trying to replace invalid Ids...");
                    var result = ResourceFix.FixIds(parser.Source, parser.Output, logInfo, parser.IsFixResourceIds);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine("*****Invalid Ids replaced successfully * ****");
                            logInfo.AppendLine("*****Invalid Ids replaced successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Cancel:
                            Console.WriteLine("*****Invalid Ids replace skipped *****");
                            logInfo.AppendLine("*****Invalid Ids replace skipped*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Process failed*****\n");
                            returnValue = 3;
                            break;
                    }
                    // The import steps must run in order: load the XML, validate it, then parse
                    // the settings. The import result then replaces returnValue.
                    if(result == ExecutionResult.Success || result == ExecutionResult.Cancel)
                    {
                        Console.WriteLine(Strings.CommandLineParseSourceResourceFile, parser.Source);
                        var importer = new ResourceImport(parser);
                        importer.LoadXmlDocument();
                        importer.Validate();
                        var importSettings = importer.Parse();
                        result = importer.ImportStrings(importSettings, logInfo, true, parser.Version);
                        switch (result)
                        {
                            case ExecutionResult.Success:
                                Console.WriteLine(Strings.CommandLineImportSuccessful);
                                logInfo.AppendLine("*****Resource texts imported successfully*****\n");
                                returnValue = 0;
                                break;
                            case ExecutionResult.Failure:
                                Console.WriteLine(Strings.CommandLineImportFailed);
                                logInfo.AppendLine("*****Resource import failed*****\n");
                                returnValue = 3;
                                break;
                        }
                    }
                }
                else if (parser.IsDatabaseImport)
                {
                    // Follows the same load, validate, parse order as resource import, but uses
                    // the Import class on ExportFile.
                    Console.WriteLine(Strings.CommandLineParseDBImportFile, parser.ExportFile);
                    var importer = new Import(parser);
                    importer.LoadXmlDocument();
                    importer.Validate();
                    var importSettings = importer.Parse();
                    var result = importer.ImportStrings(importSettings, logInfo);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Resource texts imported successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Resource import failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if (parser.IsXmlConvert)
                {
                    Console.WriteLine("Trying to Convert xmls...");
                    // Loads and validates like the database import but skips Parse. updateXml
                    // works directly from ExportFile, Output and ConnectionString.
                    var importer = new Import(parser);
                    importer.LoadXmlDocument();
                    importer.Validate();
                    var result = importer.updateXml(parser.ExportFile, parser.Output, parser.ConnectionString, logInfo);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Converted xml successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Convert xml failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if(parser.IsInitDB)
                {
                    Console.WriteLine("Sealing translated strings in designer database...");

                    // Parse throws ArgumentException when the init-DB flag or connection string is
                    // missing, and the catch below turns that into 3.
                    var initializer = new DatabaseTranslationInitialize(parser);
                    var settings = initializer.Parse();
                    var result = initializer.SealTexts(settings, logInfo);
                    switch(result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Texts were successfully sealed*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Texts sealing failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if (parser.IsFixResourceIds)
                {
                    Console.WriteLine("Trying to replace invalid Ids...");
                    // Always passes true, unlike the resource-import branch, which passes the
                    // flag's value.
                    var result = ResourceFix.FixIds(parser.Source, parser.Output, logInfo, true);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Invalid Ids replaced successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Process failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if (parser.IsCreateGeneratedXml)
                {
                    Console.WriteLine("Generating XML database...");
                    var exporter = new ResourceExport(parser);
                    // Settings are built by hand here instead of through ResourceExport.Parse,
                    // using only Source, Output and the optional source-language XML.
                    var exportSettings = new TranslationTool.CommandLine.CommandLineParser.ResourceExportSettings();
                    exportSettings.SourceFilePath = parser.Source;
                    exportSettings.ExportFilePath = parser.Output;
                    exportSettings.SourceLanguageXMLPath = parser.SourceLanguageXMLPath;
                    // The check applies only when a path was given. A missing file throws
                    // ArgumentException, which gives 3, before anything is exported.
                    if (!string.IsNullOrWhiteSpace(exportSettings.SourceLanguageXMLPath) && !File.Exists(exportSettings.SourceLanguageXMLPath))
                        throw new ArgumentException("--sourceLangXML file doesn't exist.");
                    var result = exporter.ExportTexts(exportSettings, logInfo, false);
                    // MergeMissingItems runs after the export whatever its result, and its own
                    // outcome does not affect the exit code.
                    exporter.MergeMissingItems(exportSettings.SourceLanguageXMLPath, exportSettings.ExportFilePath);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Generation completed successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Generation failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if (parser.IsCreateGeneratedAllXml)
                {
                    Console.WriteLine("Generating XML database...");
                    var exporter = new ResourceExport(parser);
                    // The whole generation happens in a single call that takes Source and Output.
                    var result = exporter.GenerateXMLDatabase(parser.Source, parser.Output, logInfo);
                    switch (result)
                    {
                        case ExecutionResult.Success:
                            Console.WriteLine(Strings.CommandLineImportSuccessful);
                            logInfo.AppendLine("*****Generation completed successfully*****\n");
                            returnValue = 0;
                            break;
                        case ExecutionResult.Failure:
                            Console.WriteLine(Strings.CommandLineImportFailed);
                            logInfo.AppendLine("*****Generation failed*****\n");
                            returnValue = 3;
                            break;
                    }
                }
                else if (parser.IsMissingIds)
                {
                    Console.WriteLine("Starting database diff...");
                    // Only writes the differences to the log and sets no exit code.
                    var missingTexts = new MissingTexts();
                    missingTexts.LogMissingTexts(parser.XmlFile, parser.ConnectionString, logInfo);
                }
            }
            catch (FileNotFoundException e)
            {
                // The catches run from specific to general. Each one writes only to the log buffer
                // and never to the console, so when no log file exists an exception leaves nothing
                // but the exit code.
                AppendLogMessage(logInfo, e.Message);
                returnValue = 3;
            }
            catch (System.Xml.Schema.XmlSchemaException e)
            {
                AppendLogMessage(logInfo, e.Message);
                returnValue = 3;
            }
            catch (ArgumentException e)
            {
                AppendLogMessage(logInfo, e.Message);
                returnValue = 3;
            }
            catch (ExceptionBase ex)
            {
                // This is the only catch that passes its own code through as the exit code. C#
                // requires it to stay above catch (Exception).
                AppendLogMessage(logInfo, ex.Message, ex.ErrorCode);
                returnValue = ex.ErrorCode;
            }
            catch (Exception e)
            {
                AppendLogMessage(logInfo, e.Message);
                returnValue = 3;
            }
            finally
            {
                // log is null when InitializeLog failed, and in that case the buffered text is
                // dropped.
                if (log != null)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    log.Write(logInfo.ToString());
                    // Close flushes the buffered writer and releases the file.
                    log.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds an exception entry. An "Error code" line comes first only for a non-zero code; for
        /// example, code 7 with message "x" gives "Error code: 7" and then "Exception: x". A null
        /// buffer writes nothing.
        /// </summary>
        private static void AppendLogMessage(StringBuilder logInfo, string message, int errorCode = 0)
        {
            if (logInfo == null)
                return;

            if (errorCode != 0)
                logInfo.AppendLine(string.Format("Error code: {0}", errorCode));
            logInfo.AppendLine("Exception: " + message);
        }
    }
}
