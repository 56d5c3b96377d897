namespace update.Lib.Contracts {
    public enum TypeConverterNumberValueType {
        Number,
        SimpleNumber,
        Percent,
        Amount
    }
}
