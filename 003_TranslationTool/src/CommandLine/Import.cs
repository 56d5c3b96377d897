using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;

namespace TranslationTool.CommandLine
{
    /// <summary>
    /// Imports the designer texts of a translated XML export (pslXMLExportImport, as --export writes it) into
    /// the designer database (--import), as the wizard's import from XML does (Page4Import), and converts such
    /// a file into its database-independent form (-xmlConvert)
    /// </summary>
    public class Import
    {
        #region Fields
        private readonly CmdLineProcessor _processor;
        private readonly string _exportFile;
        private XPathNavigator _configuration;
        #endregion

        #region Constructor
        public Import(CmdLineProcessor processor)
        {
            _processor = processor;
            _exportFile = processor.ExportFile;
        }
        #endregion

        #region Methods
        public void LoadXmlDocument()
        {
            // Must run before Validate and Parse, which read _configuration.
            _configuration = LoadExportFile(_exportFile).CreateNavigator();
        }

        /// <summary>
        /// Checks that the file is an XML export: a pslTransList in pslXMLExportImport
        /// </summary>
        public void Validate()
        {
            if (_configuration.SelectSingleNode("/pslXMLExportImport/pslTransList") == null)
            {
                throw new XmlSchemaException(string.Format("'{0}' is no XML export of the translation tool (pslXMLExportImport/pslTransList)", _exportFile));
            }
        }

        /// <summary>
        /// The settings of --import: the file, the designer language (--targetLanguage, a PORTAL_LANGUAGE langid)
        /// and the designer database (--connectionString); the language name is the one that the file gives
        /// </summary>
        public DatabaseImportSettings Parse()
        {
            if (!_processor.IsDatabaseImport)
            {
                throw new ArgumentException("Invalid command line arguments");
            }

            var entry = _configuration.SelectSingleNode("/pslXMLExportImport/pslTransList/Entry[starts-with(@Id, 'D_')]");
            // Uses the first designer entry's Language, or its LangNo when Language is empty, e.g.
            // Language="" and LangNo="7" gives "7". With no designer entry it is empty.
            string languageName = entry == null ? string.Empty : entry.GetAttribute("Language", string.Empty);
            return new DatabaseImportSettings
            {
                ExportFilePath = _exportFile,
                LanguageId = _processor.TargetLanguage,
                ConnectionString = _processor.ConnectionString,
                LanguageName = languageName != string.Empty || entry == null ? languageName : entry.GetAttribute("LangNo", string.Empty)
            };
        }

        /// <summary>
        /// Writes the designer texts of the file into PORTAL_TEXT_LANG (those of a custom configuration into
        /// PORTAL_TEXT_CUSTOM): a text found by its id (or, in a database-independent file, by its text group and
        /// number) is updated, else inserted; sealed texts stay as they are; texts that the database does not hold
        /// are skipped and logged
        /// </summary>
        public ExecutionResult ImportStrings(DatabaseImportSettings settings, StringBuilder logInfo)
        {
            logInfo.AppendLine("Started database import of " + settings.ExportFilePath);
            logInfo.AppendLine(string.Format("Language of the file: {0}, imported as designer language {1}", settings.LanguageName, settings.LanguageId));
            // These two steps run outside the try, so a missing file or a non-numeric language
            // throws to the caller before the database is opened.
            var items = ReadItems(settings.ExportFilePath);
            var languageId = Convert.ToInt32(settings.LanguageId);
            var skipped = new List<Designer>();
            try
            {
                // One connection and one command serve all items. An exception stops the remaining
                // items and returns Failure, while rows already written stay.
                using (var connection = new SqlConnection(settings.ConnectionString))
                {
                    SqlCommand command = connection.CreateCommand();
                    connection.Open();
                    foreach (var item in items)
                    {
                        ImportItem(command, item, languageId, skipped, logInfo);
                    }
                }
            }
            catch (Exception e)
            {
                logInfo.AppendLine(e.ToString());
                return ExecutionResult.Failure;
            }

            // Sealed texts are never added to skipped, so they count as imported.
            logInfo.AppendLine(string.Format("{0} of {1} designer texts imported", items.Count - skipped.Count, items.Count));
            foreach (var text in skipped)
            {
                logInfo.AppendLine(string.Format("Skipped: '{0}' (textGroup: {1}, no: {2})", text.LangText, text.TextGroupName, text.Nr));
            }
            return ExecutionResult.Success;
        }

