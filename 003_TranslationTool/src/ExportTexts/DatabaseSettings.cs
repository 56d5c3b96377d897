/*
 * Groups the database type, both connection strings, the table prefix and a Settings object into
 * one plain carrier with no logic.
 */
namespace TranslationTool.ExportTexts
{
    public class DatabaseSettings
    {
        public TranslationTool.Enums.DatabaseType DatabaseType { get; set; }
        public string CrmConnectionString { get; set; }
        public string TablePrefix { get; set; }
        public string DesignerConnectionString { get; set; }
        public Settings Settings { get; set; }
    }
}
