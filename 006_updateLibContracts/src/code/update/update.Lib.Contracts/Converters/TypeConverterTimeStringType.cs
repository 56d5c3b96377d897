namespace update.Lib.Contracts {
    public enum TypeConverterTimeStringType {
        Time,
        TimeWithSeconds,
        TimeWithMillis,
        HHMM,
        HHMMSS,
        HHMMSSTTT,
        TimeXml
    }
}
