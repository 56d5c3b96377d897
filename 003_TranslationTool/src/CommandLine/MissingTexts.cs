/*
 * Reads the designer entries of the export with Import.ReadItems and loads every text id of
 * PORTAL_TEXT into a set with one query. It then writes a summary line to the console and to the
 * log, and logs a line for each entry whose id is not in the set.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace TranslationTool.CommandLine
{
    /// <summary>
    /// Logs the designer texts of an XML export (--missingIds --xml=...) whose text id the designer database
    /// (PORTAL_TEXT) does not hold: they could not be imported there
    /// </summary>
    public class MissingTexts
    {
        public void LogMissingTexts(string xmlFile, string connectionString, StringBuilder logInfo)
        {
            var items = Import.ReadItems(xmlFile);
            // Holding all ids in a hash set keeps each check cheap and turns duplicate ids in the
            // table into one.
            var textIds = new HashSet<int>();
            using (var connection = new SqlConnection(connectionString))
            {
                SqlCommand command = connection.CreateCommand();
                connection.Open();
                command.CommandText = "SELECT textid FROM PORTAL_TEXT";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        textIds.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }

            // Entries are matched by TextId alone. An entry that carries a text group and number
            // still counts as missing when its id is absent, even though the import would look it
            // up by group and number.
            var missing = items.Where(item => !textIds.Contains(item.TextId)).ToList();
            var summary = string.Format("{0} of the {1} designer texts of {2} are missing from the database", missing.Count, items.Count, xmlFile);
            Console.WriteLine(summary);
            logInfo.AppendLine(summary);
            foreach (var item in missing)
            {
                logInfo.AppendLine(string.Format("Missing TextId {0} (config: {1}, textGroup: {2}, no: {3}): {4}", item.TextId, item.ConfigId, item.TextGrpName, item.No, item.Text));
            }
        }
    }
}