        private static void ImportItem(SqlCommand command, DatabaseImportItem item, int languageId, List<Designer> skipped, StringBuilder logInfo)
        {
            var text = new Designer { LangText = item.Text, TextGroupName = item.TextGrpName, Nr = item.No, TextId = item.TextId, ConfigId = item.ConfigId };
            // An item is database-independent when it has a text group name, and custom when it
            // has a custom configuration name.
            var databaseIndependent = !String.IsNullOrEmpty(item.TextGrpName);
            var custom = !String.IsNullOrEmpty(item.CustomConfigName);
            int textId = item.TextId;
            int configId = item.ConfigId;
            if (databaseIndependent || custom)
            {
                // as the wizard: the configuration by its name, a custom configuration's texts under the custom configuration
                var configName = custom ? item.CustomConfigName : item.ConfigName;
                // ExecuteScalar returns null when no row matches.
                command.CommandText = string.Format("SELECT configid FROM PORTAL_CONFIG WHERE name = N'{0}'", Escape(configName));
                var foundConfigId = command.ExecuteScalar();
                if (foundConfigId == null)
                {
                    logInfo.AppendLine(string.Format("Configuration {0} is not present in the target database", configName));
                    skipped.Add(text);
                    return;
                }
                configId = (int)foundConfigId;
            }
            // a custom configuration's text groups are found by name alone, as the wizard finds them
            var configFilter = custom ? string.Empty : " AND configid = " + configId;
            if (databaseIndependent)
            {
                // VerticalId -1 means the entry had no VerticalId attribute, so no vertical filter
                // is applied.
                command.CommandText = item.VerticalId > -1
                    ? string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = N'{0}'{1} AND verticalid = {2}", Escape(item.TextGrpName), configFilter, item.VerticalId)
                    : string.Format("SELECT textgroupid FROM PORTAL_TEXTGROUP WHERE name = N'{0}'{1}", Escape(item.TextGrpName), configFilter);
                var textGroupId = command.ExecuteScalar();
                // Built before the null check, but run only when the text group was found.
                command.CommandText = string.Format("SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textgroupid = {0} AND nr = {1}{2}", textGroupId, item.No, configFilter);
                var foundTextId = textGroupId == null ? null : command.ExecuteScalar();
                if (foundTextId == null)
                {
                    logInfo.AppendLine(string.Format("TextGroupName {0} (no: {1}) is not present in the target database", item.TextGrpName, item.No));
                    skipped.Add(text);
                    return;
                }
                textId = (int)foundTextId;
            }

            // Sealed texts are left untouched and are not reported as skipped.
            if (custom ? Database.IsSealedTextCustom(command, textId, configId) : Database.IsSealedText(command, textId, configId))
            {
                return;
            }

            var table = custom ? "PORTAL_TEXT_CUSTOM" : "PORTAL_TEXT_LANG";
            var customFilter = custom ? " AND configid = " + configId : string.Empty;
            // Any returned row means the text already exists in this language, so it is updated
            // instead of inserted.
            command.CommandText = string.Format("SELECT textid, langid FROM {0} WHERE textid = {1} AND langid = {2}{3}", table, textId, languageId, customFilter);
            if (command.ExecuteScalar() != null)
            {
                Database.ExecuteQuery(command, string.Format("UPDATE {0} SET text = N'{1}' WHERE textid = {2} AND langid = {3}{4}",
                    table, Escape(item.Text), textId, languageId, customFilter), text, logInfo, skipped, textId);
                return;
            }

            // An insert needs the text to exist. For a custom item that means its langid -1 row
            // for the configuration; otherwise a text group entry.
            command.CommandText = custom
                ? string.Format("SELECT textid FROM PORTAL_TEXT_CUSTOM WHERE textid = {0} AND langid = -1 AND configid = {1}", textId, configId)
                : string.Format("SELECT textid FROM PORTAL_TEXTGROUP_ENTRY WHERE textid = {0}", textId);
            // For a non-custom database-independent item the check is skipped, because textId was
            // just read from PORTAL_TEXTGROUP_ENTRY.
            if ((custom || !databaseIndependent) && command.ExecuteScalar() == null)
            {
                logInfo.AppendLine(string.Format("TextId {0} is not present in the target database{1}", textId, custom ? " (PORTAL_TEXT_CUSTOM)" : string.Empty));
                skipped.Add(text);
                return;
            }
            Database.ExecuteQuery(command, string.Format("INSERT INTO {0} (textid, configid, langid, text) VALUES ({1}, {2}, {3}, N'{4}')",
                table, textId, configId, languageId, Escape(item.Text)), text, logInfo, skipped, textId);
        }

