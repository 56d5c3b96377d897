using System;
using System.Xml;
using System.Xml.XPath;
using TranslationTool.Enums;
namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Holds settings used for settings database connection params.
    /// </summary>
    public class DataSourceSettings
    {
        /// <summary>
        /// Constructor initializing structure fields.
        /// </summary>
        /// <param name="database">Database type.</param>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="tablePrefix">Table prefix.</param>
        /// <param name="designerConnectionString">Designer connection string.</param>
        public DataSourceSettings(DatabaseType database, string connectionString, string tablePrefix, string designerConnectionString)
        {
            // Values are stored as given, with no null or empty checks; GetDataSourceSettings is
            // what enforces presence.
            Database = database;
            ConnectionString = connectionString;
            TablePrefix = tablePrefix;
            DesignerConnectionString = designerConnectionString;
        }

        /// <summary>
        /// Gets / sets database type.
        /// </summary>
        public DatabaseType Database { get; set; }

        /// <summary>
        /// Gets / sets connection string.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Gets / sets table prefix.
        /// </summary>
        public string TablePrefix { get; set; }

        /// <summary>
        /// Gets / sets designer connection string.
        /// </summary>
        public string DesignerConnectionString { get; set; }

        /// <summary>
        /// Parses xml configuration to get database connection settings.
        /// </summary>
        /// <param name="configuration">Xml conguration file (xpath navigator)</param>
        /// <returns>Structure holding database connection settings; throws when a required node is missing.</returns>
        public static DataSourceSettings GetDataSourceSettings(XPathNavigator configuration)
        {
            // Mss is the default. A Database value other than exactly "MSS" or "ORA"
            // (case-sensitive, after trimming) leaves Mss in place instead of failing.
            DatabaseType database = DatabaseType.Mss;
            string connectionString;
            string tablePrefix;
            string designerConnectionString;
            // Paths are relative to the navigator's current node, so it must sit on the parent of
            // TranslationTool, such as the document root. A navigator already on TranslationTool
            // finds nothing and throws for DataSource.
            if (configuration.SelectSingleNode("TranslationTool/DataSource") != null)
            {
                // Nodes are checked in the order Database, ConnectionString, TablePrefix,
                // DesignerConnectionString. The first missing one throws with code 2 and its name.
                // An element that is present but empty passes with an empty string.
                var databaseNode = configuration.SelectSingleNode(@"TranslationTool/DataSource/Database");
                if (databaseNode != null)
                {
                    // Only the database type is trimmed; the other values keep any surrounding
                    // whitespace.
                    string databaseValue = databaseNode.Value.Trim();
                    if (databaseValue == "MSS")
                        database = DatabaseType.Mss;
                    if (databaseValue == "ORA")
                        database = DatabaseType.Ora;
                }
                else
                {
                    throw new XmlNodeNotFoundException(2, "Database");
                }

                var connectionStringNode = configuration.SelectSingleNode(@"TranslationTool/DataSource/ConnectionString");
                if (connectionStringNode != null)
                {
                    connectionString = connectionStringNode.Value;
                }
                else
                {
                    throw new XmlNodeNotFoundException(2, "ConnectionString");
                }

                var tablePrefixNode = configuration.SelectSingleNode(@"TranslationTool/DataSource/TablePrefix");
                if (tablePrefixNode != null) {
                    tablePrefix = tablePrefixNode.Value;
                }
                else
                {
                    throw new XmlNodeNotFoundException(2, "TablePrefix");
                }

                var designerConnectionStringNode = configuration.SelectSingleNode(@"TranslationTool/DataSource/DesignerConnectionString");
                if (designerConnectionStringNode != null)
                {
                    designerConnectionString = designerConnectionStringNode.Value;
                }
                else
                {
                    throw new XmlNodeNotFoundException(2, "DesignerConnectionString");
                }
            }
            else
            {
                throw new XmlNodeNotFoundException(2, "DataSource");
            }
            return new DataSourceSettings(database, connectionString, tablePrefix, designerConnectionString);
        }
    }
}
