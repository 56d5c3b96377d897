/*
 * Loads language rows from three kinds of source into LanguageTable objects. Each loader opens its
 * own connection, runs the query text supplied by the caller, maps each row in a reader loop and
 * returns the list. The caller's query must return the column names or positions each loader
 * expects. The SQL Server and Oracle loaders fill number, name and the two catalog flags, while
 * the third reads the designer database and fills the id, the name and an optional number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Windows;

namespace TranslationTool
{
    public class LanguageTable
    {
        public static string Tableshort = "_00";
        public long LanguageNr { get; set; }
        public string LanguageName { get; set; }
        public byte LangMm { get; set; }
        public bool CatLang { get; set; }
        public bool CatBaseLang { get; set; }
        public int LangId { get; set; }

        public static List<LanguageTable> GetLanguagesFromMss(string crmConnectionString, string query)
        {
            List<LanguageTable> languages = new List<LanguageTable>();
            using (SqlConnection connection = new SqlConnection(crmConnectionString))
            {
                SqlCommand selectCommand = connection.CreateCommand();
                selectCommand.Connection.Open();
                selectCommand.CommandText = query;
                SqlDataReader reader = selectCommand.ExecuteReader();

                while (reader.Read())
                {
                    // Columns are unboxed directly, so ID must come back as a 64-bit integer,
                    // SpracheMM as a byte and both flag columns as bool. Any other type throws
                    // InvalidCastException.
                    LanguageTable language = new LanguageTable
                    {
                        LanguageNr = (long)reader["ID"],
                        LanguageName = reader["SpracheText"].ToString(),
                        LangMm = (byte)reader["SpracheMM"],
                        CatLang = (bool)reader["KatSprache"],
                        CatBaseLang = (bool)reader["KatBasisSprache"]
                    };

                    languages.Add(language);
                }
                reader.Close();
                connection.Close();
            }

            return languages;
        }

        public static List<LanguageTable> GetLanguagesFromOra(string crmConnectionString, string query)
        {
            List<LanguageTable> languages = new List<LanguageTable>();
            using (OracleConnection connection = new OracleConnection(crmConnectionString))
            {
                OracleCommand selectCommand = connection.CreateCommand();
                // The using block disposes the connection even if a read throws before the
                // explicit Close calls are reached.
                selectCommand.Connection.Open();
                selectCommand.CommandText = query;
                OracleDataReader reader = selectCommand.ExecuteReader();

                while (reader.Read())
                {
                    // Ordinals 0 and 2 are read as decimal and then narrowed, so 2m becomes 2, and
                    // a value above 255 makes the byte conversion throw OverflowException. Each
                    // flag column arrives as a byte array and only its first byte is tested, so
                    // {1} gives true and {0} gives false.
                    LanguageTable language = new LanguageTable
                    {
                        LanguageNr = (long)reader.GetDecimal(0),
                        LanguageName = reader["SpracheText"].ToString(),
                        LangMm = (byte)reader.GetDecimal(2),
                        CatLang = Convert.ToBoolean(((byte[])reader["KatSprache"])[0]),
                        CatBaseLang = Convert.ToBoolean(((byte[])reader["KatBasisSprache"])[0])
                    };

                    languages.Add(language);
                }
                reader.Close();
                connection.Close();
            }

            return languages;
        }

        public static List<LanguageTable> GetLanguages(string designerConnectionString, string query)
        {
            List<LanguageTable> languages = new List<LanguageTable>();
            using (SqlConnection connection = new SqlConnection(designerConnectionString))
            {
                SqlCommand selectCommand = connection.CreateCommand();
                selectCommand.Connection.Open();
                selectCommand.CommandText = query;
                SqlDataReader reader = selectCommand.ExecuteReader();

                while (reader.Read())
                {
                    LanguageTable language = new LanguageTable
                    {
                        LangId = (int)reader["langid"],
                        LanguageName = reader["name"].ToString()
                    };

                    // A database null turns into an empty string here, so rows without a value
                    // keep LanguageNr at its default of 0 instead of failing the int cast.
                    if (!string.IsNullOrEmpty(reader["mmsublanguage"].ToString()))
                    {
                        language.LanguageNr = (int)reader["mmsublanguage"];
                    }

                    languages.Add(language);
                }
                reader.Close();
                connection.Close();
            }

            return languages;
        }
    }
}
