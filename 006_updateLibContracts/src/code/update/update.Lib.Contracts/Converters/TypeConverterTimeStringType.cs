/*
 * Time string formats numbered from Time = 0 to TimeXml = 6; the trailing aliases reuse those
 * values, e.g. TimeFullWithoutSeperators equals HHMM, 3.
 */
namespace update.Lib.Contracts {
    public enum TypeConverterTimeStringType {
        Time,
        TimeWithSeconds,
        TimeWithMillis,
        HHMM,
        HHMMSS,
        HHMMSSTTT,
        TimeXml,
        // The names that update.Lib's TypeConverter uses.
        TimeWithMinutes = Time,
        TimeWithMilliseconds = TimeWithMillis,
        TimeFullWithoutSeperators = HHMM,
        TimeFullWithoutSeperatorsButSeconds = HHMMSS,
        TimeFullWithoutSeperatorsButSecondsAndMilliseconds = HHMMSSTTT,
        StandardProbabilisticTime = TimeXml
    }
}
