/*
 * Models one field help entry and loads its texts through either a SQL Server or an Oracle
 * command, using table names built from a caller-supplied prefix. FindFieldHelp finds the entry
 * for a text usage and follows its reference to another entry when one is set.
 * GetTextsForFieldHelp then uses ShortTextId or LongTextId to read one language's text into
 * Description or Functionality. Storing a text replaces brace placeholders with names from a list
 * of other FieldHelp records. The caller owns the command and its open connection; each method
 * clears the command's parameters when done.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace TranslationTool
{
    /// <summary>
    /// The static methods set ShortTextId, LongTextId and ReferenceId while loading and write
    /// Description and Functionality. Placeholder resolution reads Ib, IbName, FieldNr, FieldName
    /// and XmlName from the info list; the other properties are only stored here.
    /// </summary>
    public class FieldHelp
    {
        #region Properties

        public long Id { get; set; }
        public long ReferenceId { get; set; }

        public ReferenceInfo Reference { get; set; }

        public string Ib { get; set; }
        public string IbName { get; set; }

        public int FieldNr { get; set; }
        public string FieldName { get; set; }

        public string Description { get; set; }
        public string Functionality { get; set; }
        public string AdministratorInfo { get; set; }

        public long LanguageNo { get; set; }
        public string Comment { get; set; }
        public long CommentLength { get; set; }
        public bool DoNotUpdate { get; set; }

        public int TextStatNo { get; set; }
        public int TextSeqNo { get; set; }

        public int LongTextStatNo { get; set; }
        public int LongTextSeqNo { get; set; }

        public int AdminTextStatNo { get; set; }
        public int AdminTextSeqNo { get; set; }

        public long ShortTextId { get; set; }
        public long LongTextId { get; set; }
        public long AdminTextId { get; set; }

        public int AstNo { get; set; }
        public bool IsCreated { get; set; }
        public bool IsUpdated { get; set; }

        public int InfoAreaIndex { get; set; }
        public string ReferencedBy { get; set; }

        public long CreatedAt { get; set; }
        public long UpdatedAt { get; set; }

        public bool IsChanged { get; set; }

        public string XmlName { get; set; }

        public bool TextUpdated { get; set; }

        #endregion Properties

        /// <summary>
        /// Find field help db row for given text usage
        /// </summary>
        /// <param name="command">SSQL command to perform query</param>
        /// <param name="textUsage">TextTableUsage</param>
        /// <returns></returns>
        public static FieldHelp FindFieldHelp(SqlCommand command, TextTableUsage textUsage, string tablePrefix)
        {
            // Stays null when no row matches, and the caller then receives null.
            FieldHelp sfh = null;

            var queryForField = string.Format("SELECT * FROM {0}_FH Where TableCode = @tableCode and Field = @field and LosKZ = 0", tablePrefix);
            command.CommandText = queryForField;
            command.Parameters.Clear();
            // A null info area id is sent as an empty string and a null field number as DBNull.
            command.Parameters.AddWithValue("@tableCode", (object)textUsage.InfoAreaNameId ?? string.Empty);
            command.Parameters.AddWithValue("@field", (object)textUsage.FieldNo ?? DBNull.Value);
            var readerForReference = command.ExecuteReader();
            // If several rows match, each one overwrites sfh, so the last row read is the one
            // kept.
            while (readerForReference.Read())
            {
                sfh = new FieldHelp { ShortTextId = Convert.ToInt64(readerForReference["ID_04"]), LongTextId = Convert.ToInt64(readerForReference["ID_042"]), ReferenceId = Convert.ToInt64(readerForReference["ID_FH"]) };
            }
            readerForReference.Close();
            // Parameters are cleared before the reference query, which writes the id into its text
            // and binds nothing.
            command.Parameters.Clear();

            // A non-zero ID_FH points to another help row whose text ids replace the found ones.
            // If that row is missing, the first entry, with its ReferenceId, is returned
            // unchanged; an entry built from a referenced row has ReferenceId 0.
            if (sfh != null && sfh.ReferenceId != 0)
            {
                var queryForFieldReference = string.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = 0", tablePrefix, sfh.ReferenceId);
                command.CommandText = queryForFieldReference;
                readerForReference = command.ExecuteReader();
                while (readerForReference.Read())
                {
                    sfh = new FieldHelp { ShortTextId = Convert.ToInt64(readerForReference["ID_04"]), LongTextId = Convert.ToInt64(readerForReference["ID_042"]) };
                }
                readerForReference.Close();
            }

            return sfh;
        }

        /// <summary>
        /// Find field help db row for given text usage
        /// </summary>
        /// <param name="command">SSQL command to perform query</param>
        /// <param name="textUsage">TextTableUsage</param>
        /// <returns></returns>
        public static FieldHelp FindFieldHelp(OracleCommand command, TextTableUsage textUsage, string tablePrefix)
        {
            FieldHelp sfh = null;

            // Oracle counterpart of the lookup above with the same two steps, but parameters are
            // bound with a colon prefix and LosKZ is compared with the string '00' instead of 0.
            var queryForField = string.Format("SELECT * FROM {0}_FH Where TableCode = :tableCode and Field = :field and LosKZ = ('00')", tablePrefix);
            command.CommandText = queryForField;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("tableCode", (object)textUsage.InfoAreaNameId ?? string.Empty);
            command.Parameters.AddWithValue("field", (object)textUsage.FieldNo ?? DBNull.Value);
            var readerForReference = command.ExecuteReader();
            while (readerForReference.Read())
            {
                sfh = new FieldHelp { ShortTextId = Convert.ToInt64(readerForReference["ID_04"]), LongTextId = Convert.ToInt64(readerForReference["ID_042"]), ReferenceId = Convert.ToInt64(readerForReference["ID_FH"]) };
            }
            readerForReference.Close();
            command.Parameters.Clear();

            if (sfh != null && sfh.ReferenceId != 0)
            {
                var queryForFieldReference = string.Format("SELECT * FROM {0}_FH WHERE ID = {1} AND LosKZ = ('00')", tablePrefix, sfh.ReferenceId);
                command.CommandText = queryForFieldReference;
                readerForReference = command.ExecuteReader();
                while (readerForReference.Read())
                {
                    sfh = new FieldHelp { ShortTextId = Convert.ToInt64(readerForReference["ID_04"]), LongTextId = Convert.ToInt64(readerForReference["ID_042"]) };
                }
                readerForReference.Close();
            }

            return sfh;
        }

        /// <summary>
        /// Gets the placeholders.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private static List<string> GetPlaceholders(string text)
        {
            var res = new List<string>();

            if (!string.IsNullOrWhiteSpace(text))
            {
                // Collects every brace group in order, duplicates included. The lazy .*? ends each
                // match at the first closing brace, so "{A}{B}" yields "{A}" and "{B}" rather than
                // one match. Null, empty or whitespace text gives an empty list.
                var regex = new System.Text.RegularExpressions.Regex(@"\{.*?\}");
                var matches = regex.Matches(text);

                foreach (Match match in matches)
                {
                    res.Add(match.Value);
                }
            }

            return res;
        }

        /// <summary>
        /// Gets the names.
        /// </summary>
        /// <param name="placeholder">The placeholder.</param>
        /// <param name="fieldHelpsInfos">The field help infos.</param>
        /// <returns></returns>
        private static string GetNames(string placeholder, List<FieldHelp> fieldHelpsInfos, bool xmlNamesInFile)
        {
            // Strips the first and last character, then splits on '/'. The second Remove uses the
            // original length: for "{AB/3}" (length 6), removing index 0 leaves "AB/3}" and
            // removing index 4 leaves "AB/3", giving the parts "AB" and "3". A placeholder of "{}"
            // ends as a single empty part.
            var parts = placeholder.Remove(0, 1).Remove(placeholder.Length - 2, 1).Split('/');

            // One part: a code of 2 to 4 characters resolves to the IbName of the first info entry
            // with that Ib. Any other length, or no match, gives an empty string, which the caller
            // treats as leaving the placeholder unchanged.
            if (parts.Length == 1)
            {
                var ib = parts[0].Trim();

                if (ib.Length > 1 && ib.Length < 5)
                {
                    var fh = fieldHelpsInfos.Where(info => info.Ib == ib).FirstOrDefault();
                    if (fh != null)
                    {
                        return fh.IbName;
                    }
                }

                return string.Empty;
            }

            // Two parts: a code plus a field. The field is given either as digits, matched against
            // the text of FieldNr, or as a name, matched case-insensitively against XmlName; a hit
            // returns FieldName.
            if (parts.Length == 2)
            {
                var ib = parts[0].Trim();
                var fieldNr = parts[1].Trim();

                if (ib.Length > 1 && ib.Length < 5)
                {

                    // All(char.IsDigit) is true for an empty string, so "{AB/}" takes the numeric
                    // branch, where it can never equal the text of an int FieldNr.
                    if (fieldNr.All(char.IsDigit))
                    {
                        var fh = fieldHelpsInfos.Where(info => info.Ib == ib && info.FieldNr.ToString() == fieldNr).FirstOrDefault();

                        if (fh != null)
                        {
                            return fh.FieldName;
                        }
                    }
                    else
                    {
                        var fh = fieldHelpsInfos.Where(info => info.Ib == ib && string.Equals(info.XmlName, fieldNr, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                        if (fh != null)
                        {
                            return fh.FieldName;
                        }

                        // An unmatched name returns the placeholder itself when xmlNamesInFile is
                        // false, and replacing it with itself leaves the text as it was. With the
                        // flag true, the empty result also leaves it unchanged.
                        if (!xmlNamesInFile)
                        {
                            return placeholder;
                        }
                    }
                }

                return string.Empty;
            }

            // Three or more parts, such as "{AB/3/X}", are returned as they are, so the text keeps
            // them.
            return placeholder;
        }

        /// <summary>
        /// Finds the placeholders and replace with names.
        /// </summary>
        /// <param name="fieldHelp">The field help.</param>
        /// <param name="fieldHelpsInfos">The field help infos.</param>
        private static void FindPlaceholdersAndReplaceWithNames(FieldHelp fieldHelp, List<FieldHelp> fieldHelpsInfos, bool xmlNamesInFile)
        {
            // Both Description and Functionality are rescanned on every call, so setting one text
            // also re-resolves placeholders still left in the other.
            var placeholders = GetPlaceholders(fieldHelp.Description);
            if (placeholders.Count > 0)
            {
                foreach (var placeholder in placeholders)
                {
                    var name = GetNames(placeholder, fieldHelpsInfos, xmlNamesInFile);
                    // An empty name leaves the placeholder in place. Replace swaps every
                    // occurrence, so a repeated placeholder is resolved on its first turn and
                    // later turns find nothing to replace.
                    if (name != string.Empty)
                    {
                        fieldHelp.Description = fieldHelp.Description.Replace(placeholder, name);
                    }
                }
            }

            placeholders = GetPlaceholders(fieldHelp.Functionality);
            if (placeholders.Count > 0)
            {
                foreach (var placeholder in placeholders)
                {
                    var name = GetNames(placeholder, fieldHelpsInfos, xmlNamesInFile);
                    if (name != string.Empty)
                    {
                        fieldHelp.Functionality = fieldHelp.Functionality.Replace(placeholder, name);
                    }
                }
            }
        }

        /// <summary>
        /// Set text for field help depending on type
        /// </summary>
        /// <param name="fieldHelp">FieldHelp</param>
        /// <param name="type">Description or functionality</param>
        /// <param name="text">Text</param>
        private static void SetTextForFieldHelp(FieldHelp fieldHelp, string type, string text, List<FieldHelp> fieldHelpsInfos, bool xmlNamesInFile)
        {
            // Any other type string is ignored, and the comparison is case-sensitive.
            switch (type)
            {
                case "description":
                    {
                        fieldHelp.Description = text;
                        FindPlaceholdersAndReplaceWithNames(fieldHelp, fieldHelpsInfos, xmlNamesInFile);
                        break;
                    }
                case "functionality":
                    {
                        fieldHelp.Functionality = text;
                        FindPlaceholdersAndReplaceWithNames(fieldHelp, fieldHelpsInfos, xmlNamesInFile);
                        break;
                    }
            }
        }

        /// <summary>
        /// Get texts for description and functionality
        /// </summary>
        /// <param name="command">SSQL command to perform query</param>
        /// <param name="fh">FieldHelp</param>
        /// <param name="type">Description or functionality</param>
        /// <param name="language">Language</param>
        /// <returns></returns>
        public static bool GetTextsForFieldHelp(SqlCommand command, FieldHelp fh, string type, string language, string tablePrefix, List<FieldHelp> fieldHelpsInfos, bool xmlNamesInFile)
        {
            long id = 0;
            var textFound = false;

            // "description" reads by ShortTextId and "functionality" by LongTextId; any other type
            // leaves id at 0 and still runs the query with it.
            switch (type)
            {
                case "description":
                    {
                        id = fh.ShortTextId;
                        break;
                    }
                case "functionality":
                    {
                        id = fh.LongTextId;
                        break;
                    }
            }

            // The text id is written into the SQL text while the language is bound as a parameter;
            // a null language is sent as DBNull.
            var queryForText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = @language AND LosKZ = 0", tablePrefix, id);
            command.CommandText = queryForText;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@language", (object)language ?? DBNull.Value);
            var readerForText = command.ExecuteReader();

            // Every returned row overwrites the stored text, so the last row wins. Text is
            // preferred, and LongText is used only when Text is blank after trimming.
            while (readerForText.Read())
            {
                var shortText = readerForText["Text"].ToString().Trim();
                var longText = readerForText["LongText"].ToString().Trim();

                if (shortText != string.Empty)
                {
                    textFound = true;
                    // A leading apostrophe is doubled, so "'abc" is stored as "''abc".
                    if (shortText.StartsWith("'"))
                    {
                        shortText = shortText.Insert(0, "'");
                    }
                    SetTextForFieldHelp(fh, type, shortText, fieldHelpsInfos, xmlNamesInFile);
                }
                else
                {
                    // textFound becomes true for any row read, even when both columns are blank
                    // and an empty string is stored; it is false only when no row matched.
                    textFound = true;
                    if (longText.StartsWith("'"))
                    {
                        longText = longText.Insert(0, "'");
                    }
                    SetTextForFieldHelp(fh, type, longText, fieldHelpsInfos, xmlNamesInFile);
                }
            }

            readerForText.Close();
            command.Parameters.Clear();

            return textFound;
        }

        /// <summary>
        /// Get texts for description and functionality
        /// </summary>
        /// <param name="command">SSQL command to perform query</param>
        /// <param name="fh">FieldHelp</param>
        /// <param name="type">Description or functionality</param>
        /// <param name="language">Language</param>
        /// <returns></returns>
        public static bool GetTextsForFieldHelp(OracleCommand command, FieldHelp fh, string type, string language, string tablePrefix, List<FieldHelp> fieldHelpsInfos, bool xmlNamesInFile)
        {
            long id = 0;
            var textFound = false;

            switch (type)
            {
                case "description":
                    {
                        id = fh.ShortTextId;
                        break;
                    }
                case "functionality":
                    {
                        id = fh.LongTextId;
                        break;
                    }
            }

            // Same as the SQL Server version above, apart from the colon-prefixed language
            // parameter and the string '00' used for LosKZ.
            var queryForText = string.Format("Select * from {0}_04 where ID_04 = {1} AND SpracheNr = :language AND LosKZ = ('00')", tablePrefix, id);
            command.CommandText = queryForText;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("language", (object)language ?? DBNull.Value);
            var readerForText = command.ExecuteReader();

            while (readerForText.Read())
            {
                var shortText = readerForText["Text"].ToString().Trim();
                var longText = readerForText["LongText"].ToString().Trim();

                if (shortText != string.Empty)
                {
                    textFound = true;
                    if (shortText.StartsWith("'"))
                    {
                        shortText = shortText.Insert(0, "'");
                    }
                    SetTextForFieldHelp(fh, type, shortText, fieldHelpsInfos, xmlNamesInFile);
                }
                else
                {
                    textFound = true;
                    if (longText.StartsWith("'"))
                    {
                        longText = longText.Insert(0, "'");
                    }
                    SetTextForFieldHelp(fh, type, longText, fieldHelpsInfos, xmlNamesInFile);
                }
            }

            readerForText.Close();
            command.Parameters.Clear();

            return textFound;
        }
    }
}
