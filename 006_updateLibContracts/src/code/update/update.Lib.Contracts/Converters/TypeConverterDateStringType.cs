/*
 * Date and time string formats numbered implicitly from Date = 0 to TimeXml = 10; the trailing
 * alias names add no values of their own.
 */
namespace update.Lib.Contracts {
    public enum TypeConverterDateStringType {
        Date,
        Time,
        TimeWithSeconds,
        TimeWithMillis,
        DateTime,
        DateTimeWithSeconds,
        DateTimeWithMillis,
        YYYYMMDD, // Date string with special format "YYYYMMDD"
        DateXml,
        DateTimeXml,
        TimeXml,
        // The names that update.Lib's TypeConverter uses.
        TimeWithMinutes = Time,
        TimeWithMilliseconds = TimeWithMillis,
        DateTimeWithMinutes = DateTime,
        DateTimeWithMilliseconds = DateTimeWithMillis,
        /// <summary>
        /// DateWithLeadingZerosAndLongYear shares value 7 with YYYYMMDD, so a switch can't list
        /// both names as cases.
        /// </summary>
        DateWithLeadingZerosAndLongYear = YYYYMMDD,
        DateWithLongYear = DateXml,
        StandardProbabilisticDate = DateTimeXml,
        StandardProbabilisticTime = TimeXml
    }
}
