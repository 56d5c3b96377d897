/*
 * Bit flags combined with | to steer cursor operations: reading, caching, rights checks, catalog
 * and number output, counting and writing. Several names are aliases with the same value, so
 * setting one sets every name that shares that bit.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    [Flags]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
    public enum CursorFlags
    {
        None = 0x00,

        // flags usable for read operations

        ReadRecordComplete = 0x01,
        /// <summary>
        /// Alias of ReadRecordComplete, so both names test and set bit 0x01.
        /// </summary>
        ReadForUpdate = ReadRecordComplete,

        ReadRecordIntoCache = 0x02,
        CacheRecords = ReadRecordIntoCache,

        ReadRecordSearchInCache = 0x08,

        ReadReverse = 0x04,

        ReadFieldsForLinks = 0x10,
        ReadRecordLinkFields = ReadFieldsForLinks,

        IgnoreRights = 0x20,

        ReadRecordCheckViewRights = 0x40,

        CreateSummedRecord = 0x80,
        /// <summary>
        /// Alias of CreateSummedRecord (0x80); the other alias pairs here work the same way.
        /// </summary>
        DoNotCheckRecordRights = CreateSummedRecord,

        SubRecordMustExist = 0x100,

        CheckSubRecordExistenceOnly = 0x200,
        DoNotCheckFieldRights = CheckSubRecordExistenceOnly,

        CheckNonExistenceSubRecord = 0x400,

        WriteCatalogAddValues = 0x800,
        SubRecordIsOptional = WriteCatalogAddValues,

        CatalogValuesAreNumeric = 0x1000,

        ReadLastUpdatedFields = 0x2000,

        ReadDeletedRecords = 0x4000,
        /// <summary>
        /// Same value, 0x4000, as ReadDeletedRecords, but marked obsolete.
        /// </summary>
        [Obsolete("Use 'ReadDeletedRecords' instead.")]
        ReadRecordIgnoreDeletedFlag = 0x4000,

        CountOnly = 0x8000,

        CatalogValuesAreInBaseLanguage = 0x10000,

        DisableOracleDecodeWorkAround = 0x20000,
        DisableOracleRowNumWorkAround = 0x40000,

        CatalogValuesAreNumericStrict = 0x80000,

        FixedCatalogValuesAreNumericStrict = 0x100000,

        NumbersAreNotFormated = 0x200000,

        NoPercentSign = 0x400000,
        NormalizePercentValues = 0x800000,

        CatalogsOutputNumericAndText = 0x1000000,

        PrimarySort = 0x2000000,

        /// <summary>
        /// Sets two bits, 0x10000000 and 0x04000000, so a HasFlag check needs both.
        /// </summary>
        ReturnXmlData = 0x14000000,  // used for an xml/xslt support



        // flags usable for write operations

        WriteAbortOnError = 0x400
    }
}
