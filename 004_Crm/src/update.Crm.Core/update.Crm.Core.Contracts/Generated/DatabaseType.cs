/*
 * Database backend kind with implicit values MSSQL = 0 and ORACLE = 1.
 */
namespace update.Crm.Core.Contracts
{
    public enum DatabaseType
    {
        MSSQL,
        ORACLE,
    }
}
