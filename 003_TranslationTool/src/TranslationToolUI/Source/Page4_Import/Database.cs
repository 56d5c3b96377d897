/*
 * Static helpers the import uses against SQL Server or Oracle. They build insert and select text
 * for the _KA and _KW tables, run it on a command the caller supplies, bind Oracle text
 * parameters, fetch next IDs, and check for duplicate catalog texts and sealed portal texts. Each
 * helper sets CommandText itself, and several clear parameters or reset CommandType after use so
 * the same command can serve the next call. Queries from SetQuery that hold named placeholders
 * such as :text or :KwText must have them bound through ExecuteQuery or ExecuteOracleParams before
 * they run. The ExecuteQuery overloads catch every exception, record it in a shared StringBuilder
 * and, for catalogs and designer texts, add the item to a skipped list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Text;

namespace TranslationTool
{
    public class Database
    {
        /// <summary>
        /// Runs an already built statement for one text. On failure the message names the text's
        /// Text, or its LongText when Text is null, and the caller sees no exception.
        /// </summary>
        public static void ExecuteQuery(SqlCommand command, string query, TextTable text, StringBuilder logInfo)
        {
            command.CommandText = query;
            try
            { command.ExecuteNonQuery(); }
            catch (Exception exception)
            {
                var message = "Error importing text '{0}' (stNo: {1}, no: {2})";
                if (text.Text != null)
                    message = string.Format(message, text.Text, text.TextStNo, text.TextINo);
                else
                    message = string.Format(message, text.LongText, text.TextStNo, text.TextINo);

                WriteToLogFile(logInfo, exception, message);
            }
        }

        /// <summary>
        /// Like the text overload, but it also adds the failed value to skippedCatalogs so the
        /// caller can report it.
        /// </summary>
        public static void ExecuteQuery(SqlCommand command, string query, CatalogTable catalog, List<CatalogTable> skippedCatalogs, StringBuilder logInfo)
        {
            command.CommandText = query;
            try
            { command.ExecuteNonQuery(); }
            catch (Exception exception)
            {
                var message = string.Format("Error importing catalog value '{0}' (no: {1})", catalog.Text, catalog.CatNo);
                WriteToLogFile(logInfo, exception, message);
                skippedCatalogs.Add(catalog);
            }
        }

        /// <summary>
        /// When textId keeps its default of -1, the error message identifies the text by group name
        /// and number instead of by ID.
        /// </summary>
        public static void ExecuteQuery(SqlCommand command, string query, Designer text, StringBuilder logInfo, List<Designer> skippedDesignerTexts, int textId = -1)
        {
            command.CommandText = query;
            try
            { command.ExecuteNonQuery(); }
            catch (Exception exception)
            {
                string message;
                if (textId == -1)
                {
                    message = string.Format("Error importing designer '{0}' (textGroup: {1}, no: {2})", text.LangText, text.TextGroupName, text.Nr);
                }
                else
                {
                    message = string.Format("Error importing designer '{0}' (textid: {1})", text.LangText, textId);
                }
                WriteToLogFile(logInfo, exception, message);
                skippedDesignerTexts.Add(text);
            }
        }

        // method to handle long text strings 0 - 32 767 in Oracle
        public static void ExecuteOracleParams(OracleCommand command, string value)
        {
            // Clearing first removes parameters left behind by an earlier call that threw before
            // its final Clear. CommandText must contain a :text placeholder, which this call
            // binds.
            command.Parameters.Clear();
            // Passing the value as an NVarChar parameter keeps it out of the SQL text, so its
            // quotes need no escaping.
            OracleParameter textParam = new OracleParameter("text", OracleType.NVarChar) { Value = value };
            command.Parameters.Add(textParam);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        // method to handle long text strings 0 - 32 767 in Oracle
        public static void ExecuteOracleParams(OracleCommand command, CatalogMaintenance catalog)
        {
            // Binds only the texts that are not null, under the placeholder names that SetQuery
            // writes into the Oracle _KW insert. SetQuery omits KwUtext for type "N", and both
            // KwUtext and KwNutext when there are no parents. These are the fields
            // CreateCatalogService sets to null in those cases.
            command.Parameters.Clear();
            if (catalog.KwText != null)
            {
                OracleParameter kwTextParam = new OracleParameter("KwText", OracleType.NVarChar) { Value = catalog.KwText };
                command.Parameters.Add(kwTextParam);
            }
            if (catalog.KwUText != null)
            {
                OracleParameter kwUTextParam = new OracleParameter("KwUtext", OracleType.NVarChar) { Value = catalog.KwUText };
                command.Parameters.Add(kwUTextParam);
            }
            if (catalog.KwNText != null)
            {
                OracleParameter kwNTextParam = new OracleParameter("KwNtext", OracleType.NVarChar) { Value = catalog.KwNText };
                command.Parameters.Add(kwNTextParam);
            }
            if (catalog.KwNUText != null)
            {
                OracleParameter kwNUTextParam = new OracleParameter("KwNutext", OracleType.NVarChar) { Value = catalog.KwNUText };
                command.Parameters.Add(kwNUTextParam);
            }

            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Runs an Oracle catalog statement whose CommandText contains :text, binding catalog.Text
        /// to it. A failure is logged and the value is added to skippedCatalogs.
        /// </summary>
        public static void ExecuteQuery(OracleCommand command, string query, CatalogTable catalog, List<CatalogTable> skippedCatalogs, StringBuilder logInfo)
        {
            command.CommandText = query;

            try
            {
                ExecuteOracleParams(command, catalog.Text);
            }
            catch (Exception exception)
            {
                var message = string.Format("Error importing catalog value '{0}' (no: {1})", catalog.Text, catalog.CatNo);
                WriteToLogFile(logInfo, exception, message);
                skippedCatalogs.Add(catalog);
            }
        }

        /// <summary>
        /// Creates a temporary NCLOB on the server, fills it with text and returns it. The command
        /// must have no parameters on entry, because the result is read back as Parameters[0].
        /// Afterwards the tmpNClob parameter is still on the command and CommandText has been
        /// replaced, so the caller must reset both before reusing the command.
        /// </summary>
        public static OracleLob CreateTempLob(OracleCommand command, string text)
        {
            // create empty lob
            command.CommandText = "DECLARE dpNClob NCLOB; BEGIN DBMS_LOB.CREATETEMPORARY (dpNClob, False, 0); :tmpNClob := dpNClob; END;";
            OracleParameter lobParam = new OracleParameter("tmpNClob", OracleType.NClob) { Direction = ParameterDirection.Output };
            command.Parameters.Add(lobParam);
            command.ExecuteNonQuery();

            // update lop parameter with text content
            OracleLob lobObj = (OracleLob)command.Parameters[0].Value;
            lobObj.BeginBatch(OracleLobOpenMode.ReadWrite);

            // The NCLOB is filled with UTF-16 little-endian bytes, two per ordinary character, so
            // "abc" is written as 6 bytes.
            Byte[] utf16Bytes = Encoding.Unicode.GetBytes(text);
            lobObj.Write(utf16Bytes, 0, utf16Bytes.Length);
            lobObj.EndBatch();

            return lobObj;
        }

        public static long GetNextId(SqlCommand command, string prefix, string table)
        {
            long id = 0;
            command.CommandText = $"{prefix}_NextId";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@table", SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@id", SqlDbType.BigInt));
            command.Parameters["@table"].Value = table;
            command.Parameters["@id"].Direction = ParameterDirection.Output;

            command.ExecuteNonQuery();

            // The unboxing cast needs a non-null bigint output value.
            id += (long)command.Parameters["@id"].Value;

            command.Parameters.Clear();
            command.CommandType = CommandType.Text;

            return id;
        }

        /// <summary>
        /// Takes the next value of the Oracle sequence {table}_ID, which advances the sequence on
        /// every call. The query yields one row, whose value the loop keeps.
        /// </summary>
        public static long GetNextId(OracleCommand command, string table)
        {
            long id = 0;
            string sqlText = string.Format("select {0}_ID.nextval from dual", table);

            command.CommandText = sqlText;
            OracleDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                id = reader.GetInt64(0);
            }

            reader.Close();

            return id;
        }

        /// <summary>
        /// Returns true when another value of the same catalog, parent code and tenant (any Code
        /// other than code) already has this text in the target language; otherwise it repeats the
        /// check in language 0. Example: for CatNo 5, code 3, parentCode 0 and language 2, a row
        /// with Code 1 and the same text yields true, but a row with Code 3 does not count.
        /// </summary>
        public static bool CheckTextForCatalogValue(SqlCommand command, CatalogTable catalog, string tablePrefix, long targetLanguage, int code, int parentCode)
        {
            string sqlText = string.Format("select * from {0}_KA where KatNr = {1} and Code != {2} and Unterkat1 = {3} and SpracheNr = {4} and MandNr = {5} and Text = @text", tablePrefix, catalog.CatNo, code, parentCode, targetLanguage, catalog.TenantNr);
            command.CommandText = sqlText;
            command.Parameters.Clear();

            // A null text is sent as an empty string, since SqlClient reports a missing parameter
            // when Value is null.
            SqlParameter textParam = new SqlParameter("@text", SqlDbType.NVarChar) { Value = catalog.Text ?? string.Empty };
            command.Parameters.Add(textParam);

            var reader = command.ExecuteReader();
            // The command has already executed, so its parameters can be cleared while the reader
            // is open, leaving the command ready for the base-language check.
            command.Parameters.Clear();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();

            // Check base language
            return CheckTextForCatalogValueInBaseLang(command, catalog, tablePrefix, code, parentCode);
        }

        /// <summary>
        /// Oracle form of the same check, binding catalog.Text as :text exactly as it is.
        /// </summary>
        public static bool CheckTextForCatalogValue(OracleCommand command, CatalogTable catalog, string tablePrefix, long targetLanguage, int code, int parentCode)
        {
            string sqlText = string.Format("select * from {0}_KA where KatNr = {1} and Code != {2} and Unterkat1 = {3} and SpracheNr = {4} and MandNr = {5} and Text =: text",
                tablePrefix, catalog.CatNo, code, parentCode, targetLanguage, catalog.TenantNr);
            command.CommandText = sqlText;
            command.Parameters.Clear();

            OracleParameter textParam = new OracleParameter("text", OracleType.NVarChar) { Value = catalog.Text };
            command.Parameters.Add(textParam);

            var reader = command.ExecuteReader();
            command.Parameters.Clear();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();

            // Check base language
            return CheckTextForCatalogValueInBaseLang(command, catalog, tablePrefix, code, parentCode);
        }

        /// <summary>
        /// Base-language (SpracheNr 0) form of the duplicate check. It returns true when another
        /// Code under the same parent and tenant already has this text.
        /// </summary>
        public static bool CheckTextForCatalogValueInBaseLang(SqlCommand command, CatalogTable catalog, string tablePrefix, int code, int parentCode)
        {
            string sqlText = string.Format("select * from {0}_KA where KatNr = {1} and Code != {2} and Unterkat1 = {3} and SpracheNr = 0 and MandNr = {4} and Text = @text", tablePrefix, catalog.CatNo, code, parentCode, catalog.TenantNr);
            command.CommandText = sqlText;
            command.Parameters.Clear();

            SqlParameter textParam = new SqlParameter("@text", SqlDbType.NVarChar) { Value = catalog.Text ?? string.Empty };
            command.Parameters.Add(textParam);

            var reader = command.ExecuteReader();
            command.Parameters.Clear();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();

            return false;
        }

        /// <summary>
        /// Oracle form of the base-language check.
        /// </summary>
        public static bool CheckTextForCatalogValueInBaseLang(OracleCommand command, CatalogTable catalog, string tablePrefix, int code, int parentCode)
        {
            string sqlText = string.Format("select * from {0}_KA where KatNr = {1} and Code != {2} and Unterkat1 = {3} and SpracheNr = 0 and MandNr = {4} and Text =: text",
                tablePrefix, catalog.CatNo, code, parentCode, catalog.TenantNr);
            command.CommandText = sqlText;
            command.Parameters.Clear();

            OracleParameter textParam = new OracleParameter("text", OracleType.NVarChar) { Value = catalog.Text };
            command.Parameters.Add(textParam);

            var reader = command.ExecuteReader();
            command.Parameters.Clear();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();

            return false;
        }

        // normal text
        public static bool IsSealedText(SqlCommand command, int textId, int configId)
        {
            // True when PORTAL_TEXT has a row for this textid and configid with is_sealed = 1. The
            // reader is closed on both paths so the command can run again.
            string sqlText = string.Format("select * from PORTAL_TEXT where textid = {0} and configid = {1} and is_sealed = 1", textId, configId);
            command.CommandText = sqlText;

            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();
            return false;
        }

        // custom text
        public static bool IsSealedTextCustom(SqlCommand command, int textId, int configId)
        {
            // Same check on PORTAL_TEXT_CUSTOM, limited to rows with langid -1.
            string sqlText = string.Format("select * from PORTAL_TEXT_CUSTOM where textid = {0} and langid = -1 and configid = {1} and is_sealed = 1", textId, configId);
            command.CommandText = sqlText;

            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                reader.Close();
                return true;
            }
            reader.Close();
            return false;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal, turning it's
        /// into it''s. Null stays null, which string.Format renders as an empty string.
        /// </summary>
        internal static string EscapeSqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Builds the _KW insert for one CreateCatalogService record. With no parents the texts are
        /// KwText and KwNtext; type "N" adds KwNutext, and type "U" adds both KwUtext and KwNutext.
        /// SQL Server gets the texts inline as escaped N'...' literals, while Oracle gets
        /// placeholders for ExecuteOracleParams. With a parent and any other type, the result stays
        /// an empty string.
        /// </summary>
        public static string SetQuery(CatalogMaintenance catalog, string tablePrefix, bool isMss, long id, int stationNr)
        {
            string sqlText = string.Empty;
            // The Neu column receives the value of Page4Import.GetDateTime, placed in the SQL text
            // unchanged.
            var date = Page4Import.GetDateTime();

            /// K/W 0/0/nnn.0
            if (catalog.CatalogParent1Nr == 0 && catalog.CatalogParent2Nr == 0)
            {
                if (isMss) // use MSSQL
                {
                    // A null text escapes to null and is written as N'', so the column gets an
                    // empty string, not NULL.
                    sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', N'{5}', N'{6}', {7}, {8}, {9}, {10}, {11}, {12}, {13})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwNtext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, EscapeSqlText(catalog.KwText), EscapeSqlText(catalog.KwNText), date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                }
                else // use ORACLE
                {
                    // Here only the ID, the numbers and KwArt are written into the SQL; both texts
                    // are placeholders bound by name.
                    sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', : KwText, : KwNtext, {5}, {6}, {7}, {8}, {9}, {10}, {11})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwNtext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                }
            }
            else
            {
                /// K/W 11/0/nnn.0
                if (catalog.CatalogType == "N")
                {
                    if (isMss) // use MSSQL
                    {
                        sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', N'{5}', N'{6}', N'{7}', {8}, {9}, {10}, {11}, {12}, {13}, {14})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwNtext, KwNutext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, EscapeSqlText(catalog.KwText), EscapeSqlText(catalog.KwNText), EscapeSqlText(catalog.KwNUText), date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                    }
                    else // use ORACLE
                    {
                        sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', : KwText, : KwNtext, : KwNutext, {5}, {6}, {7}, {8}, {9}, {10}, {11})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwNtext, KwNutext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                    }
                }
                /// K/W 71/72/x
                if (catalog.CatalogType == "U")
                {
                    if (isMss) // use MSSQL
                    {
                        sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', N'{5}', N'{6}', N'{7}', N'{8}', {9}, {10}, {11}, {12}, {13}, {14}, {15})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwUtext, KwNtext, KwNutext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, EscapeSqlText(catalog.KwText), EscapeSqlText(catalog.KwUText), EscapeSqlText(catalog.KwNText), EscapeSqlText(catalog.KwNUText), date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                    }
                    else // use ORACLE
                    {
                        sqlText = string.Format("insert into {0}_KW ({1}) values ({2}, {3}, N'{4}', : KwText, : KwUtext, : KwNtext, : KwNutext, {5}, {6}, {7}, {8}, {9}, {10}, {11})", tablePrefix, "ID, KwKnr, KwArt, KwText, KwUtext, KwNtext, KwNutext, Neu, SpracheNr, AstNr, MandNr, UgMandNr, NeuMandNr, NeuUgMandNr", id, catalog.CatalogNr, catalog.CatalogType, date, catalog.LanguageNr, stationNr, catalog.MandNr, catalog.UgMandNr, catalog.NeuMandNr, catalog.NeuUgMandNr);
                    }
                }
            }

            return sqlText;
        }

        /// <summary>
        /// Builds the select that looks for an existing _KA row for the value. With
        /// databaseIndependent set, it matches ExtKey in the target language, or ExtKeyBaseLang in
        /// language 0 when ExtKey is empty. Without it, it matches Code and Unterkat1 in the target
        /// language.
        /// </summary>
        public static string SetQuery(CatalogTable catalog, string tablePrefix, long targetLanguage, bool databaseIndependent)
        {
            string sqlText;

            if (databaseIndependent)
            {
                // Only an exact empty string takes the base-language branch. A null ExtKey takes
                // this branch and, escaped to null, is matched as ExtKey = ''.
                if (catalog.ExtKey != string.Empty)
                {
                    sqlText = string.Format("select KatNr, SpracheNr, MandNr, Code, Unterkat1, ExtKey from {0}_KA where KatNr = {1} and SpracheNr = {2} and MandNr = {3} and ExtKey = '{4}'", tablePrefix, catalog.CatNo, targetLanguage, catalog.TenantNr, EscapeSqlText(catalog.ExtKey));
                }
                else
                {
                    sqlText = string.Format("select KatNr, SpracheNr, MandNr, Code, Unterkat1, ExtKey from {0}_KA where KatNr = {1} and SpracheNr = 0 and MandNr = {2} and ExtKey = '{3}'", tablePrefix, catalog.CatNo, catalog.TenantNr, EscapeSqlText(catalog.ExtKeyBaseLang));
                }
            }
            else
            {
                sqlText = string.Format("select KatNr, SpracheNr, MandNr, Code, Unterkat1 from {0}_KA where KatNr = {1} and SpracheNr = {2} and MandNr = {3} and Code = {4} and Unterkat1 = {5}", tablePrefix, catalog.CatNo, targetLanguage, catalog.TenantNr, catalog.Code, catalog.ParentCode);
            }

            return sqlText;
        }

        /// <summary>
        /// Builds the _KA insert for one value, with the text left as a :text placeholder. ExtKey
        /// is written only when databaseIndependent is set and ExtKey is not empty.
        /// </summary>
        public static string SetQuery(CatalogTable catalog, string tablePrefix, long targetLanguage, long id, bool databaseIndependent)
        {
            string sqlText;

            if (databaseIndependent)
            {
                if (catalog.ExtKey != string.Empty)
                {
                    sqlText = string.Format("insert into {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, ExtKey, Code, Unterkat1) values ({1}, {2}, {3}, {4}, : text, '{5}', {6}, {7})", tablePrefix, id, catalog.CatNo, targetLanguage, catalog.TenantNr, EscapeSqlText(catalog.ExtKey), catalog.Code, catalog.ParentCode);
                }
                else
                {
                    sqlText = string.Format("insert into {0}_KA (ID, KatNr, SpracheNr, MandNr, Text, Code, Unterkat1) values ({1}, {2}, {3}, {4}, : text, {5}, {6})", tablePrefix, id, catalog.CatNo, targetLanguage, catalog.TenantNr, catalog.Code, catalog.ParentCode);
                }
            }
            else
            {
                sqlText = string.Format("insert into {0}_KA (ID, KatNr, SpracheNr, MandNr, Code, Unterkat1, Text) values ({1}, {2}, {3}, {4}, {5}, {6}, : text)", tablePrefix, id, catalog.CatNo, targetLanguage, catalog.TenantNr, catalog.Code, catalog.ParentCode);
            }

            return sqlText;
        }

        /// <summary>
        /// Appends the message, the exception's message and its stack trace to logInfo as three
        /// lines. Nothing is written to a file here; saving the log is up to the code that owns the
        /// StringBuilder.
        /// </summary>
        public static void WriteToLogFile(StringBuilder logInfo, Exception exception, string message)
        {
            logInfo.AppendLine(message);
            logInfo.AppendLine(exception.Message);
            logInfo.AppendLine(exception.StackTrace);
        }
    }
}
