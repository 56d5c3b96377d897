/*
 * Exports translatable texts from the CRM text table ({prefix}_04), its catalog table
 * ({prefix}_KA) and the designer database into one XML translation list or one tab-separated CSV
 * file. ExportTexts builds a TextsExport and runs it. Run reads the CRM languages, then the
 * designer texts, then the text table and catalog values over one CRM connection, and hands the
 * lists to the matching writer. The text-table path depends on ReadDataModelFiles running first,
 * because it fills _dataModelInfos and _fieldHelpsInfos, which the readers and field-help lookups
 * use. Each text, catalog and designer list is chosen by the same option flags (with or without
 * translations, used only, no field help) and is then written and listed in the HTML report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using TranslationTool.Enums;

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// The export of the command line (--export): the texts of the text table, the catalog values and the
    /// designer texts of the target language go into the export file, XML (Passolo) or CSV (Excel), as the
    /// wizard's export (Page4Export) writes them. The HTML report lists what was exported.
    /// </summary>
    public partial class Export
    {
        /// <summary>
        /// Static, so each export replaces the report of the one before; it is set in ExportTexts'
        /// finally block, so it also holds a failed run's report.
        /// </summary>
        private static string _outputHtmlReport = string.Empty;

        /// <summary>
        /// The HTML report of the last export
        /// </summary>
        public static string OutputHtmlReport
        {
            // Empty until the first ExportTexts call, then the HTML of the latest run, whether it
            // succeeded or failed.
            get { return _outputHtmlReport; }
        }

        /// <summary>
        /// Exports the texts that the settings (Parse) ask for. A designer language that is the sub language
        /// of several ones stops the export with its own error code, as in the wizard.
        /// </summary>
        /// <param name="settings">The export settings</param>
        /// <param name="logInfo">Log output</param>
        /// <returns>Success, or Failure when the databases or the export file could not be used</returns>
        public static ExecutionResult ExportTexts(ExportSettings settings, StringBuilder logInfo)
        {
            // The report is made before the try, so the finally block can always store it, even
            // when Run throws partway and only the heading paragraph exists.
            var report = new HtmlReport("TranslationTool export");
            try
            {
                // Everything happens inside Run. The export file is written only after all lists
                // are read, so a failing query leaves no new file behind.
                new TextsExport(settings, logInfo).Run(report);
                return ExecutionResult.Success;
            }
            catch (Exception ex) when (!(ex is ExceptionBase))
            {
                // Only exceptions that are not ExceptionBase reach this point. ExceptionBase
                // exceptions pass out of ExportTexts to the caller, and the finally block still
                // stores the report.
                logInfo.AppendLine("Error: " + ex.Message);
                logInfo.AppendLine(ex.StackTrace);
                report.AddParagraph("Export failed: " + ex.Message);
                return ExecutionResult.Failure;
            }
            finally
            {
                // Runs on success, on Failure and when an ExceptionBase propagates, so
                // OutputHtmlReport always matches this call.
                _outputHtmlReport = report.ToString();
            }
        }

        /// <summary>
        /// One export run: reads the databases as Page4Export does and writes the export file
        /// </summary>
        private sealed class TextsExport
        {
            /// <summary>
            /// The hex string "100000000" parses to 0x100000000, which is 2^32 = 4294967296.
            /// NewText divides an ID_04 by it to split station and text number, the reverse of
            /// TextTableUsage.ToTextId04 (station &lt;&lt; 32 plus number).
            /// </summary>
            private static readonly long LockedRange = Convert.ToInt64(100000000.ToString(), 16);

            private readonly ExportSettings _settings;
            private readonly StringBuilder _logInfo;
            private readonly ExportSettings.Options _options;
            /// <summary>
            /// True for SQL Server, false for Oracle. It picks the connection type in
            /// OpenCrmDatabase and the LosKZ literal below.
            /// </summary>
            private readonly bool _mss;
            /// <summary>
            /// Case-insensitive, so "csv" or "Csv" also pick CSV. Any other value, including null,
            /// gives the XML export.
            /// </summary>
            private readonly bool _csv;
            private readonly string _tablePrefix;
            /// <summary>
            /// Appended to every text-table and field-help query. SQL Server compares LosKZ with
            /// the number 0 and Oracle with the literal '00'.
            /// </summary>
            private readonly string _losKz;
            /// <summary>
            /// The target language to translate into. Every exported text, catalog value and
            /// designer text carries this number as LanguageNr.
            /// </summary>
            private readonly long _languageNr;
            /// <summary>
            /// The language whose texts are listed as the base of the export. With
            /// OnlyExportTextsWithTranslations it is overridden in the constructor.
            /// </summary>
            private readonly long _baseLanguageNr;
            private readonly long _sourceLanguageNr;
            private readonly List<long> _addLangNrs;
            /// <summary>
            /// The language flagged CatBaseLang among the CRM languages, or 0 if none is flagged.
            /// It stays 0 when neither text table nor catalogs are exported.
            /// </summary>
            private long _catalogBaseLanguageNr;
            /// <summary>
            /// Starts empty so LanguageName still works for a designer-only export, where the CRM
            /// languages are never read.
            /// </summary>
            private List<LanguageTable> _crmLanguages = new List<LanguageTable>();
            private List<LanguageTable> _designerLanguages = new List<LanguageTable>();
            /// <summary>
            /// ID_04 → usage text from the data model files, filled by ReadDataModelFiles; an ID
            /// missing here has no usage.
            /// </summary>
            private Dictionary<long, string> _dataModelInfos = new Dictionary<long, string>();
            /// <summary>
            /// Null until ReadDataModelFiles runs. TextTable.AddFieldHelpInfo accepts null and then
            /// writes only "area/field" without names.
            /// </summary>
            private List<FieldHelp> _fieldHelpsInfos;

            public TextsExport(ExportSettings settings, StringBuilder logInfo)
            {
                _settings = settings;
                _logInfo = logInfo;
                _options = settings.ExportOptions;
                _mss = settings.DataSourceSettings.Database == DatabaseType.Mss;
                _csv = string.Equals(settings.OutputFormat, "CSV", StringComparison.OrdinalIgnoreCase);
                _tablePrefix = settings.DataSourceSettings.TablePrefix;
                // The same filter written as each database's own literal, so one query template
                // serves both engines.
                _losKz = _mss ? " AND LosKZ = 0" : " AND LosKZ = ('00')";
                _languageNr = settings.Lang;
                _baseLanguageNr = settings.ExportLanguages.BaseLanguage;
                // With only translated texts wanted, the base list is switched. XML uses the
                // target language itself, so the IDs read in GetTextsForXml are only the
                // translated ones. CSV reads language 0 as base.
                if (_options.OnlyExportTextsWithTranslations)
                {
                    _baseLanguageNr = _csv ? 0 : _languageNr;
                }
                // Used only in the XML export: the source text given for translation and the XML's
                // designer source language.
                _sourceLanguageNr = settings.XmlLanguages.SourceLanguage;
                _addLangNrs = settings.ExportLanguages.AdditionalLanguages;
            }

            public void Run(HtmlReport report)
            {
                var items = _settings.Items;
                // The first paragraph of the report, also present when a later step fails.
                report.AddParagraph(string.Format("{0} export of language {1} to {2} ({3})", _csv ? "CSV" : "XML", _languageNr, _settings.ExportFilePath, DateTime.Now));
                _logInfo.AppendLine("Export: Text Table - " + items.TextTable + ", Catalogs - " + items.Catalogs + ", Designer - " + items.DesignerItems);
                _logInfo.AppendLine((_csv ? "CSV" : "XML") + " as output format");
                _logInfo.AppendLine("Table prefix: " + _tablePrefix);
                _logInfo.AppendLine("Language to translate: " + _languageNr + ", base language: " + _baseLanguageNr
                    + ", additional language(s): " + string.Join("; ", _addLangNrs) + (_csv ? string.Empty : ", source language: " + _sourceLanguageNr));
                _logInfo.AppendLine(string.Format("Database independent: {0}, only texts with translations: {1}, only texts without translations: {2}, "
                    + "only used Text Table entries: {3}, exclude online field help: {4}", _options.DatabaseIndependent, _options.OnlyExportTextsWithTranslations,
                    _options.OnlyExportTextsWithoutTranslations, _options.OnlyExportUsedTextTableEntries, _options.ExcludeOnlineFieldHelp));

                // CRM languages are read only when CRM data is exported, since the designer-only
                // export may have no CRM connection string.
                if (items.TextTable || items.Catalogs)
                {
                    // LanguageTable.Tableshort is appended to the prefix to name the CRM language
                    // table. The rows are sorted by their language text.
                    var query = "SELECT ID, SpracheText, SpracheMM, KatSprache, KatBasisSprache FROM " + _tablePrefix + LanguageTable.Tableshort + " ORDER BY SpracheText ASC";
                    var connectionString = _settings.DataSourceSettings.ConnectionString;
                    _crmLanguages = _mss ? LanguageTable.GetLanguagesFromMss(connectionString, query) : LanguageTable.GetLanguagesFromOra(connectionString, query);
                    // FirstOrDefault gives 0 when no language has CatBaseLang set, and
                    // GetCatalogsForLang then never maps a language to 0.
                    _catalogBaseLanguageNr = _crmLanguages.Where(language => language.CatBaseLang).Select(language => language.LanguageNr).FirstOrDefault();
                }

                List<Designer> designer = null;
                List<TextTable> texts = null;
                List<CatalogTable> catalogs = null;
                // The designer texts are read before the CRM connection is opened, so a
                // designer-language or configuration error (PrepareDesigner throws) stops the run
                // before any CRM query.
                if (items.DesignerItems)
                {
                    PrepareDesigner();
                    designer = GetDesignerTexts();
                }
                if (items.TextTable || items.Catalogs)
                {
                    // One connection and one command serve every text-table, field-help and
                    // catalog query in turn. Each reader is closed before the next CommandText is
                    // set.
                    using (var connection = OpenCrmDatabase())
                    {
                        var command = connection.CreateCommand();
                        if (items.TextTable)
                        {
                            // It has to come before the text readers, which look up
                            // _dataModelInfos and _fieldHelpsInfos.
                            ReadDataModelFiles();
                            texts = _csv ? GetTextsForCsv(command) : GetTextsForXml(command);
                        }
                        if (items.Catalogs)
                        {
                            catalogs = _csv ? GetCatalogsForCsv(command) : GetCatalogsForXml(command);
                        }
                    }
                }

                _logInfo.AppendLine("Exporting texts to file:");
                _logInfo.AppendLine(_settings.ExportFilePath);
                if (_csv)
                {
                    // A list that was not exported stays null and each writer skips it, so the
                    // file holds only the chosen parts.
                    WriteDataToCsvFile(texts, catalogs, designer);
                }
                else
                {
                    WriteDataToXmlFile(texts, catalogs, designer);
                }

                // The report shows the same IDs as the export file, so its rows can be matched to
                // entries. Each table is added only for a part that was exported.
                var header = new[] { "Id", "Text" };
                if (texts != null)
                {
                    report.AddTable("Text table", header, texts.Select(text => new[] { TextId(text), text.Text }));
                }
                if (catalogs != null)
                {
                    report.AddTable("Catalogs", header, catalogs.Select(catalog => new[] { CatalogId(catalog), catalog.Text }));
                }
                if (designer != null)
                {
                    report.AddTable("Designer", header, designer.Select(design => new[] { DesignerId(design), design.LangText }));
                }
            }

            #region Text table

            private IDbConnection OpenCrmDatabase()
            {
                var connectionString = _settings.DataSourceSettings.ConnectionString;
                // The cast lets both connection types share one variable, and later code works
                // through IDbConnection and IDbCommand.
                var connection = _mss ? (IDbConnection)new SqlConnection(connectionString) : new OracleConnection(connectionString);
                try
                {
                    connection.Open();
                }
                catch
                {
                    // A connection that fails to open is disposed before the exception travels on
                    // to ExportTexts.
                    connection.Dispose();
                    throw;
                }
                return connection;
            }

            // the texts of one language (Text, else LongText), in the order of the database
            private List<TextTable> ReadTexts(IDbCommand command, long languageNr)
            {
                var texts = new List<TextTable>();
                // The language number and prefix go straight into the SQL string. Rows come in the
                // database's order and that order is kept in the list.
                command.CommandText = string.Format("SELECT ID_04, ID_042, Text, LongText FROM {0}_04 WHERE SpracheNr = {1}{2}", _tablePrefix, languageNr, _losKz);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var text = reader["Text"].ToString();
                        // A row with an empty Text column uses LongText, so a long-only text is
                        // exported with its long form. A null column reads as an empty string.
                        texts.Add(NewText(Convert.ToInt64(reader["ID_04"]), Convert.ToInt64(reader["ID_042"]), languageNr, text != string.Empty ? text : reader["LongText"].ToString()));
                    }
                }
                return texts;
            }

            private List<long> ReadTextIds(IDbCommand command, long languageNr)
            {
                var ids = new List<long>();
                // DISTINCT returns each ID_04 once, even when the language has several rows for
                // it.
                command.CommandText = string.Format("SELECT DISTINCT ID_04 FROM {0}_04 WHERE SpracheNr = {1}{2}", _tablePrefix, languageNr, _losKz);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(Convert.ToInt64(reader[0]));
                    }
                }
                return ids;
            }

            private List<TextTable> ReadAddLangTexts(IDbCommand command)
            {
                if (_addLangNrs.Count != 0)
                {
                    _logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for additional language(s):");
                }
                // The texts of all additional languages go into one flat list; each item's
                // LanguageNr says which language it belongs to. No additional languages gives an
                // empty list and no log line.
                return _addLangNrs.SelectMany(addLangNr => ReadTexts(command, addLangNr)).ToList();
            }

            private static TextTable NewText(long id04, long id042, long languageNr, string text)
            {
                // Splits both IDs with LockedRange. For example id04 = 4294967301 (2^32 + 5) gives
                // TextStNo 1 and TextINo 5, which TextId writes as "T_1_5". The same split applies
                // to the predecessor ID_042.
                return new TextTable
                {
                    Id04 = id04,
                    Id042 = id042,
                    TextStNo = id04 / LockedRange,
                    TextINo = id04 % LockedRange,
                    PredecessorTextStNo = id042 / LockedRange,
                    PredecessorTextINo = id042 % LockedRange,
                    LanguageNr = (int)languageNr,
                    Text = text
                };
            }

            private static Dictionary<long, TextTable> ById(IEnumerable<TextTable> texts)
            {
                var byId = new Dictionary<long, TextTable>();
                foreach (var text in texts)
                {
                    // Indexing rather than Add keeps the last text of a duplicated ID_04 instead
                    // of throwing.
                    byId[text.Id04] = text;
                }
                return byId;
            }

            private static string TextOfPredecessor(TextTable text, Dictionary<long, TextTable> texts)
            {
                // An ID_042 of 0 means no predecessor. A predecessor missing from the given map
                // also yields an empty string.
                return text.Id042 != 0 && texts.TryGetValue(text.Id042, out var predecessor) ? predecessor.Text : string.Empty;
            }

            private string DataModelInfo(long id04)
            {
                // Null, not empty, when the text has no usage, so TextTable.GetUsedTextsForLang
                // drops it under OnlyExportUsedTextTableEntries.
                return _dataModelInfos.TryGetValue(id04, out var info) ? info : null;
            }

            // the text in each additional language (empty where it has none), for the CSV columns
            private Dictionary<int, string> TextInAddLangs(long id04, List<TextTable> textsInAddLangs)
            {
                // Every additional language gets a key even without a text, so the CSV writer can
                // index TextInAddLang[(int)addLangNr] without a lookup check. When one ID has
                // several rows in a language, the last one wins.
                return _addLangNrs.ToDictionary(addLangNr => (int)addLangNr, addLangNr => textsInAddLangs
                    .Where(text => text.Id04 == id04 && text.LanguageNr == addLangNr).Select(text => text.Text).LastOrDefault() ?? string.Empty);
            }

            // the base texts that have no translation in the target language: their text (CSV: empty) is to be translated
            private List<TextTable> GetTextsWithoutTrans(List<TextTable> translated, List<TextTable> baseTexts)
            {
                // Only base texts whose ID has no row in the translated list count as
                // untranslated.
                var translatedIds = new HashSet<long>(translated.Select(text => text.Id04));
                var baseById = ById(baseTexts);
                return baseTexts.Where(baseText => !translatedIds.Contains(baseText.Id04)).Select(baseText =>
                {
                    // CSV leaves the Text cell empty for the translator and puts the base text
                    // into TextInBaseLang. XML keeps the base text as Text and passes on the
                    // base's own TextInBaseLang.
                    var text = NewText(baseText.Id04, baseText.Id042, _languageNr, _csv ? string.Empty : baseText.Text);
                    // In the XML path the base texts are textsForLang, whose TextInBaseLang is
                    // already the text of the catalog base language.
                    text.TextInBaseLang = _csv ? baseText.Text : baseText.TextInBaseLang;
                    text.TextOfPredecessor = TextOfPredecessor(baseText, baseById);
                    text.TextInAddLang = baseText.TextInAddLang;
                    text.DataModelInfo = baseText.DataModelInfo;
                    return text;
                }).ToList();
            }

            /// <summary>
            /// CSV path: every base-language text gets its predecessor, additional-language texts
            /// and usage. The target-language rows are then completed from those base texts, and
            /// the base texts missing in the target become the rows without translation.
            /// </summary>
            private List<TextTable> GetTextsForCsv(IDbCommand command)
            {
                var textsInAddLangs = ReadAddLangTexts(command);
                _logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for language: " + _languageNr);
                var baseTexts = ReadTexts(command, _baseLanguageNr);
                var baseById = ById(baseTexts);
                foreach (var text in baseTexts)
                {
                    text.TextOfPredecessor = TextOfPredecessor(text, baseById);
                    text.TextInAddLang = TextInAddLangs(text.Id04, textsInAddLangs);
                    text.DataModelInfo = DataModelInfo(text.Id04);
                }

                // These rows hold the translations themselves. Their TextInBaseLang and usage come
                // from the base text of the same ID_04 when one exists.
                var translated = ReadTexts(command, _languageNr);
                foreach (var text in translated)
                {
                    if (baseById.TryGetValue(text.Id04, out var baseText))
                    {
                        text.TextInBaseLang = baseText.Text;
                        text.DataModelInfo = baseText.DataModelInfo;
                    }
                    else
                    {
                        // A translation with no base text gets its own text as base only under
                        // OnlyExportTextsWithTranslations; otherwise the base column stays empty.
                        text.TextInBaseLang = _options.OnlyExportTextsWithTranslations ? text.Text : string.Empty;
                        text.DataModelInfo = DataModelInfo(text.Id04);
                    }
                    text.TextOfPredecessor = TextOfPredecessor(text, baseById);
                    text.TextInAddLang = TextInAddLangs(text.Id04, textsInAddLangs);
                }
                // Field help is looked up on both lists, because the rows without translation are
                // new objects that do not share FieldHelpInfo.
                GetTextsUsedForFieldHelp(command, translated);
                var withoutTranslation = GetTextsWithoutTrans(translated, baseTexts);
                GetTextsUsedForFieldHelp(command, withoutTranslation);
                // Null for the additional-language list: in CSV each text already holds all its
                // additional languages from TextInAddLangs.
                return SelectTexts(translated, withoutTranslation, null);
            }

            /// <summary>
            /// XML path: the IDs of the base language decide which texts are listed. Each one
            /// carries the source-language text to translate from, and the catalog base language's
            /// text as its base. Translated and untranslated entries are then split by whether the
            /// target language has the ID.
            /// </summary>
            private List<TextTable> GetTextsForXml(IDbCommand command)
            {
                var textsInAddLangs = ReadAddLangTexts(command);
                _logInfo.AppendLine("Exporting texts from 'TEXT TABLE' for language: " + _languageNr);
                var textsIds = ReadTextIds(command, _baseLanguageNr);
                // Read from the catalog base language, not from _baseLanguageNr, so TextInBaseLang
                // and the predecessor texts of the translated entries come from that language.
                var baseTexts = ReadTexts(command, _catalogBaseLanguageNr);
                var baseById = ById(baseTexts);
                foreach (var text in baseTexts)
                {
                    text.TextOfPredecessor = TextOfPredecessor(text, baseById);
                    text.TextInAddLang = new Dictionary<int, string>();
                    text.DataModelInfo = DataModelInfo(text.Id04);
                }

                // every text in the source language (else in the base language): Passolo translates from it
                var sourceTexts = ById(ReadTexts(command, _sourceLanguageNr));
                var baseLanguageTexts = ById(ReadTexts(command, _baseLanguageNr));
                var textsForLang = textsIds.Select(id04 =>
                {
                    sourceTexts.TryGetValue(id04, out var sourceText);
                    baseLanguageTexts.TryGetValue(id04, out var baseLanguageText);
                    // The predecessor ID also prefers the source row, then the base-language row,
                    // else 0 (no predecessor). For example an ID present only in the base language
                    // takes both its text and ID_042 from there.
                    var text = NewText(id04, sourceText?.Id042 ?? baseLanguageText?.Id042 ?? 0, _languageNr, sourceText?.Text ?? string.Empty);
                    if (text.Text == string.Empty && baseLanguageText != null)
                    {
                        text.Text = baseLanguageText.Text;
                    }
                    baseById.TryGetValue(id04, out var baseText);
                    text.TextInBaseLang = baseText?.Text ?? string.Empty;
                    // Usage comes from the catalog-base text when there is one, otherwise straight
                    // from the data model map.
                    text.DataModelInfo = baseText != null ? baseText.DataModelInfo : DataModelInfo(id04);
                    text.TextOfPredecessor = TextOfPredecessor(text, baseById);
                    text.TextInAddLang = new Dictionary<int, string>();
                    return text;
                }).ToList();

                // Only which IDs exist in the target language matters here. The entries keep the
                // source text, not the translation.
                var idsInLang = new HashSet<long>(ReadTextIds(command, _languageNr));
                var translated = textsForLang.Where(text => idsInLang.Contains(text.Id04)).ToList();
                GetTextsUsedForFieldHelp(command, translated);
                // textsForLang serves as the base list, so untranslated entries also keep the
                // source text as Text and, through ById, take predecessor texts from the same
                // list.
                var withoutTranslation = GetTextsWithoutTrans(translated, textsForLang);
                GetTextsUsedForFieldHelp(command, withoutTranslation);
                return SelectTexts(translated, withoutTranslation, textsInAddLangs);
            }

            // the texts that the options ask for; the XML gets the text of the additional language beside each
            private List<TextTable> SelectTexts(List<TextTable> translated, List<TextTable> withoutTranslation, List<TextTable> textsInAddLangsForXml)
            {
                // texts is the same list object as translated, so AddRange extends the caller's
                // translated list as well.
                var texts = translated;
                if (!_options.OnlyExportTextsWithTranslations)
                {
                    // Skipped under OnlyExportTextsWithTranslations, which leaves only the
                    // translated rows.
                    texts.AddRange(withoutTranslation);
                }
                if (_options.ExcludeOnlineFieldHelp)
                {
                    // With OnlyExportTextsWithoutTranslations the result is replaced by the
                    // untranslated list below, so field-help texts have to be removed from that
                    // list instead.
                    if (_options.OnlyExportTextsWithoutTranslations)
                    {
                        withoutTranslation = TextTable.ExcludeFieldHelp(withoutTranslation);
                    }
                    else
                    {
                        texts = TextTable.ExcludeFieldHelp(texts);
                    }
                }
                if (_options.OnlyExportTextsWithoutTranslations)
                {
                    texts = withoutTranslation;
                }
                // Only the XML path passes this list. SetTextAddLangForXml replaces each
                // TextInAddLang with at most one entry, the first matching additional-language row
                // per ID_04.
                if (textsInAddLangsForXml != null)
                {
                    TextTable.SetTextAddLangForXml(texts, textsInAddLangsForXml);
                }
                // Filtering by usage comes last, so it also applies to the untranslated-only
                // result.
                return _options.OnlyExportUsedTextTableEntries ? TextTable.GetUsedTextsForLang(texts) : texts;
            }

            // the fields whose online field help ({prefix}_FH) uses the texts
            private void GetTextsUsedForFieldHelp(IDbCommand command, List<TextTable> texts)
            {
                foreach (var text in texts)
                {
                    // A text counts for a field help when it stands in any of the three text
                    // columns; each column is a separate query.
                    foreach (var column in new[] { "ID_04", "ID_042", "ID_043" })
                    {
                        // The template keeps {0} and {1} for TextTable.GetFieldHelpInfo, which
                        // fills in the table prefix and the text's ID_04.
                        var query = "SELECT * FROM {0}_FH WHERE " + column + " = {1}" + _losKz;
                        // The command's concrete type picks the SQL Server or the Oracle overload;
                        // the shared reader logic appends each found field to FieldHelpInfo.
                        if (command is SqlCommand sqlCommand)
                        {
                            TextTable.GetFieldHelpInfo(sqlCommand, query, text, _tablePrefix, _fieldHelpsInfos);
                        }
                        else
                        {
                            TextTable.GetFieldHelpInfo((OracleCommand)command, query, text, _tablePrefix, _fieldHelpsInfos);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(text.FieldHelpInfo))
                    {
                        // The "FH: " prefix is added once per text, after all three queries, and
                        // only when something was found.
                        text.FieldHelpInfo = "FH: " + text.FieldHelpInfo;
                    }
                }
            }

            #endregion

            #region Data model files (mm_dbstr.txt, mm_fixcatno_custom.txt)

            // where the data model (mm_dbstr.txt) and the catalogs (mm_fixcatno_custom.txt) of the installation
            // (its db folder) use the texts: it goes into the Usage column
            private void ReadDataModelFiles()
            {
                // BaseDirectory ends with a separator, so GetDirectoryName yields the program
                // folder itself and GetParent its parent. For example C:\app\bin\ gives C:\app,
                // and the files are looked for in C:\app\db.
                var installFolder = Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString();
                var dbstrPath = Path.Combine(installFolder, "db", "mm_dbstr.txt");
                var fixcatPath = Path.Combine(installFolder, "db", "mm_fixcatno_custom.txt");
                // Reset on every run. ReadMmdbstrFile fills it while parsing, so without
                // mm_dbstr.txt it stays empty and field help shows only codes.
                _fieldHelpsInfos = new List<FieldHelp>();
                var fromDbstr = File.Exists(dbstrPath) ? UsedTexts(ReadMmdbstrFile(dbstrPath), "DM: ") : new Dictionary<long, string>();
                var fromFixcat = File.Exists(fixcatPath) ? UsedTexts(ReadMmfixcatnocustomFile(fixcatPath), "CAT: ") : new Dictionary<long, string>();
                foreach (var usedText in fromFixcat)
                {
                    // A text used in both files gets the catalog usage appended to its data model
                    // usage. For example "DM: Company (FI/3); " plus "CAT: Country (5/1); " gives
                    // "DM: Company (FI/3); CAT: Country (5/1); ".
                    fromDbstr[usedText.Key] = fromDbstr.TryGetValue(usedText.Key, out var info) ? info + usedText.Value : usedText.Value;
                }
                _dataModelInfos = fromDbstr;

                // Only the files that exist are named in the log. With neither present and only
                // used texts asked for, the log says so, and the export then yields no text-table
                // entries because every DataModelInfo is null.
                if (File.Exists(dbstrPath) || File.Exists(fixcatPath))
                {
                    _logInfo.AppendLine(string.Join(" and ", new[] { dbstrPath, fixcatPath }.Where(File.Exists)) + " used for export");
                }
                else if (_options.OnlyExportUsedTextTableEntries)
                {
                    _logInfo.AppendLine("'Only export used Text Table entries' was chosen but neither " + dbstrPath + " nor " + fixcatPath + " was found");
                }
            }

            private static Dictionary<long, string> UsedTexts(IEnumerable<TextTableUsage> textUsages, string prefix)
            {
                var usedTexts = new Dictionary<long, string>();
                foreach (var usage in textUsages)
                {
                    // The prefix is written only before the first usage of an ID; later usages of
                    // the same text are appended after it without a prefix.
                    usedTexts[usage.TextId04] = usedTexts.TryGetValue(usage.TextId04, out var info) ? info + usage.DataModel : prefix + usage.DataModel;
                }
                return usedTexts;
            }

            private static TextTableUsage WithTextId(TextTableUsage usage, string textIds)
            {
                // The ID comes as "{station|number}". For example "{1|5}" splits into "{1" and
                // "5}", which trims to 1 and 5. That gives TextId04 = (1 << 32) + 5 = 4294967301.
                // A missing '|' makes numbers[1] fail.
                var numbers = textIds.Split('|');
                usage.TextStatNo = Convert.ToInt32(numbers[0].TrimStart('{'));
                usage.TextINo = Convert.ToInt32(numbers[1].TrimEnd('}'));
                usage.TextId04 = usage.ToTextId04;
                // The usage text is built here, once the name, area or catalog fields are set by
                // the caller.
                usage.DataModel = usage.BuildUsage();
                return usage;
            }

            // mm_dbstr.txt lists the fields per info area ("FieldNo" format: a block per info area file) or
            // one field a line ("InfoArea" format), each with the {station|number} of its text
            private List<TextTableUsage> ReadMmdbstrFile(string path)
            {
                var allLines = File.ReadAllLines(path);
                var textUsages = new List<TextTableUsage>();
                if (allLines.Length == 0)
                {
                    return textUsages;
                }
                // With an XmlName column the text ID is no longer the last column but the one
                // before it; both formats check the header line for it.
                var xmlNamesInFile = allLines[0].Contains("XmlName");
                if (allLines[0].StartsWith("FieldNo"))
                {
                    const string separator = "------------------------------------------------------------";
                    // i + 2 keeps the three-line block header inside the array. Lines that do not
                    // start a block are skipped one by one.
                    for (var i = 0; i + 2 < allLines.Length; i++)
                    {
                        if (allLines[i] != separator || !allLines[i + 1].StartsWith("File") || allLines[i + 2] != separator)
                        {
                            continue;
                        }
                        var words = allLines[i + 1].Split(' ');
                        // The info area ID is the part after '/' of the last word written as
                        // "(x/y)". For example "(12/FI)" gives "FI", or null when no such word
                        // exists.
                        var infoAreaId = words.LastOrDefault(word => word.StartsWith("(") && word.EndsWith(")") && word.Contains("/"))?.Split('/')[1].TrimEnd(')');
                        // The name is every word between the leading "File" word and the last two
                        // words, each followed by a space, which BuildUsage trims.
                        var infoAreaName = string.Concat(words.Skip(1).Take(words.Length - 3).Select(word => word + " "));
                        // A text ID as the header's last word belongs to the info area itself and
                        // is stored with field number -1.
                        if (words[words.Length - 1].StartsWith("{"))
                        {
                            textUsages.Add(WithTextId(new TextTableUsage { InfoAreaName = infoAreaName, InfoAreaNameId = infoAreaId, FieldNo = -1 }, words[words.Length - 1]));
                        }
                        // This moves the outer loop's index past the block header and over the
                        // field lines up to the next empty line. The outer i++ then steps over
                        // that empty line.
                        for (i += 3; i < allLines.Length && allLines[i] != string.Empty; i++)
                        {
                            var fields = allLines[i].Split(';');
                            var fieldNo = Convert.ToInt32(fields[0].Trim());
                            // Every field line is recorded for the field-help names, whether or
                            // not it has a text of its own.
                            _fieldHelpsInfos.Add(new FieldHelp { Ib = infoAreaId, IbName = infoAreaName, FieldNr = fieldNo, FieldName = fields[1].Trim() });
                            var textIds = fields[fields.Length - (xmlNamesInFile ? 2 : 1)].Trim();
                            if (textIds.StartsWith("{"))
                            {
                                textUsages.Add(WithTextId(new TextTableUsage { InfoAreaName = infoAreaName, InfoAreaNameId = infoAreaId, FieldNo = fieldNo }, textIds));
                            }
                        }
                    }
                }
                if (allLines[0].StartsWith("InfoArea"))
                {
                    var lastInfoAreaName = string.Empty;
                    // Starts at index 2, so the header line and the line after it are never parsed
                    // as fields.
                    for (var i = 2; i < allLines.Length; i++)
                    {
                        var fields = allLines[i].Split(';');
                        var fieldNo = Convert.ToInt32(fields[1].Trim());
                        // A row with field number -1 is the info area itself; its name is used for
                        // the field rows that follow it.
                        if (fieldNo == -1)
                        {
                            lastInfoAreaName = fields[2].Trim();
                        }
                        _fieldHelpsInfos.Add(new FieldHelp { Ib = fields[0].Trim(), IbName = lastInfoAreaName, FieldNr = fieldNo, FieldName = fieldNo == -1 ? string.Empty : fields[2].Trim() });
                        // Info area rows (-1) keep the text ID in the last column even when the
                        // file has XmlName, which only field rows carry.
                        var textIds = fields[fields.Length - (fieldNo != -1 && xmlNamesInFile ? 2 : 1)].Trim();
                        if (textIds.StartsWith("{"))
                        {
                            textUsages.Add(WithTextId(new TextTableUsage { InfoAreaName = lastInfoAreaName, InfoAreaNameId = fields[0].Trim(), FieldNo = fieldNo }, textIds));
                        }
                    }
                }
                return textUsages;
            }

            // mm_fixcatno_custom.txt: catalog number; name; ...; code; {station|number}; ...
            private static List<TextTableUsage> ReadMmfixcatnocustomFile(string path)
            {
                var textUsages = new List<TextTableUsage>();
                var allLines = File.ReadAllLines(path);
                var lastCatalogName = string.Empty;
                // Index 1 skips the header line. Every other line needs at least three semicolon
                // columns, or the index from the end throws.
                for (var i = 1; i < allLines.Length; i++)
                {
                    var fields = allLines[i].Split(';');
                    var codeValue = fields[fields.Length - 2].Trim();
                    var codeName = fields[fields.Length - 3].Trim();
                    // An empty code column marks a catalog row rather than a value; its name in
                    // the second column is used for the value rows that follow.
                    if (codeName == string.Empty)
                    {
                        lastCatalogName = fields[1].Trim();
                    }
                    if (codeValue.StartsWith("{"))
                    {
                        textUsages.Add(WithTextId(new TextTableUsage
                        {
                            CatalogNo = Convert.ToInt32(fields[0].Trim()),
                            CatalogName = lastCatalogName,
                            CatalogCode = codeName == string.Empty ? -1 : Convert.ToInt32(codeName)
                        }, codeValue));
                    }
                }
                return textUsages;
            }

            #endregion

            #region Catalogs

            /// <summary>
            /// A catalog value is identified by catalog number, code and parent code; tenant is not
            /// part of the key.
            /// </summary>
            private static (int, int, int) CatalogKey(CatalogTable catalog)
            {
                return (catalog.CatNo, catalog.Code, catalog.ParentCode);
            }

            private List<CatalogTable> ReadCatalogs(IDbCommand command, long languageNr)
            {
                var catalogs = new List<CatalogTable>();
                // SELECT * means the columns read below must all exist in the table. Unlike the
                // text queries, there is no LosKZ filter.
                command.CommandText = "SELECT * FROM " + _tablePrefix + "_KA WHERE SpracheNr = " + languageNr;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var locked = reader["KatSperre"];
                        catalogs.Add(new CatalogTable
                        {
                            CatNo = Convert.ToInt32(reader["KatNr"]),
                            Code = Convert.ToInt32(reader["Code"]),
                            Text = reader["Text"].ToString(),
                            ExtKey = reader["ExtKey"].ToString(),
                            ParentCode = Convert.ToInt32(reader["Unterkat1"]),
                            TenantNr = Convert.ToInt32(reader["MandNr"]),
                            Description = reader["Beschreibung"].ToString(),
                            LanguageNr = (int)languageNr,
                            LockedCatalog = locked is byte[] bytes ? bytes.Length > 0 && bytes[0] != 0 : Convert.ToBoolean(locked)
                        });
                    }
                }
                return catalogs;
            }

            // the catalog values of the base language (0), with their texts in the additional languages
            private List<CatalogTable> GetCatalogsForBaseLang(IDbCommand command, List<CatalogTable> catalogsInAddLangs)
            {
                // Language 0 holds the base values of the catalogs.
                var catalogs = ReadCatalogs(command, 0);
                foreach (var catalog in catalogs)
                {
                    // The base external key moves to ExtKeyBaseLang and ExtKey is cleared, so a
                    // base value copied into another list does not pass on an external key as its
                    // own.
                    catalog.ExtKeyBaseLang = catalog.ExtKey;
                    catalog.ExtKey = null;
                    catalog.LockedCatalogInBaseLanguage = catalog.LockedCatalog;
                    catalog.TextInAddLang = TextInAddLangs(catalog, catalogsInAddLangs);
                }
                return catalogs;
            }

            private Dictionary<int, string> TextInAddLangs(CatalogTable catalog, List<CatalogTable> catalogsInAddLangs)
            {
                return _addLangNrs.ToDictionary(addLangNr => (int)addLangNr, addLangNr => catalogsInAddLangs
                    .Where(text => CatalogKey(text) == CatalogKey(catalog) && text.LanguageNr == addLangNr).Select(text => text.Text).LastOrDefault() ?? string.Empty);
            }

            // the catalog values of a language; the catalog base language keeps its values as language 0
            private List<CatalogTable> GetCatalogsForLang(IDbCommand command, List<CatalogTable> baseCatalogs, long languageNr, List<CatalogTable> catalogsInAddLangs)
            {
                // A key listed more than once uses its last base value.
                var baseByKey = baseCatalogs.GroupBy(CatalogKey).ToDictionary(group => group.Key, group => group.Last());
                // The catalog base language is stored as language 0, so its values are read from
                // there and given their real language number below. For example with catalog base
                // language 1 and target 1, readNr is 0.
                var readNr = _catalogBaseLanguageNr == languageNr ? 0 : languageNr;
                var catalogs = ReadCatalogs(command, readNr);
                foreach (var catalog in catalogs)
                {
                    baseByKey.TryGetValue(CatalogKey(catalog), out var baseCatalog);
                    catalog.LanguageNr = (int)languageNr;
                    // Read from 0, the value's own text is its base text; otherwise it is the base
                    // value's text with the same key, or empty if there is none.
                    catalog.TextInBaseLanguage = readNr == 0 ? catalog.Text : baseCatalog?.Text ?? string.Empty;
                    catalog.ExtKeyBaseLang = baseCatalog?.ExtKeyBaseLang;
                    catalog.Description = baseCatalog?.Description;
                    // A value with no base entry of the same key counts as not locked in the base
                    // language.
                    catalog.LockedCatalogInBaseLanguage = baseCatalog?.LockedCatalogInBaseLanguage ?? false;
                    catalog.TextInAddLang = TextInAddLangs(catalog, catalogsInAddLangs);
                }
                return catalogs;
            }

            private List<CatalogTable> GetCatalogsWithoutTrans(List<CatalogTable> translated, List<CatalogTable> baseCatalogs)
            {
                // The set lets every base value be checked against the translated keys in constant
                // time.
                var translatedKeys = new HashSet<(int, int, int)>(translated.Select(CatalogKey));
                return baseCatalogs.Where(baseCatalog => !translatedKeys.Contains(CatalogKey(baseCatalog))).Select(baseCatalog => new CatalogTable
                {
                    CatNo = baseCatalog.CatNo,
                    Code = baseCatalog.Code,
                    ParentCode = baseCatalog.ParentCode,
                    ExtKeyBaseLang = baseCatalog.ExtKeyBaseLang,
                    ExtKey = string.Empty,
                    TenantNr = baseCatalog.TenantNr,
                    Description = baseCatalog.Description,
                    Text = _csv ? string.Empty : baseCatalog.Text,
                    TextInBaseLanguage = _csv ? baseCatalog.Text : baseCatalog.TextInBaseLanguage,
                    LanguageNr = (int)_languageNr,
                    TextInAddLang = baseCatalog.TextInAddLang
                }).ToList();
            }

            private List<CatalogTable> SelectCatalogs(List<CatalogTable> translated, List<CatalogTable> withoutTranslation)
            {
                // Unlike SelectTexts, the untranslated-only option returns at once and the
                // translated list is not extended.
                if (_options.OnlyExportTextsWithoutTranslations)
                {
                    return withoutTranslation;
                }
                if (!_options.OnlyExportTextsWithTranslations)
                {
                    translated.AddRange(withoutTranslation);
                }
                return translated;
            }

            private List<CatalogTable> GetCatalogsForCsv(IDbCommand command)
            {
                var catalogsInAddLangs = new List<CatalogTable>();
                if (_addLangNrs.Count != 0)
                {
                    _logInfo.AppendLine("Exporting texts from 'CATALOGUE' for additional language(s):");
                    // Read before the base values, since GetCatalogsForBaseLang and
                    // GetCatalogsForLang need them to fill each value's additional-language texts.
                    catalogsInAddLangs = _addLangNrs.SelectMany(addLangNr => ReadCatalogs(command, addLangNr)).ToList();
                }
                _logInfo.AppendLine("Exporting texts from 'CATALOGUE' for language: " + _languageNr);
                var baseCatalogs = GetCatalogsForBaseLang(command, catalogsInAddLangs);
                var translated = GetCatalogsForLang(command, baseCatalogs, _languageNr, catalogsInAddLangs);
                return SelectCatalogs(translated, GetCatalogsWithoutTrans(translated, baseCatalogs));
            }

            // the XML carries the source language's text of each value (else the base language's) for Passolo
            private List<CatalogTable> GetCatalogsForXml(IDbCommand command)
            {
                _logInfo.AppendLine("Exporting texts from 'CATALOGUE' for language: " + _languageNr);
                // The XML carries no additional languages for catalogs, so an empty list is
                // passed; TextInAddLang is cleared later anyway.
                var noAddLangs = new List<CatalogTable>();
                var baseCatalogs = GetCatalogsForBaseLang(command, noAddLangs);
                var translated = GetCatalogsForLang(command, baseCatalogs, _languageNr, noAddLangs);
                // Source and base texts are keyed with the tenant as well. When a key repeats, the
                // last row's text wins.
                var sourceTexts = ReadCatalogs(command, _sourceLanguageNr).GroupBy(SourceKey).ToDictionary(group => group.Key, group => group.Last().Text);
                var baseTexts = baseCatalogs.GroupBy(SourceKey).ToDictionary(group => group.Key, group => group.Last().Text);
                foreach (var catalog in translated)
                {
                    // The source language's text comes first, then the base value's text (language
                    // 0), else empty. It replaces the translated text, so the entry offers the
                    // text to translate from.
                    if (!sourceTexts.TryGetValue(SourceKey(catalog), out var text) && !baseTexts.TryGetValue(SourceKey(catalog), out text))
                    {
                        text = string.Empty;
                    }
                    catalog.Text = text;
                    // When the target is the catalog base language, its values were read as
                    // language 0 and their base text would be their own; the base column then
                    // shows the source text.
                    if (_catalogBaseLanguageNr == _languageNr)
                    {
                        catalog.TextInBaseLanguage = text;
                    }
                    catalog.TextInAddLang = null;
                }
                // Untranslated values are those the source language has and the target lacks, not
                // those of the base language.
                var catalogsForSourceLang = GetCatalogsForLang(command, baseCatalogs, _sourceLanguageNr, noAddLangs);
                return SelectCatalogs(translated, GetCatalogsWithoutTrans(translated, catalogsForSourceLang));
            }

            private static (int, int, int, int) SourceKey(CatalogTable catalog)
            {
                return (catalog.CatNo, catalog.Code, catalog.ParentCode, catalog.TenantNr);
            }

            #endregion

            #region Designer

            private LanguageTable DesignerLanguage(long languageNr)
            {
                var language = _designerLanguages.FirstOrDefault(designerLanguage => designerLanguage.LanguageNr == languageNr);
                if (language == null)
                {
                    // A target, source or additional language without a designer language stops
                    // the export with this message.
                    throw new Exception(string.Format("Language {0} is no language of the designer database (PORTAL_LANGUAGE.mmsublanguage)", languageNr));
                }
                return language;
            }

            // the designer languages of the target, source and additional languages, and the ids of the configurations
            private void PrepareDesigner()
            {
                var designerSettings = _settings.DesignerSettings;
                var connectionString = _settings.DataSourceSettings.DesignerConnectionString;
                // Only designer languages with a sub-language are loaded, so a CRM language number
                // without a designer counterpart is missing and DesignerLanguage throws for it.
                _designerLanguages = LanguageTable.GetLanguages(connectionString, "SELECT langid, name, mmsublanguage FROM PORTAL_LANGUAGE WHERE mmsublanguage IS NOT NULL ORDER BY name ASC");
                // The sub-language check runs only for a designer-only export, before any language
                // is mapped.
                if (!_settings.Items.TextTable && !_settings.Items.Catalogs)
                {
                    Designer.CheckSubLanguages(_designerLanguages, _languageNr.ToString(), _addLangNrs.Select(addLangNr => addLangNr.ToString()).ToList());
                }
                designerSettings.LanguageId = DesignerLanguage(_languageNr).LangId;
                // CSV needs no source language, so its ID stays 0 and the source language is never
                // looked up.
                designerSettings.SourceLanguageId = _csv ? 0 : DesignerLanguage(_sourceLanguageNr).LangId;
                designerSettings.AdditionalLanguages = _addLangNrs.Select(DesignerLanguage).ToList();
                // Only the configurations named in the settings are kept, keyed by configid; a
                // configuration name absent from the database is dropped without a message.
                designerSettings.Configurations = Designer.GetConfigurations(connectionString, "SELECT configid, name FROM PORTAL_CONFIG ORDER BY name ASC", true)
                    .Where(configuration => designerSettings.ConfigurationsNames.Contains(configuration.Value)).ToDictionary(configuration => configuration.Key, configuration => configuration.Value);
                if (designerSettings.Configurations.Count == 0)
                {
                    throw new Exception("None of the designer configurations (" + string.Join(", ", designerSettings.ConfigurationsNames) + ") is in the designer database");
                }
                _logInfo.AppendLine("Designer configuration(s): " + string.Join("; ", designerSettings.Configurations.Select(configuration => configuration.Value + "(" + configuration.Key + ")")));
            }

            private List<Designer> GetDesignerTexts()
            {
                var designerSettings = _settings.DesignerSettings;
                var connectionString = _settings.DataSourceSettings.DesignerConnectionString;
                _logInfo.AppendLine("Exporting texts from 'DESIGNER' for language: " + _languageNr);
                if (_csv)
                {
                    // Web usage counts are read only where the usage table exists; otherwise the
                    // empty list makes every Count -1.
                    var textsUsedInWeb = Designer.PortalApplicationTextUsageExists(connectionString) ? Designer.GetTextGroupIds(connectionString) : new List<Designer.UsageWeb>();
                    var texts = GetDesignerTexts(designerSettings.LanguageId, textsUsedInWeb);
                    if (_options.OnlyExportTextsWithoutTranslations)
                    {
                        // Exactly empty counts as untranslated, while the with-translations filter
                        // trims first, so a text of only spaces passes neither filter.
                        return texts.Where(text => text.LangText == string.Empty).ToList();
                    }
                    return _options.OnlyExportTextsWithTranslations ? texts.Where(text => text.LangText.Trim() != string.Empty).ToList() : texts;
                }

                // the XML carries the texts of the source language, for those of the target language that the options ask for
                var targetTexts = GetDesignerTexts(designerSettings.LanguageId, new List<Designer.UsageWeb>());
                var sourceTexts = GetDesignerTexts(designerSettings.SourceLanguageId, new List<Designer.UsageWeb>());
                if (!_options.OnlyExportTextsWithoutTranslations && !_options.OnlyExportTextsWithTranslations)
                {
                    // With neither option, the XML holds every source-language text.
                    return sourceTexts;
                }
                // Each kept target text is replaced by every source text of the same TextId. One
                // text used in several groups therefore comes out once per group and number.
                return targetTexts.Where(text => _options.OnlyExportTextsWithoutTranslations ? text.LangText == string.Empty : text.LangText.Trim() != string.Empty)
                    .SelectMany(text => sourceTexts.Where(sourceText => sourceText.TextId == text.TextId)).ToList();
            }

            // the designer texts of the configurations in one language (PORTAL_TEXT_LANG, and PORTAL_TEXT_CUSTOM for the
            // custom configurations), with the texts in the additional languages; one per text and number, with all usages
            private List<Designer> GetDesignerTexts(int languageId, List<Designer.UsageWeb> textsUsedInWeb)
            {
                var designerSettings = _settings.DesignerSettings;
                var addLangIds = designerSettings.AdditionalLanguages.Select(language => language.LangId).ToList();
                var configIds = string.Join(",", designerSettings.Configurations.Keys);
                // as the wizard chooses them: vertical 0 (Type) always with those chosen
                var verticals = designerSettings.Verticals.Count == 0 ? designerSettings.Verticals : designerSettings.Verticals.Union(new[] { 0 }).ToList();
                // No filter for an empty list or for all four verticals (0 to 3).
                var verticalFilter = verticals.Count == 0 || verticals.Count == 4 ? string.Empty : "portal_textgroup.verticalid IN (" + string.Join(",", verticals) + ")";
                // {0} and {1} become the default and language text, {2} and {3} the custom
                // configuration's ID and name. Columns 0 to 14 are read by position below, and
                // each additional language adds one column from 15 on.
                var select = "SELECT PORTAL_TEXTGROUP.textgroupid, PORTAL_TEXTGROUP.name, PORTAL_TEXTGROUP_ENTRY.nr, PORTAL_TEXT.textid, {0}, {1}, "
                    + "PORTAL_TEXTGROUP.configid, PORTAL_CONFIG.name, {2}, {3}, PORTAL_TEXTGROUP.verticalid, PORTAL_TEXT.meaning, "
                    + "PORTAL_TEXTUSAGE_EX.src, PORTAL_TEXTUSAGE_EX.name, PORTAL_TEXTUSAGE_EX.addinfo"
                    + string.Concat(addLangIds.Select(addLangId => ",l" + addLangId + ".text"))
                    + " FROM PORTAL_TEXTGROUP "
                    + "INNER JOIN PORTAL_TEXTGROUP_ENTRY ON PORTAL_TEXTGROUP.textgroupid = PORTAL_TEXTGROUP_ENTRY.textgroupid "
                    + "INNER JOIN PORTAL_TEXT ON PORTAL_TEXTGROUP_ENTRY.textid = PORTAL_TEXT.textid AND (PORTAL_TEXT.is_sealed is null or PORTAL_TEXT.is_sealed = 0) "
                    + "INNER JOIN PORTAL_CONFIG ON PORTAL_TEXTGROUP.configid = PORTAL_CONFIG.configid ";
                // A left join, so texts without usage rows still come out. A text with several
                // usage rows gives one row each, merged further down.
                const string usageJoin = " LEFT OUTER JOIN PORTAL_TEXTUSAGE_EX ON PORTAL_TEXTUSAGE_EX.textgroupid = PORTAL_TEXTGROUP.textgroupid AND PORTAL_TEXTUSAGE_EX.textid = PORTAL_TEXTGROUP_ENTRY.nr ";

                var sb = new StringBuilder();
                // First part: the standard texts of the chosen configurations, with the target
                // text from PORTAL_TEXT_LANG. The custom configuration columns are null.
                sb.AppendFormat(select, "PORTAL_TEXT.default_text", "PORTAL_TEXT_LANG.text", "null", "null");
                sb.Append("LEFT OUTER JOIN PORTAL_TEXT_LANG ON PORTAL_TEXT.textid = PORTAL_TEXT_LANG.textid AND PORTAL_TEXT_LANG.langid = " + languageId);
                sb.Append(usageJoin);
                foreach (var addLangId in addLangIds)
                {
                    // Each additional language joins PORTAL_TEXT_LANG again under the alias
                    // l{langid}, matching the l{langid}.text columns of the select.
                    sb.AppendFormat(" LEFT OUTER JOIN PORTAL_TEXT_LANG l{0} ON PORTAL_TEXT.textid = l{0}.textid AND l{0}.langid = {0}", addLangId);
                }
                sb.Append(" WHERE portal_textgroup.configid IN (" + configIds + ")");
                if (verticalFilter != string.Empty)
                {
                    sb.Append(" AND " + verticalFilter);
                }
                // UNION drops rows that are the same in both parts.
                sb.Append(" UNION ");
                sb.AppendFormat(select, "ct.text", "PORTAL_TEXT_CUSTOM.text", "CUSTOMCONFIG.configid", "CUSTOMCONFIG.name");
                // Second part: custom texts. Their default is the langid -1 row of
                // PORTAL_TEXT_CUSTOM, and the configuration filter sits in this join rather than
                // in a WHERE clause.
                sb.Append("INNER JOIN PORTAL_TEXT_CUSTOM ct ON PORTAL_TEXT.textid = ct.textid AND ct.langid = -1 AND (ct.is_sealed is null or ct.is_sealed = 0) AND ct.configid IN (" + configIds + ")");
                sb.Append(usageJoin);
                // The target and additional-language custom texts must belong to the same custom
                // configuration as the default row.
                sb.Append("LEFT OUTER JOIN PORTAL_TEXT_CUSTOM ON PORTAL_TEXT.textid = PORTAL_TEXT_CUSTOM.textid AND PORTAL_TEXT_CUSTOM.langid = " + languageId + " AND PORTAL_TEXT_CUSTOM.configid = ct.configid ");
                sb.Append("LEFT OUTER JOIN PORTAL_CONFIG CUSTOMCONFIG ON ct.configid = CUSTOMCONFIG.configid");
                foreach (var addLangId in addLangIds)
                {
                    sb.AppendFormat(" LEFT OUTER JOIN PORTAL_TEXT_CUSTOM l{0} ON PORTAL_TEXT.textid = l{0}.textid AND l{0}.langid = {0} AND l{0}.configid = ct.configid", addLangId);
                }
                if (verticalFilter != string.Empty)
                {
                    // The second part has no WHERE of its own, so the vertical filter starts one
                    // here.
                    sb.Append(" WHERE " + verticalFilter);
                }

                var designerTexts = new List<Designer>();
                var byTextAndNr = new Dictionary<(int, int), Designer>();
                // The designer database is always opened as SQL Server, whatever the CRM database
                // type.
                using (var connection = new SqlConnection(_settings.DataSourceSettings.DesignerConnectionString))
                {
                    var command = connection.CreateCommand();
                    connection.Open();
                    command.CommandText = sb.ToString();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var design = new Designer
                            {
                                TextGroupId = (int)reader[0],
                                TextGroupName = reader[1].ToString(),
                                Nr = (int)reader[2],
                                TextId = (int)reader[3],
                                DefaultText = reader[4].ToString(),
                                LangText = reader[5].ToString(),
                                ConfigId = (int)reader[6],
                                ConfigName = reader[7].ToString(),
                                CustomConfigId = reader[8].ToString(),
                                CustomConfigName = reader[9].ToString(),
                                VerticalId = (int)reader[10],
                                Meaning = reader[11].ToString(),
                                UsageSrc = reader[12].ToString(),
                                UsageName = reader[13].ToString(),
                                UsageAddInfo = reader[14].ToString(),
                                LanguageNr = (int)_languageNr,
                                Count = textsUsedInWeb.Count > 0 ? 0 : -1
                            };
                            // Group-wide usages (empty Nr) are ordered before number-specific
                            // ones, so the last one applied, the specific count, wins.
                            foreach (var textUsageWeb in textsUsedInWeb.Where(usage => usage.TextGroupId == design.TextGroupId)
                                .Where(usage => usage.Nr == string.Empty || usage.Nr == design.Nr.ToString()).OrderBy(usage => usage.Nr != string.Empty))
                            {
                                design.Count = textUsageWeb.Count;
                            }
                            if (addLangIds.Count != 0)
                            {
                                design.TextInAddLang = addLangIds.Select((addLangId, index) => new { addLangId, index })
                                    .ToDictionary(column => column.addLangId, column => reader[15 + column.index].ToString());
                            }

                            // For example name "Start", src "page", addinfo "menu" gives "Start
                            // (page, menu)"; without addinfo it gives "Start (page)".
                            var usage = design.UsageAddInfo != string.Empty
                                ? design.UsageName + " (" + design.UsageSrc + ", " + design.UsageAddInfo + ")"
                                : design.UsageName + " (" + design.UsageSrc + ")";
                            // Rows with the same number and text ID are merged. The first keeps
                            // its place in the list and every later row's usage is appended with
                            // "; ".
                            if (byTextAndNr.TryGetValue((design.Nr, design.TextId), out var known))
                            {
                                known.Usage = known.Usage + "; " + usage;
                            }
                            else
                            {
                                // A first row without a usage name has an empty usage, while the
                                // merged rows are still appended after it.
                                design.Usage = design.UsageName != string.Empty ? usage : string.Empty;
                                byTextAndNr.Add((design.Nr, design.TextId), design);
                                designerTexts.Add(design);
                            }
                        }
                    }
                }
                return designerTexts;
            }

            #endregion

            #region Export file

            private string TextId(TextTable text)
            {
                // For example TextStNo 1 and TextINo 5 give "T_1_5".
                return string.Format("T_{0}_{1}", text.TextStNo, text.TextINo);
            }

            private string CatalogId(CatalogTable catalog)
            {
                // Independent of the database, a value is named by catalog number and base
                // external key, for example "C_5_ABC". Otherwise it is named by number, code and
                // parent code, for example "C_5_12_0".
                return _options.DatabaseIndependent
                    ? string.Format("C_{0}_{1}", catalog.CatNo, catalog.ExtKeyBaseLang)
                    : string.Format("C_{0}_{1}_{2}", catalog.CatNo, catalog.Code, catalog.ParentCode);
            }

            private string DesignerId(Designer design)
            {
                // Independent of the database, a text is named by its text group name and number.
                // Otherwise it is named by its designer text ID, for example "D_4711".
                return _options.DatabaseIndependent ? string.Format("D_{0}_{1}", design.TextGroupName, design.Nr) : string.Format("D_{0}", design.TextId);
            }

            // tabs and line breaks as Passolo's placeholders
            private static string PlData(string text)
            {
                // Each tab, CR and LF becomes a placeholder text with a literal backslash
                // sequence, for example a tab becomes <PL DATA="\t">. InnerText and SetAttribute
                // escape the angle brackets when the XML is saved.
                return text.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", "<PL DATA=\"\\r\">").Replace("\n", "<PL DATA=\"\\n\">");
            }

            private void WriteDataToXmlFile(List<TextTable> texts, List<CatalogTable> catalogs, List<Designer> designer)
            {
                // With no resolver the document never fetches external resources; the DTD is only
                // referenced in the doctype.
                var xmlDocument = new XmlDocument { XmlResolver = null };
                var pslTransList = xmlDocument.CreateElement("pslTransList");
                pslTransList.SetAttribute("Id", string.Empty);
                pslTransList.SetAttribute("Source-Language", _settings.XmlLanguages.PassoloSourceLanguage);
                pslTransList.SetAttribute("Target-Language", _settings.XmlLanguages.PassoloTargetLanguage);

                foreach (var text in texts ?? new List<TextTable>())
                {
                    var textOfPredecessor = string.IsNullOrEmpty(text.TextOfPredecessor) ? string.Empty : PlData(text.TextOfPredecessor);
                    if (!string.IsNullOrEmpty(text.DataModelInfo))
                    {
                        // Tabs in the usage become placeholders and line breaks are dropped. This
                        // changes the text object itself.
                        text.DataModelInfo = text.DataModelInfo.Replace("\t", "<PL DATA=\"\\t\">").Replace("\r", string.Empty).Replace("\n", string.Empty);
                    }
                    var comment = textOfPredecessor;
                    if (!string.IsNullOrEmpty(text.DataModelInfo))
                    {
                        // The comment is the predecessor text, then "; " and the usage, then the
                        // field-help text, which carries its own "FH: " prefix and "; "
                        // separators.
                        comment = comment != string.Empty ? comment + "; " + text.DataModelInfo : text.DataModelInfo;
                    }
                    comment += text.FieldHelpInfo;
                    var entry = AddEntry(pslTransList, TextId(text), "text table", comment, PlData(text.Text));
                    // SetTextAddLangForXml leaves at most one entry, so the first value is the
                    // text of the additional language or nothing.
                    entry.SetAttribute("AdditionalInfo", text.TextInAddLang.Count > 0 ? text.TextInAddLang.Values.First() : string.Empty);
                    entry.SetAttribute("LangNo", text.LanguageNr.ToString());
                }

                foreach (var catalog in catalogs ?? new List<CatalogTable>())
                {
                    // The ID is taken before Code or ExtKey is changed below.
                    var id = CatalogId(catalog);
                    if (_options.DatabaseIndependent)
                    {
                        // A database-independent export writes code 0, since the entry is named by
                        // the base external key; otherwise the external key is cleared and code
                        // and parent code name it.
                        catalog.Code = 0;
                    }
                    else
                    {
                        catalog.ExtKey = string.Empty;
                    }
                    // The comment is the catalog number, followed by ": description" when the
                    // description is not empty.
                    var comment = catalog.CatNo + (catalog.Description != string.Empty ? ": " + catalog.Description : string.Empty);
                    var entry = AddEntry(pslTransList, id, "catalog", comment, PlData(catalog.Text));
                    entry.SetAttribute("LangNo", catalog.LanguageNr.ToString());
                    entry.SetAttribute("TenantNo", catalog.TenantNr.ToString());
                    entry.SetAttribute("BaseLang", catalog.TextInBaseLanguage);
                    entry.SetAttribute("CatBaseLangNo", _catalogBaseLanguageNr.ToString());
                    entry.SetAttribute("Code", catalog.Code.ToString());
                    entry.SetAttribute("ParentCode", catalog.ParentCode.ToString());
                    entry.SetAttribute("ExtKeyBaseLang", catalog.ExtKeyBaseLang);
                    entry.SetAttribute("ExtKey", catalog.ExtKey);
                }

                foreach (var design in designer ?? new List<Designer>())
                {
                    var id = DesignerId(design);
                    if (!_options.DatabaseIndependent)
                    {
                        // The group name is cleared only after the ID is built, so the
                        // database-independent IDs still use it.
                        design.TextGroupName = string.Empty;
                    }
                    // The usage goes into Origin and the meaning into Comment. The text is the
                    // language text, or the default text when there is no translation.
                    var entry = AddEntry(pslTransList, id, PlData(design.Usage), PlData(design.Meaning), PlData(design.LangText != string.Empty ? design.LangText : design.DefaultText));
                    entry.SetAttribute("Language", design.LanguageName);
                    // The number is written only when LanguageName is empty; an entry that has a
                    // language name gets -1.
                    entry.SetAttribute("LangNo", string.IsNullOrEmpty(design.LanguageName) ? design.LanguageNr.ToString() : "-1");
                    entry.SetAttribute("ConfigId", design.ConfigId.ToString());
                    entry.SetAttribute("ConfigName", design.ConfigName);
                    entry.SetAttribute("CustomConfigId", design.CustomConfigId);
                    entry.SetAttribute("CustomConfigName", design.CustomConfigName);
                    entry.SetAttribute("TextId", design.TextId.ToString());
                    entry.SetAttribute("TextGrpName", design.TextGroupName);
                    entry.SetAttribute("No", design.Nr.ToString());
                    entry.SetAttribute("VerticalId", design.VerticalId.ToString());
                }

                var pslXMLExportImport = xmlDocument.CreateElement("pslXMLExportImport");
                pslXMLExportImport.AppendChild(pslTransList);
                // The declaration comes first, then the doctype, then the root pslXMLExportImport
                // holding the single pslTransList with all entries.
                xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
                xmlDocument.AppendChild(xmlDocument.CreateDocumentType("pslXMLExportImport", null, @"pslXMLExportImport.dtd", null));
                xmlDocument.AppendChild(pslXMLExportImport);
                // Save overwrites an existing file at the export path.
                xmlDocument.Save(_settings.ExportFilePath);
            }

            private static XmlElement AddEntry(XmlElement pslTransList, string id, string origin, string comment, string text)
            {
                var entry = pslTransList.OwnerDocument.CreateElement("Entry");
                entry.SetAttribute("Id", id);
                entry.SetAttribute("Origin", origin);
                entry.SetAttribute("Comment", comment);
                entry.InnerText = text;
                pslTransList.AppendChild(entry);
                return entry;
            }

            // a CSV cell: tabs and line breaks as #tab#, #cr#, #ln#; a lone quote and a leading -, + or = escaped for Excel
            private static string CsvCell(string text)
            {
                text = (text ?? string.Empty).Replace("\t", "#tab#").Replace("\r", "#cr#").Replace("\n", "#ln#");
                if (text == "\"")
                {
                    text = "#\"";
                }
                // A cell starting with -, + or = gets a leading #, for example "=A1" becomes
                // "#=A1". A cell holding just one quote becomes #".
                return text.StartsWith("-") || text.StartsWith("+") || text.StartsWith("=") ? "#" + text : text;
            }

            private string LanguageName(long languageNr)
            {
                // CRM languages are searched before designer languages, and the first match by
                // number gives the name. None gives an empty name, so the header shows only "
                // (nr)".
                return _crmLanguages.Concat(_designerLanguages).Where(language => language.LanguageNr == languageNr)
                    .Select(language => language.LanguageName).FirstOrDefault() ?? string.Empty;
            }

            private void WriteDataToCsvFile(List<TextTable> texts, List<CatalogTable> catalogs, List<Designer> designer)
            {
                var allLines = new List<string>
                {
                    "Type\tDefaultText\tLanguageNo\tText\tContext\tUsage\tTextId\tTextgroupname\tNo\tCustomconfigname\tCustomconfigId\tConfigname\tConfigId\tCatBaseLangNo\tCatNo\tCode\tUcode\tExtKeyBaseLang\tExtKey\tTenantNo\tTextStNo\tTextINo"
                    + string.Concat(_addLangNrs.Select(addLangNr => "\t" + LanguageName(addLangNr) + " (" + addLangNr + ")"))
                    + "\tUsageWebInstallation\tTextgroupid\tVerticalId"
                };
                var empty = string.Empty;
                foreach (var text in texts ?? new List<TextTable>())
                {
                    // The usage cell is not passed through CsvCell: its tabs become #tab# and its
                    // line breaks are removed.
                    var usage = (text.DataModelInfo + text.FieldHelpInfo).Replace("\t", "#tab#").Replace("\r", empty).Replace("\n", empty);
                    var cells = new List<string> { "Core", CsvCell(text.TextInBaseLang), text.LanguageNr.ToString(), CsvCell(text.Text), CsvCell(text.TextOfPredecessor), usage };
                    // 13 empty cells fill TextId to ExtKey, which a text row does not use. Tenant
                    // and the two ID parts follow, so TextStNo and TextINo stay in their header
                    // columns.
                    cells.AddRange(Enumerable.Repeat(empty, 13));
                    cells.AddRange(new[] { text.TenantNr.ToString(), text.TextStNo.ToString(), text.TextINo.ToString() });
                    // Every additional language has a key (TextInAddLangs), so the indexer finds
                    // it. Text rows end here, without the three designer columns.
                    cells.AddRange(_addLangNrs.Select(addLangNr => CsvCell(text.TextInAddLang[(int)addLangNr])));
                    allLines.Add(string.Join("\t", cells));
                }
                foreach (var catalog in catalogs ?? new List<CatalogTable>())
                {
                    if (_options.DatabaseIndependent)
                    {
                        // As in the XML, a database-independent export writes code 0 and any other
                        // export clears the external key.
                        catalog.Code = 0;
                    }
                    else
                    {
                        catalog.ExtKey = string.Empty;
                    }
                    var cells = new List<string> { "Catalog", CsvCell(catalog.TextInBaseLanguage), catalog.LanguageNr.ToString(), CsvCell(catalog.Text), CsvCell(catalog.Description) };
                    // Eight empty cells for Usage to ConfigId, then CatBaseLangNo, CatNo, Code,
                    // Ucode (parent code), the keys and tenant. The two empty cells after them
                    // fill TextStNo and TextINo.
                    cells.AddRange(Enumerable.Repeat(empty, 8));
                    cells.AddRange(new[] { _catalogBaseLanguageNr.ToString(), catalog.CatNo.ToString(), catalog.Code.ToString(), catalog.ParentCode.ToString(),
                        catalog.ExtKeyBaseLang, catalog.ExtKey.Trim(), catalog.TenantNr.ToString(), empty, empty });
                    cells.AddRange(_addLangNrs.Select(addLangNr => CsvCell(catalog.TextInAddLang[(int)addLangNr])));
                    allLines.Add(string.Join("\t", cells));
                }
                // Designer additional languages are looked up by langid, since TextInAddLang of a
                // designer text is keyed by it, not by CRM language number.
                var addLangIds = _settings.DesignerSettings.AdditionalLanguages?.Select(language => language.LangId).ToList() ?? new List<int>();
                foreach (var design in designer ?? new List<Designer>())
                {
                    if (!_options.DatabaseIndependent)
                    {
                        design.TextGroupName = string.Empty;
                    }
                    var cells = new List<string> { "Designer", CsvCell(design.DefaultText), design.LanguageNr.ToString(), CsvCell(design.LangText), CsvCell(design.Meaning),
                        CsvCell(design.Usage), design.TextId.ToString(), design.TextGroupName, design.Nr.ToString(), design.CustomConfigName, design.CustomConfigId,
                        design.ConfigName, design.ConfigId.ToString() };
                    // Nine empty cells cover CatBaseLangNo to TextINo. The additional-language
                    // texts and then UsageWebInstallation (Count), Textgroupid and VerticalId
                    // follow.
                    cells.AddRange(Enumerable.Repeat(empty, 9));
                    cells.AddRange(addLangIds.Select(addLangId => CsvCell(design.TextInAddLang[addLangId])));
                    cells.AddRange(new[] { design.Count.ToString(), design.TextGroupId.ToString(), design.VerticalId.ToString() });
                    allLines.Add(string.Join("\t", cells));
                }
                // Encoding.Unicode writes UTF-16 little-endian with a byte order mark, and an
                // existing file is overwritten.
                File.WriteAllLines(_settings.ExportFilePath, allLines, Encoding.Unicode);
            }

            #endregion
        }
    }
}
