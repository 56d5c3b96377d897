namespace update.Lib.Logging
{
    /// <summary>
    /// How a formatter writes an enum value such as the <see cref="LogLevel"/>.
    /// </summary>
    public enum LogEnumValueFormat
    {
        /// <summary>The value is not written.</summary>
        None,

        /// <summary>The name of the value is written.</summary>
        Name,

        /// <summary>The numeric value is written.</summary>
        Value
    }
}