        /// <summary>
        /// Converts an XML export into its database-independent form: each designer text gets its text group
        /// and number (and vertical) from the designer database, by its text id, number and configuration id, and
        /// the id D_group_number, so that it can be imported into a database whose text ids differ. Texts the
        /// database does not hold stay as they are and are logged.
        /// </summary>
        public ExecutionResult updateXml(string exportFile, string output, string connectionString, StringBuilder logInfo)
        {
            var document = LoadExportFile(exportFile);
            var converted = 0;
            var entries = document.SelectNodes("/pslXMLExportImport/pslTransList/Entry[starts-with(@Id, 'D_')]").OfType<XmlElement>().ToList();
            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    SqlCommand command = connection.CreateCommand();
                    connection.Open();
                    foreach (var entry in entries)
                    {
                        // An entry is matched by text id, number and configuration id together. A
                        // missing or non-numeric attribute throws here, and the catch returns
                        // Failure without saving.
                        command.CommandText = "SELECT PORTAL_TEXTGROUP.name, PORTAL_TEXTGROUP_ENTRY.nr, PORTAL_TEXTGROUP.verticalid FROM PORTAL_TEXTGROUP_ENTRY "
                            + "INNER JOIN PORTAL_TEXTGROUP ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid WHERE PORTAL_TEXTGROUP_ENTRY.textid = "
                            + Convert.ToInt32(entry.GetAttribute("TextId")) + " AND PORTAL_TEXTGROUP_ENTRY.nr = " + Convert.ToInt32(entry.GetAttribute("No"))
                            + " AND PORTAL_TEXTGROUP.configid = " + Convert.ToInt32(entry.GetAttribute("ConfigId"));
                        using (var reader = command.ExecuteReader())
                        {
                            if (!reader.Read())
                            {
                                logInfo.AppendLine(string.Format("TextId {0} is not present in the database", entry.GetAttribute("TextId")));
                                continue;
                            }
                            // E.g. group "Labels" with number 5 gets Id "D_Labels_5".
                            entry.SetAttribute("Id", string.Format("D_{0}_{1}", reader[0], reader[1]));
                            entry.SetAttribute("TextGrpName", reader[0].ToString());
                            entry.SetAttribute("No", reader[1].ToString());
                            entry.SetAttribute("VerticalId", reader[2].ToString());
                            converted++;
                        }
                    }
                }
                // Written only after all entries succeed. Unmatched entries are kept unchanged.
                document.Save(output);
            }
            catch (Exception e)
            {
                logInfo.AppendLine(e.ToString());
                return ExecutionResult.Failure;
            }
            logInfo.AppendLine(string.Format("{0} of {1} designer texts converted, written to {2}", converted, entries.Count, output));
            return ExecutionResult.Success;
        }

        /// <summary>
        /// The designer texts (D_...) of an XML export, with Passolo's placeholders turned back into tabs and line breaks
        /// </summary>
        public static List<DatabaseImportItem> ReadItems(string exportFile)
        {
            // A missing TextId, ConfigId or No throws FormatException, while a missing VerticalId
            // becomes -1. E.g. "a<PL DATA=\"\\n\">b" reads as "a", newline, "b".
            return LoadExportFile(exportFile).SelectNodes("/pslXMLExportImport/pslTransList/Entry[starts-with(@Id, 'D_')]").OfType<XmlElement>().Select(entry => new DatabaseImportItem
            {
                TextId = Convert.ToInt32(entry.GetAttribute("TextId")),
                ConfigId = Convert.ToInt32(entry.GetAttribute("ConfigId")),
                ConfigName = entry.GetAttribute("ConfigName"),
                CustomConfigName = entry.GetAttribute("CustomConfigName"),
                VerticalId = entry.HasAttribute("VerticalId") ? Convert.ToInt32(entry.GetAttribute("VerticalId")) : -1,
                TextGrpName = entry.GetAttribute("TextGrpName"),
                No = Convert.ToInt32(entry.GetAttribute("No")),
                Text = entry.InnerText.Replace("<PL DATA=\"\\t\">", "\t").Replace("<PL DATA=\"\\r\">", "\r").Replace("<PL DATA=\"\\n\">", "\n")
            }).ToList();
        }

        // the export names Passolo's DTD, which need not be beside it: it is not read
        private static XmlDocument LoadExportFile(string exportFile)
        {
            // A path not found as given is tried beside the executable. A null name resolves to
            // that directory, which is not a file, so it throws.
            var path = File.Exists(exportFile) ? exportFile : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exportFile ?? string.Empty);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("Couldn't load file with path '{0}'", path), Path.GetFileName(path));
            }
            var document = new XmlDocument { XmlResolver = null };
            document.Load(path);
            return document;
        }

        private static string Escape(string value)
        {
            // Doubles quotes for the N'...' literals, e.g. "it's" becomes "it''s". The value must
            // not be null.
            return value.Replace("'", "''");
        }
        #endregion
    }
}
