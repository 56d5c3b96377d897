/*
 * Seals texts in the designer database by setting is_sealed = 1. A text qualifies when it has a
 * language row for every language that is not ignored, or when its default text is empty. Parse
 * must be called first: it checks the command line, turns the comma-separated ignore list into ids
 * and returns the settings that SealTexts takes. SealTexts reads all unsealed texts with configid
 * 0, together with their language rows, into memory. It then closes the reader and issues one
 * UPDATE per qualifying text on the same connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using TranslationTool.Enums;
using Convert = System.Convert;
using TranslationTool.CommandLine.CommandLineParser;

namespace TranslationTool.CommandLine
{
    public class DatabaseTranslationInitialize
    {
        private readonly CmdLineProcessor _processor;

        public DatabaseTranslationInitialize(CmdLineProcessor processor)
        {
            _processor = processor;
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it before running another command
        /// on this connection.
        /// </summary>
        private IDataReader ExecuteReader(string query, IDbConnection connection, IDbTransaction tx = null)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = query;
                return cmd.ExecuteReader();
            }
        }

        private int ExecuteNonQuery(string query, IDbConnection connection, IDbTransaction tx = null)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = query;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Ignored ids are written straight into NOT IN; they are ints from Parse, so the text
        /// holds only digits and commas. For example, [3,5] gives "not in (3,5)". An empty array
        /// drops the WHERE clause, because "in ()" is not valid SQL.
        /// </summary>
        private List<PortalLanguage> GetLanguages(IDbConnection connection, int[] ignores)
        {
            var query = ignores.Length > 0
                ? String.Format("SELECT langid, name FROM PORTAL_LANGUAGE WHERE langid not in ({0})", String.Join(",", ignores))
                : "SELECT langid, name FROM PORTAL_LANGUAGE";
            var result = new List<PortalLanguage>();
            using (var reader = ExecuteReader(query, connection))
            {
                while (reader.Read())
                {
                    var lang = new PortalLanguage();
                    lang.Id = reader.GetInt32(0);
                    lang.Name = reader.GetString(1);
                    result.Add(lang);
                }
            }
            return result;
        }


        public TranslationInitializeSettings Parse()
        {
            var importSettings = new TranslationInitializeSettings();
            if (!_processor.IsInitDB)
            {
                throw new ArgumentException("Invalid command line arguments");
            }

            if (String.IsNullOrWhiteSpace(_processor.ConnectionString))
            {
                throw new ArgumentException("Invalid --connectionString provided");
            }

            var ignoreLanguages = _processor.IgnoreLanguages;
            // For example, "3,5" becomes [3,5]. A non-numeric entry makes Convert.ToInt32 throw,
            // and nothing here catches it.
            importSettings.IgnoreLanguageIds = String.IsNullOrWhiteSpace(ignoreLanguages)
                ? new int[0]
                : ignoreLanguages.Split(',').Select(i => Convert.ToInt32(i)).ToArray();

            importSettings.ConnectionString = _processor.ConnectionString;
            return importSettings;
        }

        public ExecutionResult SealTexts(TranslationInitializeSettings settings, StringBuilder sb)
        {
            // Aliasing pt.textid as id leaves ptl.textid as the only column named textid. The LEFT
            // JOIN makes that column NULL for a text with no language rows. Each text appears once
            // per language row.
            var query =
@"SELECT pt.textid AS id, pt.default_text, ptl.* FROM PORTAL_TEXT pt 
	                      LEFT OUTER JOIN PORTAL_TEXT_LANG AS ptl ON pt.textid = ptl.textid
	                      WHERE pt.configid = 0 AND (pt.is_sealed = 0 OR pt.is_sealed IS NULL)
	                      ORDER BY pt.textid";
            // dict maps each text id to its language rows; emptyUpdates collects ids of texts
            // whose default text is blank.
            var dict = new Dictionary<int, List<TextItem>>();
            var emptyUpdates = new List<int>();
            try
            {
                using (var connection = new SqlConnection(settings.ConnectionString))
                {
                    connection.Open();
                    var languages = GetLanguages(connection, settings.IgnoreLanguageIds);
                    using (var reader = ExecuteReader(query, connection))
                    {
                        while (reader.Read())
                        {
                            var textId = reader.GetInt32(0);
                            var defaultText = reader[1];
                            // A blank or NULL default text seals the text without any translation
                            // check.
                            if (defaultText == DBNull.Value || String.IsNullOrWhiteSpace((string)defaultText))
                            {
                                emptyUpdates.Add(textId);
                                continue;
                            }

                            List<TextItem> items;
                            // An entry is created even when the text has no language row, so that
                            // text is still evaluated below with an empty list.
                            dict.TryGetValue(textId, out items);
                            if (items == null)
                            {
                                items = new List<TextItem>();
                                dict.Add(textId, items);
                            }

                            // NULL means the outer join found no language row for this text.
                            if (reader["textid"] != DBNull.Value)
                            {
                                var textItem = new TextItem();
                                textItem.LangId = Convert.ToInt32(reader["langid"]);
                                textItem.TextId = textId;
                                items.Add(textItem);
                            }
                        }
                    }

                    // Updates run only after the reader is disposed, because a SqlConnection
                    // without multiple active result sets cannot run a command while a reader is
                    // open.
                    foreach (var entry in dict)
                    {
                        var items = entry.Value;
                        // True when every non-ignored language has a row for this text. With
                        // languages {1,2}, rows for 1 and 2 seal the text, but a row for 1 alone
                        // does not. With no languages at all, All returns true and every text with
                        // a non-blank default is sealed.
                        var updatePortalText = languages.All(l => items.Any(i => i.LangId == l.Id));
                        if (updatePortalText)
                        {
                            var updateStatement = "UPDATE PORTAL_TEXT SET is_sealed = 1 WHERE textid = " + entry.Key;
                            ExecuteNonQuery(updateStatement, connection);
                        }
                    }

                    foreach (var textId in emptyUpdates)
                    {
                        var updateStatement = "UPDATE PORTAL_TEXT SET is_sealed = 1 WHERE textid = " + textId;
                        ExecuteNonQuery(updateStatement, connection);
                    }
                }
            }
            catch (Exception e)
            {
                // Any error, including a failed open or UPDATE, is logged as the full exception
                // text and becomes Failure. UPDATEs already executed stay applied, since no
                // transaction is passed.
                sb.AppendLine(e.ToString());
                return ExecutionResult.Failure;
            }
            return ExecutionResult.Success;
        }
    }
}
