namespace update.Crm.Core.Contracts
{

    /// <summary>
    /// Enumerates the desktop configuration section types.
    /// <para />
    /// This enumeration is obsolete and should not be used.
    /// </summary>
    /// <remarks>
    /// * Many types are not supported neither by v14 nor by v15.
    /// </remarks>
    public enum ConfigurationSectionType
    {
        /// <summary>
        /// Every member has an explicit number from 0 to 52 with no gaps, so reordering members
        /// leaves their values unchanged.
        /// </summary>
        UNDEFINED = 0,
        OPTION = 1,
        LA_OFF = 2,
        OR_OFF = 3,
        DDE = 4,
        FONT = 5,
        EXPORT = 6,
        COMM = 7,
        MASK = 8,
        EC = 9,
        UPD_WEB = 10,
        WORKFLOW = 11,
        REGISTRY = 12,
        MM_SERVER = 13,
        QUOTEMAKER = 14,
        CP_FR_FD = 15,
        ST_OPTION = 16,
        TM_OPTION = 17,
        OP_DEF_CFG = 18,
        LOADSTART = 19,
        POS = 20,
        LISTUNG = 21,
        LISTEN = 22,
        CAMPAIGNS = 23,
        CALENDAR = 24,
        MSSQL = 25,
        ORACLE = 26,
        TRANSFERFIELDS = 27,
        TRIGGER = 28,
        ANALISIS = 29,
        SEARCH = 30,
        RESOURCEN = 31,
        CP_FELD = 32,
        PARTNERROLLE = 33,
        DATAMODEL = 34,
        REPORT = 35,
        SECURITY = 36,
        DOCUMENT = 37,
        BESTAND = 38,
        MUSTER = 39,
        TEXTPROC = 40,
        MATCHUP = 41,
        PHONE = 42,
        CATALOGS = 43,
        SUPPORT_DEF = 44,
        EXT_ADDR_FIND = 45,
        GEOCODING = 46,
        BW_LIST = 47,
        SEARCH_TN = 48,
        TEMPLATES = 49,
        SOCIAL = 50,
        ASSOCIATIONS = 51,
        SALES = 52,

        /// <summary>
        /// MAX is one past SALES (52), which is the number of members excluding MAX. A new type
        /// would take 53 and move MAX to 54.
        /// </summary>
        MAX = 53  // upper bound of configuration section type values, must be adjusted for new types
    }
}
