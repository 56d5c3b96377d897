using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;

namespace TranslationTool
{
    /// <summary>
    /// A row of the text table ({prefix}_04) in one language
    /// </summary>
    public class TextTable
    {
        public long Id04 { get; set; }
        public long Id042 { get; set; }
        public int LanguageNr { get; set; }
        public string Text { get; set; }
        public string LongText { get; set; }
        public string TextInBaseLang { get; set; }
        public string TextOfPredecessor { get; set; }
        public long TextStNo { get; set; }
        public long TextINo { get; set; }
        public long PredecessorTextStNo { get; set; }
        public long PredecessorTextINo { get; set; }
        public int TenantNr { get; set; }
        public Dictionary<int, string> TextInAddLang { get; set; }
        public string DataModelInfo { get; set; }
        public string FieldHelpInfo { get; set; }
        public List<FieldHelp> FieldHelpForUsage { get; set; }

        /// <summary>
        /// Adds to the text's FieldHelpInfo the fields whose field help (the {prefix}_FH rows that the query,
        /// formatted with the table prefix and the text's ID_04, finds) uses this text
        /// </summary>
        public static void GetFieldHelpInfo(SqlCommand command, string query, TextTable text, string tablePrefix, List<FieldHelp> fieldHelpsInfos)
        {
            command.CommandText = string.Format(query, tablePrefix, text.Id04);
            using (var reader = command.ExecuteReader())
            {
                AddFieldHelpInfo(reader, text, fieldHelpsInfos);
            }
        }

        public static void GetFieldHelpInfo(OracleCommand command, string query, TextTable text, string tablePrefix, List<FieldHelp> fieldHelpsInfos)
        {
            command.CommandText = string.Format(query, tablePrefix, text.Id04);
            using (var reader = command.ExecuteReader())
            {
                AddFieldHelpInfo(reader, text, fieldHelpsInfos);
            }
        }

        private static void AddFieldHelpInfo(IDataReader reader, TextTable text, List<FieldHelp> fieldHelpsInfos)
        {
            while (reader.Read())
            {
                var infoArea = reader["TableCode"].ToString();
                var fieldNr = Convert.ToInt32(reader["Field"]);
                var names = fieldHelpsInfos?.FirstOrDefault(info => info.Ib == infoArea && info.FieldNr == fieldNr);
                text.FieldHelpInfo += names == null
                    ? string.Format("{0}/{1}; ", infoArea, fieldNr)
                    : string.Format("{0} ({1}/{2}) {3}; ", names.IbName?.Trim(), infoArea, fieldNr, names.FieldName);
            }
        }

        /// <summary>
        /// The texts that are used in the data model or in a catalog (mm_dbstr.txt, mm_fixcatno_custom.txt)
        /// </summary>
        public static List<TextTable> GetUsedTextsForLang(List<TextTable> texts)
        {
            return texts.Where(text => !string.IsNullOrEmpty(text.DataModelInfo)).ToList();
        }

        /// <summary>
        /// The texts that no field help uses
        /// </summary>
        public static List<TextTable> ExcludeFieldHelp(List<TextTable> texts)
        {
            return texts.Where(text => string.IsNullOrWhiteSpace(text.FieldHelpInfo)).ToList();
        }

        /// <summary>
        /// Gives each text of the XML export its text in the additional language (an XML file carries one)
        /// </summary>
        public static void SetTextAddLangForXml(List<TextTable> texts, List<TextTable> textsInAddLang)
        {
            var addLangTexts = new Dictionary<long, TextTable>();
            foreach (var addLangText in textsInAddLang)
            {
                if (!addLangTexts.ContainsKey(addLangText.Id04))
                {
                    addLangTexts.Add(addLangText.Id04, addLangText);
                }
            }

            foreach (var text in texts)
            {
                text.TextInAddLang = new Dictionary<int, string>();
                if (addLangTexts.TryGetValue(text.Id04, out var addLangText))
                {
                    text.TextInAddLang.Add(addLangText.LanguageNr, addLangText.Text);
                }
            }
        }
    }
}
