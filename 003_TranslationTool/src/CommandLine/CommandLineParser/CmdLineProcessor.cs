using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Xml.XPath;
using TranslationTool.Enums;


namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Processes the command line parameters
    /// </summary>
    public class CmdLineProcessor
    {
        /// <summary>
        /// Declare local var of parameters
        /// </summary>
        private IList<CmdLineParam> _params;

        /// <summary>
        /// Processes params given to the commandline
        /// </summary>
        /// <param name="args">params given by user</param>
        public void Process(string[] args)
        {
            // Fresh definitions are built on every call. The parsed list is stored in _params only
            // after CheckLoadedParams passes. When validation throws, _params keeps its previous
            // value, which is null on the first call. Every Is* property then reports false and
            // every string property returns empty.
            var knownParams = PrepareParams();

            // parse given args into the knownParams list
            CmdLineParser.Parse(args, knownParams);

            // now check if all is correct for this library to work
            CheckLoadedParams(knownParams);
            
            // set local var
            _params = knownParams;
        }

        /// <summary>
        /// Determines if export is required - this parameter was provided to commandline
        /// </summary>
        public bool IsExport { get { return Exists(CmdLineParamIds.Export); } }

        /// <summary>
        /// Determines if resource export is required - this parameter was provided to commandline
        /// </summary>
        public bool IsResourceExport { get { return Exists(CmdLineParamIds.ExportResources); } }

        /// <summary>
        /// Determines if resource import is required - this parameter was provided to commandline
        /// </summary>
        public bool IsResourceImport { get { return Exists(CmdLineParamIds.ResourceImport); } }

        /// <summary>
        /// Determines if Database import is required - this parameter was provided to commandline
        /// </summary>
        public bool IsDatabaseImport { get { return Exists(CmdLineParamIds.Import); } }

        /// <summary>
        /// Determines if xml conversion is required - this parameter was provided to commandline
        /// </summary>
        public bool IsXmlConvert { get { return Exists(CmdLineParamIds.XmlConvert); } }

        /// <summary>
        /// Determines if Version check is required - this parameter was provided to commandline
        /// </summary>
        public bool IsVersion { get { return Exists(CmdLineParamIds.Version); } }

        /// <summary>
        /// Determines the ConnectionString in the commandline
        /// </summary>
        public string ConnectionString { get { return Value(CmdLineParamIds.ConnectionString); } }

        /// <summary>
        /// Determines the xml file in the commandline
        /// </summary>
        public string XmlFile { get { return Value(CmdLineParamIds.XmlFile); } }

        /// <summary>
        /// Determines if initial import should be performed.
        /// </summary>
        public bool IsInitDB { get { return Exists(CmdLineParamIds.InitDb); } }

        /// <summary>
        /// Determines if resource ids should be fixed.
        /// </summary>
        public bool IsFixResourceIds { get { return Exists(CmdLineParamIds.FixResourceIds); } }
        
        /// <summary>
        /// Determines if should create files of all translations.
        /// </summary>
        public bool IsCreateGeneratedXml { get { return Exists(CmdLineParamIds.CreateGeneratedXml); } }

        /// <summary>
        /// Determines if should create files of all translations missing ids.
        /// </summary>
        public bool IsCreateGeneratedAllXml { get { return Exists(CmdLineParamIds.CreateGeneratedAllXml); } }

        /// <summary>
        /// Determines the source language xml path in the commandline
        /// </summary>
        public string SourceLanguageXMLPath { get { return Value(CmdLineParamIds.SourceLanguageXMLPath); } }

        /// <summary>
        /// Determines the HTML report file path
        /// </summary>
        public string HTMLReport { get { return Value(CmdLineParamIds.HTMLReport); } }

        /// <summary>
        /// Determines if database import is missing ids.
        /// </summary>
        public bool IsMissingIds { get { return Exists(CmdLineParamIds.MissingIds); } }


        /// <summary>
        /// Determines if the database independent flag was provided
        /// </summary>
        public bool IsDatabaseIndependent { get { return Exists(CmdLineParamIds.DatabaseIndependent); } }

        /// <summary>
        /// Determines the ignored languages in the commandline
        /// </summary>
        public string IgnoreLanguages { get { return Value(CmdLineParamIds.IgnoredLanguages); } }

        /// <summary>
        /// Determines the source in the commandline
        /// </summary>
        public string Source { get { return Value(CmdLineParamIds.Source); } }

        /// <summary>
        /// Determines the xml directory in the commandline
        /// </summary>
        public string XmlDirectory { get { return Value(CmdLineParamIds.XmlDirectory); } }

        /// <summary>
        /// Determines the configFile (XML) path provided to commandline 
        /// </summary>
        public string ConfigFile { get { return Value(CmdLineParamIds.ConfigFile); } }

        /// <summary>
        /// Determines if help is required - this parameter was provided to commandline
        /// </summary>
        public bool IsHelp { get { return Exists(CmdLineParamIds.Help); } }

        /// <summary>
        /// Determines the outputformat in the commandline
        /// </summary>
        public string Output { get { return Value(CmdLineParamIds.Output); } }

        /// <summary>
        /// Determines the export file in the commandline
        /// </summary>
        public string ExportFile { get { return Value(CmdLineParamIds.ExportFile); } }

        /// <summary>
        /// Determines the version value in the commandline
        /// </summary>
        public string Version { get { return Value(CmdLineParamIds.Version); } }

        /// <summary>
        /// Determines the language in the commandline
        /// </summary>
        public string TargetLanguage { get { return Value(CmdLineParamIds.TargetLanguage); } }

        /// <summary>
        /// Returns clean dictionary of commandline param ids and their values
        /// </summary>
        /// <returns></returns>
        public Dictionary<CmdLineParamIds, string> AllParamsAndValues
        {
            // Needs a successful Process call first. _params is null until then, and Where on a
            // null source throws ArgumentNullException.
            get
            {
                // A new dictionary is built on each read, so callers may change it without
                // touching the parsed state.
                Dictionary<CmdLineParamIds, string> retVal = new Dictionary<CmdLineParamIds, string>();
                // Only parameters actually supplied on the command line are included; defined but
                // absent entries are skipped.
                foreach (CmdLineParam param in _params.Where((param) => param.Exists))
                {
                    // Indexer assignment rather than Add: if two supplied entries share an id, the
                    // later one overwrites the earlier instead of throwing.
                    retVal[param.Id] = param.Value;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Returns clean dictionary of commandline param names and their values
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> AllParamNamesAndValues
        {
            get
            {
                Dictionary<string, string> retVal = new Dictionary<string, string>();
                foreach (CmdLineParam param in _params.Where((param) => param.Exists))
                {
                    // Keyed by FoundName rather than by id; the indexer assignment lets a repeated
                    // name overwrite instead of throwing.
                    retVal[param.FoundName] = param.Value;
                }
                return retVal;
            }
        }



        #region Public methods

        /// <summary>
        /// Valids if parameter with checked id exists
        /// </summary>
        /// <param name="ids">parameter id</param>
        /// <returns>true when exists</returns>
        public bool Exists(CmdLineParamIds ids)
        {
            // perform checks
            if(_params == null || _params.Count == 0)
                return false;
            
            // return correct value
            return (Find(ids) != null);
        }

        /// <summary>
        /// Returns value of given parameter
        /// </summary>
        /// <param name="ids">parameter to be checked</param>
        /// <returns>value of the parameter</returns>
        public string Value(CmdLineParamIds ids)
        {
            // perform checks
            if (_params == null || _params.Count == 0)
                return string.Empty;

            // find the parameter first
            CmdLineParam param = Find(ids);
            // An absent parameter and one supplied with an empty value both return string.Empty
            // here; use Exists to tell them apart.
            if (param == null)
                return string.Empty;

            // return correct value
            return param.Value;
        }

        #endregion
        /// <summary>
        /// Helper function to find an existing parameter by id
        /// </summary>
        /// <param name="ids">Id to find</param>
        /// <returns>parameter object</returns>
        private CmdLineParam Find(CmdLineParamIds ids)
        {
            // Only supplied entries match, so a definition that was not given on the command line
            // counts as missing. With several entries for one id, the first supplied one in
            // PrepareParams order wins.
            return _params.FirstOrDefault((a) => a.Id==ids && a.Exists); 
        }



        /// <summary>
        /// Preparing the params definitions that will be filled in later on
        /// </summary>
        /// <returns></returns>
        private static List<CmdLineParam> PrepareParams()
        {
            // The order of this list is the order Find and both AllParam* properties walk. Each id
            // is expected once; with a duplicated id, Find returns the first supplied entry.
            var retVal = new List<CmdLineParam>();
            
            // version param id: --version
            CmdLineParam param = new CmdLineParam(CmdLineParamIds.Version, 
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            // Version is an optional-value flag, so IsVersion tells whether it was given and
            // Version returns its value or empty.
            retVal.Add(param);
            // export param id: --export
            param = new CmdLineParam(CmdLineParamIds.Export,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // resource export param id: --exportResources
            param = new CmdLineParam(CmdLineParamIds.ExportResources,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // database independent param
            param = new CmdLineParam(CmdLineParamIds.DatabaseIndependent,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // missing ids param id: --missingIds
            param = new CmdLineParam(CmdLineParamIds.MissingIds,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // html report param
            param = new CmdLineParam(CmdLineParamIds.HTMLReport,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            
            // create all xml files param id: --createGeneratedXml
            param = new CmdLineParam(CmdLineParamIds.CreateGeneratedXml,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // create all xml files have missing translation param id: --createGeneratedAllXml
            param = new CmdLineParam(CmdLineParamIds.CreateGeneratedAllXml,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);
            // source language xml path param
            param = new CmdLineParam(CmdLineParamIds.SourceLanguageXMLPath,
                                                    true,
                                                    CmdLineParam.ParamValue.Optional,
                                                    CmdLineParam.ValueAssignment.Equals,
                                                    "");
            retVal.Add(param);

            // database connectionstring param id: --connectionString
            param = new CmdLineParam(CmdLineParamIds.ConnectionString,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);
            param = new CmdLineParam(CmdLineParamIds.InitDb,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);
            
            // ignored languages param id: --ignoreLangs
            param = new CmdLineParam(CmdLineParamIds.IgnoredLanguages,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);

            // database fixResourceDll param id: --fixResourceDll
            param = new CmdLineParam(CmdLineParamIds.FixResourceIds,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);

            // dialogs xml directory param id: --xmlDir
            param = new CmdLineParam(CmdLineParamIds.XmlDirectory,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);

            // xml file param id: --xml
            param = new CmdLineParam(CmdLineParamIds.XmlFile,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);
            
            // source param id: --source
            param = new CmdLineParam(CmdLineParamIds.Source,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);
            
            
            // resourceImport param id: --resourceImport
            param = new CmdLineParam(CmdLineParamIds.ResourceImport,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.None,
                                        "");
            // Resource import and import use ValueAssignment.None, unlike the flags around them,
            // which use Equals.
            retVal.Add(param);

            // import param id: --import
            param = new CmdLineParam(CmdLineParamIds.Import,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.None,
                                        "");
            retVal.Add(param);
            
            // config file param id: --configFile
            param = new CmdLineParam(CmdLineParamIds.ConfigFile,
                                        true,
                                        CmdLineParam.ParamValue.Required,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            // The value of configFile is Required, but whether the parameter itself must appear is
            // enforced in CheckLoadedParams, and only for --export.
            retVal.Add(param);

            // identify help!
            param = new CmdLineParam(CmdLineParamIds.Help,
                                        false,
                                        CmdLineParam.ParamValue.Ignored,
                                        CmdLineParam.ValueAssignment.None,
                                        "");
            // Help takes no value (Ignored, None). Its presence alone makes CheckLoadedParams skip
            // every other check.
            retVal.Add(param);

            // output parameter: --output
            param = new CmdLineParam(CmdLineParamIds.Output,
                                        false,
                                        CmdLineParam.ParamValue.Required,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            // Output, exportFile and targetLanguage each require a value and pass false as the
            // second argument, unlike the flags above.
            retVal.Add(param);

            // exportFile parameter: --exportFile
            param = new CmdLineParam(CmdLineParamIds.ExportFile,
                                        false,
                                        CmdLineParam.ParamValue.Required,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);

            // targetLanguage parameter: --targetLanguage
            param = new CmdLineParam(CmdLineParamIds.TargetLanguage,
                                        false,
                                        CmdLineParam.ParamValue.Required,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);

            // xml convert param
            param = new CmdLineParam(CmdLineParamIds.XmlConvert,
                                        true,
                                        CmdLineParam.ParamValue.Optional,
                                        CmdLineParam.ValueAssignment.Equals,
                                        "");
            retVal.Add(param);
            return retVal;
        }

        /// <summary>
        /// Checks loaded params if if this dll library will be able to use provided settings
        /// </summary>
        /// <param name="knownParams"></param>
        private static void CheckLoadedParams(IList<CmdLineParam> knownParams)
        {
            // let's declare handy params to use
            CmdLineParam exportParam = knownParams.FirstOrDefault((a) => (a.HasName("--export") || a.HasName("-e")) && a.Exists);
            // These look-ups go by name through HasName, not by id, so each literal must match a
            // name the matching CmdLineParam answers to. A literal it does not answer to leaves
            // that variable null, and the checks below treat the parameter as absent.
            CmdLineParam importParam = knownParams.FirstOrDefault((a) => (a.HasName("--import") || a.HasName("-i")) && a.Exists);
            CmdLineParam targetLanguageParam = knownParams.FirstOrDefault((a) => (a.HasName("--targetLanguage") || a.HasName("-l")) && a.Exists);
            CmdLineParam connectionStringParam = knownParams.FirstOrDefault((a) => a.HasName("--connectionString") && a.Exists);
            CmdLineParam exportFileParam = knownParams.FirstOrDefault((a) => a.HasName("--exportFile") && a.Exists);
            CmdLineParam exportResources = knownParams.FirstOrDefault((a) => a.HasName("--exportResources") && a.Exists);
            CmdLineParam resourceImport = knownParams.FirstOrDefault((a) => (a.HasName("--resourceImport") || a.HasName("-ri")) && a.Exists);
            CmdLineParam outputParam = knownParams.FirstOrDefault((a) => (a.HasName("--output") || a.HasName("-o")) && a.Exists);
            CmdLineParam sourceParam = knownParams.FirstOrDefault((a) => a.HasName("--source") && a.Exists);
            CmdLineParam configFileParam = knownParams.FirstOrDefault((a) => a.HasName("--configFile") && a.Exists);
            CmdLineParam helpParam = knownParams.FirstOrDefault((a) => (a.HasName("--help") || a.HasName("-h") 
                                                                            || a.HasName("?")) && a.Exists);
            CmdLineParam xmlFolderParam = knownParams.FirstOrDefault((a) => a.HasName("--xmlDir") && a.Exists);
            CmdLineParam xmlFileParam = knownParams.FirstOrDefault((a) => a.HasName("--xml") && a.Exists);
            CmdLineParam initDbParam = knownParams.FirstOrDefault((a) => a.HasName("--initdb") && a.Exists);
            CmdLineParam fixResourceDll = knownParams.FirstOrDefault((a) => a.HasName("--fixResourceDll") && a.Exists);
            CmdLineParam createGeneratedXml = knownParams.FirstOrDefault((a) => a.HasName("--createGeneratedXml") && a.Exists);
            CmdLineParam createGeneratedAllXml = knownParams.FirstOrDefault((a) => a.HasName("--createGeneratedAllXml") && a.Exists);
            CmdLineParam missingIds = knownParams.FirstOrDefault((a) => a.HasName("--missingIds") && a.Exists);
            // Unless help is given, at least one mode flag must be present: export,
            // exportResources, import, resourceImport, initdb, fixResourceDll, createGeneratedXml,
            // createGeneratedAllXml, missingIds or xmlConvert. Version, databaseIndependent, HTML
            // report, source language path and ignored languages alone do not count as a mode.
            CmdLineParam xmlConvertParam = knownParams.FirstOrDefault((a) => a.HasName("-xmlConvert") && a.Exists);

            // when help is displayed, we will not check for other params...
            if (helpParam == null)
            {
                // check mandatory parameters
                if (exportParam == null && exportResources == null
                    && importParam == null && resourceImport == null
                    && initDbParam == null && fixResourceDll == null
                    && createGeneratedXml == null && createGeneratedAllXml == null && missingIds == null
                    && xmlConvertParam == null)
                {
                    // mandatory parameter is missing - we must throw exception - let the app know to display help
                    throw new CommandLineParamException(1,
                                                        "Missing mandatory parameters");
                }
                
                // let's make additional checks....eventually throwing exceptions if something is missing
                if (exportParam != null)
                {
                    // missing configFile parameter
                    if (configFileParam == null)
                    {
                        // Checks run in a fixed order and stop at the first throw, so only one
                        // problem is reported per run. Export requirements are tested before those
                        // of any other mode, and every failure uses code 1.
                        throw new CommandLineParamException(1,
                                                            "--configFile parameter must be provided when using --export flag");
                    }
                    // missing targetLanguage parameter
                    if (targetLanguageParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--targetLanguage parameter must be provided when using --export flag");
                    }
                    // missing connectionStringParam parameter
                    if (connectionStringParam == null)
                    {
                        // Only a --connectionString given on the command line satisfies this
                        // check.
                        throw new CommandLineParamException(1,
                                                            "--connectionString parameter must be provided when using --export flag");
                    }

                    // missing outputParam parameter
                    if (outputParam == null)
                    {
                        // Only presence is checked; the value is not compared against XML or CSV
                        // here.
                        throw new CommandLineParamException(1,
                                                            "--output parameter must be provided when using --export flag");
                    }
                }
                
                // Resource export needs --source and --xmlDir but, unlike --export, neither
                // --configFile nor --connectionString.
                if (exportResources != null)
                {
                    if (! (sourceParam != null))
                    {
                        throw new CommandLineParamException(1,
                                                            "--source parameter must be provided when using --exportResources flag");
                    }
                    if (xmlFolderParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--xmlDir parameter must be provided when using export feature");
                    }
                }

                if (fixResourceDll != null)
                {
                    // Both --source and --output must be present; one message covers either one
                    // missing.
                    if (! (sourceParam != null && outputParam != null))
                    {
                        throw new CommandLineParamException(1,
                                                            "--output and --source parameter must be provided when using --fixResourceDll flag");
                    }
                }

                // The two generated-XML flags share one requirement set, so either or both need
                // --source and --output.
                if (createGeneratedXml != null || createGeneratedAllXml != null)
                {
                    if (!(sourceParam != null && outputParam != null))
                    {
                        throw new CommandLineParamException(1,
                                                            "--output and --source parameter must be provided for this flag");
                    }
                }

                // Resource import needs --output and --exportFile but no connection string or
                // target language.
                if (resourceImport != null)
                {
                    // missing outputParam parameter
                    if (outputParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--output parameter must be provided when using --resourceImport flag");
                    }

                    // missing exportFile parameter
                    if (exportFileParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--exportFile parameter must be provided when using --resourceImport flag");
                    }
                }
                
                // Database import needs --exportFile plus the target language and connection
                // string; --output is not required here.
                if (importParam != null)
                {
                    // exportFile must be provided into the commandline
                    if (exportFileParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--exportFile parameter must be provided when using --import flag"
                            );
                    }
                    // missing targetLanguage parameter
                    if (targetLanguageParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--targetLanguage parameter must be provided when using --import flag");
                    }

                    // missing connectionStringParam parameter
                    if (connectionStringParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--connectionString parameter must be provided when using --import flag");
                    }
                }
                
                // Missing-ids mode needs a connection string and the --xml file, but neither
                // --source nor --output.
                if (missingIds != null)
                {
                    // missing connectionStringParam parameter
                    if (connectionStringParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--connectionString parameter must be provided when using --missingIds flag");
                    }
                    if (xmlFileParam == null)
                    {
                        throw new CommandLineParamException(1,
                                                            "--xml parameter must be provided when using --missingIds flag");
                    }
                }
                // check if initial import can be performed
                if (initDbParam != null)
                {
                    // missing connectionStringParam parameter
                    if (connectionStringParam == null)
                    {
                        // --initdb needs only the connection string.
                        throw new CommandLineParamException(1,
                                                            "--connectionString parameter must be provided when using --initdb flag");
                    }
                }

            }

        }

        /// <summary>
        /// Displays help text to provided stream
        /// </summary>
        public void DisplayHelpText(TextWriter outputStream)
        {
            // The writer is neither flushed nor disposed here; the caller owns it. The text is
            // fixed and does not read _params, so it can be written before or without Process.
            outputStream.WriteLine();
            outputStream.WriteLine();
            outputStream.WriteLine("Crm.translation tool commandline usage:");
            outputStream.WriteLine("Supported arguments:");
            outputStream.WriteLine();
            outputStream.WriteLine();
            outputStream.WriteLine("Mandatory:");
            outputStream.WriteLine("-e or --export: Export texts (text table, designer, catalogs).");
            outputStream.WriteLine("--exportResources: Export resource file texts (StringTable, Dialogs, Menus).");
            outputStream.WriteLine("--configFile: Absolute/relative path (inlcuding file name) to an XML file specifing export options.");
            outputStream.WriteLine();
            outputStream.WriteLine();
            outputStream.WriteLine("Optional for export:");
            outputStream.WriteLine("-o or --output: The output format of the file. Possible values are: XML or CSV");
            outputStream.WriteLine("--exportFile: Absolute/relative path (inlcuding file name) to export to.");
            outputStream.WriteLine("-l or --targetLanguage: The number of language to export.");
            outputStream.WriteLine();
            outputStream.WriteLine();
            outputStream.WriteLine("-? or -h or --help: Displays this message.");
            outputStream.WriteLine();
        }
    }
}
