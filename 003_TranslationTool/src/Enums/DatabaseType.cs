namespace TranslationTool.Enums
{
    /// <summary>
    /// The database server of the CRM database
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// Microsoft SQL Server
        /// </summary>
        Mss,

        /// <summary>
        /// Oracle
        /// </summary>
        Ora
    }
}
