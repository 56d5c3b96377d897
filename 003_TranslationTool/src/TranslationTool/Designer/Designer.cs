/*
 * Holds one row of designer text data and provides static helpers that validate language choices
 * and read from a designer SQL Server database. CheckSubLanguages throws a
 * SubLanguageDesignerException when a chosen target or additional language number appears more
 * than once in the language list. GetTextGroupIds, PortalApplicationTextUsageExists and
 * GetConfigurations each open their own connection from the given connection string, run one query
 * and close it. They share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Windows;
using TranslationTool.CommandLine;

namespace TranslationTool
{
    /// <summary>
    /// Its properties are only stored, and nothing in this class reads them; the static methods
    /// below work on their arguments alone.
    /// </summary>
    public class Designer
    {
        #region Properties

        public string LangText { get; set; }
        public int TextGroupId { get; set; }
        public string TextGroupName { get; set; }
        public int Nr { get; set; }
        public int TextId { get; set; }

        //Config
        public string ConfigName { get; set; }
        public int ConfigId { get; set; }
        public string CustomConfigName { get; set; }
        public string CustomConfigId { get; set; }
        public int LanguageNr { get; set; }
        public string LanguageName { get; set; }

        // From web page
        public string Meaning { get; set; }
        public string Usage { get; set; }
        public string UsageName { get; set; }
        public string UsageSrc { get; set; }
        public string UsageAddInfo { get; set; }
        public string DefaultText { get; set; }

        //In other langauge
        public Dictionary<int, string> TextInAddLang { get; set; }

        public int Count { get; set; }

        public int VerticalId { get; set; }

        /// <summary>
        /// One grouped row from the text usage table: a text group id, the nr column as text, and
        /// how many usage rows share that pair.
        /// </summary>
        public class UsageWeb
        {
            public int TextGroupId { get; set; }
            public string Nr { get; set; }
            public int Count { get; set; }
        }

        #endregion Properties

        /// <summary>
        /// Throws when the target language, or any additional language, is a language number that
        /// occurs more than once in languages. Numbers are compared as invariant-culture strings,
        /// so targetLanguage and addLanguages must hold the same digits; with numbers 1, 2, 2, 5
        /// the duplicate list is ["2"], and a target of "2" throws. Returning normally means no
        /// conflict was found.
        /// </summary>
        public static void CheckSubLanguages(List<LanguageTable> languages, string targetLanguage, List<string> addLanguages)
        {
            var languageNrs = languages.Select(designerLangauge => designerLangauge.LanguageNr).ToList();

            var duplicatesLanguageNrs = new List<string>();
            var uniqueLanguageNrs = new List<string>();

            // A number seen a third time is added to the duplicate list again; only membership is
            // tested below, so the repeats change nothing.
            foreach (var i in languageNrs)
            {
                var iStr = i.ToString(CultureInfo.InvariantCulture);
                if (!uniqueLanguageNrs.Contains(iStr))
                {
                    uniqueLanguageNrs.Add(iStr);
                }
                else
                {
                    duplicatesLanguageNrs.Add(iStr);
                }
            }

            // The target is checked first, so when both the target and an additional language are
            // duplicated, the target message is the one thrown.
            if (duplicatesLanguageNrs.Count > 0)
            {
                if (duplicatesLanguageNrs.Contains(targetLanguage))
                {
                    throw new SubLanguageDesignerException(7, "CRM Sub Language has to be assigned for the target language");
                }
                if (addLanguages.Count > 0)
                {
                    foreach (var lang in addLanguages)
                    {
                        if (duplicatesLanguageNrs.Contains(lang))
                        {
                            throw new SubLanguageDesignerException(7, "CRM Sub Language has to be assigned for the additional language");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same check as the overload above, but every entry of targetLanguages is tested in order
        /// before any additional language; an empty targetLanguages list goes straight to the
        /// additional languages.
        /// </summary>
        public static void CheckSubLanguages(List<LanguageTable> languages, List<string> targetLanguages, List<string> addLanguages)
        {
            var languageNrs = languages.Select(designerLangauge => designerLangauge.LanguageNr).ToList();

            var duplicatesLanguageNrs = new List<string>();
            var uniqueLanguageNrs = new List<string>();

            foreach (var i in languageNrs)
            {
                var iStr = i.ToString(CultureInfo.InvariantCulture);
                if (!uniqueLanguageNrs.Contains(iStr))
                {
                    uniqueLanguageNrs.Add(iStr);
                }
                else
                {
                    duplicatesLanguageNrs.Add(iStr);
                }
            }

            if (duplicatesLanguageNrs.Count > 0)
            {
                foreach (var targetLanguage in targetLanguages)
                {
                    if (duplicatesLanguageNrs.Contains(targetLanguage))
                    {
                        throw new SubLanguageDesignerException(7, "CRM Sub Language has to be assigned for the target language");
                    }
                }
                if (addLanguages.Count > 0)
                {
                    foreach (var lang in addLanguages)
                    {
                        if (duplicatesLanguageNrs.Contains(lang))
                        {
                            throw new SubLanguageDesignerException(7, "CRM Sub Language has to be assigned for the additional language");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one UsageWeb per distinct textgroupid and nr pair, ordered ascending by both,
        /// with Count holding the number of usage rows for that pair. The int casts require the
        /// first and third columns to come back as int values.
        /// </summary>
        public static List<UsageWeb> GetTextGroupIds(string designerConnectionString)
        {
            var result = new List<UsageWeb>();

            using (var connection = new SqlConnection(designerConnectionString))
            {
                var command = connection.CreateCommand();
                command.Connection.Open();
                command.CommandText = @"SELECT textgroupid, nr, COUNT(textgroupid) FROM PORTAL_APPLICATION_TEXTUSAGE group by textgroupid, nr order by textgroupid, nr asc";
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var usageWeb = new UsageWeb { TextGroupId = (int)reader[0], Nr = reader[1].ToString(), Count = (int)reader[2] };
                    result.Add(usageWeb);
                }
                reader.Close();
                connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Reports whether the text usage table can be queried: true when the SELECT executes,
        /// false when executing it throws for any reason. Opening the connection sits outside the
        /// try, so a failed open propagates to the caller instead of returning false.
        /// </summary>
        public static bool PortalApplicationTextUsageExists(string designerConnectionString)
        {
            bool result;

            using (var connection = new SqlConnection(designerConnectionString))
            {
                var command = connection.CreateCommand();
                command.Connection.Open();
                command.CommandText = @"SELECT * FROM PORTAL_APPLICATION_TEXTUSAGE";
                try
                {
                    var reader = command.ExecuteReader();
                    reader.Close();
                    connection.Close();
                    result = true;
                }
                catch (Exception)
                {
                    connection.Close();
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the caller's query, which must return configid and name columns, and maps each
        /// configid to its name. Ids below 100 are kept only when importDesignerUpdate is true;
        /// with the flag false, a row with configid 42 is skipped and 120 is added. A configid
        /// repeated in the result makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<int, string> GetConfigurations(string designerConnectionString, string query, bool importDesignerUpdate)
        {
            Dictionary<int, string> res = new Dictionary<int, string>();

            using (var connection = new SqlConnection(designerConnectionString))
            {
                var command = connection.CreateCommand();
                command.Connection.Open();

                command.CommandText = query;

                var reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if ((int)reader["configid"] >= 100 || importDesignerUpdate)
                    {
                        res.Add((int)reader["configid"], reader["name"].ToString());
                    }
                }
                reader.Close();
                connection.Close();
            }

            return res;
        }
    }
}
