namespace update.Lib.Contracts {
    /// <summary>
    /// NumberWithoutSeperators below shares value 1 with SimpleNumber, so either name may print.
    /// </summary>
    public enum TypeConverterNumberValueType {
        Number,
        SimpleNumber,
        Percent,
        Amount,
        // The name that update.Lib's TypeConverter uses: a number without group separators.
        NumberWithoutSeperators = SimpleNumber
    }
}
