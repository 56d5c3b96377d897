/*
 * Contracts for converting between strings and booleans, integers, doubles, dates, times and
 * date-times. The conversions are steered by settable formatting state: leniency, zero-as-empty,
 * amount and percent postfixes, a date-time format, number format info, and the characters for
 * true and false. Most parse methods take a default value as an optional parameter, while ToDate,
 * ToTime and ToDateTime offer separate overloads with and without a default. The unsigned parsers
 * live in a separate interface marked CLSCompliant(false), so the main interface avoids unsigned
 * types.
 */
namespace update.Lib.Contracts
{
    using System;
    using System.Globalization;

    public interface ITypeConverter
    {
        bool Lenient { get; set; }
        bool ZeroIsEmpty { get; set; }
        string AmountPostfix { get; set; }
        string PercentPostfix { get; set; }
        IDateTimeFormat DateTimeFormat { get; set; }
        NumberFormatInfo NumberFormatInfo { get; set; }
        char BooleanTrue { get; set; }
        char BooleanFalse { get; set; }

        bool ToBoolean(string value, bool defaultValue = false);
        short ToInt16(string value, short defaultValue = 0);
        int ToInt32(string value, int defaultValue = 0);
        long ToInt64(string value, long defaultValue = 0);
        double ToDouble(string value, double defaultValue = 0.0, TypeConverterNumberValueType numberType = TypeConverterNumberValueType.Number);
        DateTime ToDate(string value);
        DateTime ToDate(string value, DateTime defaultValue);
        TimeSpan ToTime(string value);
        TimeSpan ToTime(string value, TimeSpan defaultValue);
        DateTime ToDateTime(string dateValue, string timeValue);
        DateTime ToDateTime(string dateValue, string timeValue, DateTime defaultValue);
        DateTime ToDateTime(string value);
        DateTime ToDateTime(string value, DateTime defaultValue);
        string ToString(DateTime value, TypeConverterDateStringType valueType = TypeConverterDateStringType.Date);
        /// <summary>
        /// This overload takes an explicit IDateTimeFormat instead of reading the DateTimeFormat
        /// property.
        /// </summary>
        string ToString(DateTime value, TypeConverterDateStringType valueType, IDateTimeFormat dateTimeFormat);
        string ToString(string value, TypeConverterDateStringType valueType);
        string ToString(TimeSpan value, TypeConverterTimeStringType valueType = TypeConverterTimeStringType.Time);
        string ToString(bool value);
        string ToString(short value, TypeConverterNumberValueType valueType = TypeConverterNumberValueType.Number);
        string ToString(int value, TypeConverterNumberValueType valueType = TypeConverterNumberValueType.Number);
        string ToString(long value, TypeConverterNumberValueType valueType = TypeConverterNumberValueType.Number);
        string ToString(double value, TypeConverterNumberValueType valueType = TypeConverterNumberValueType.Number);
        /// <summary>
        /// This overload takes an explicit NumberFormatInfo instead of reading the NumberFormatInfo
        /// property.
        /// </summary>
        string ToString(double value, TypeConverterNumberValueType valueType, NumberFormatInfo numberFormatInfo);
    }

    [System.CLSCompliant(false)]
    public interface ITypeConverterNonCLS
    {
        ushort ToUInt16(string value, ushort defaultValue = 0);
        uint ToUInt32(string value, uint defaultValue = 0);
        ulong ToUInt64(string value, ulong defaultValue = 0);
    }
}
