/*
 * Read-only identity of the underlying database: name, data source, table prefix and type.
 */
namespace update.Crm.Core.Contracts
{
    public interface IDatabase
    {
        string DatabaseName { get; }
        string DataSource { get; }
        string TablePrefix { get; }
        DatabaseType DatabaseType { get; }
    }
}
