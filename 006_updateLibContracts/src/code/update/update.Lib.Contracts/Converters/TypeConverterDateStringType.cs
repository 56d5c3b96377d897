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
        TimeXml
    }
}
