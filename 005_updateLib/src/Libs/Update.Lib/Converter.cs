using System;
using System.Globalization;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts;
using update.Lib.Extensions;

namespace update.Lib
{
  /// <summary>
  /// <see cref="ITypeConverter"/> converter.
  /// </summary>
  [Export(typeof(ITypeConverter))]
  public class TypeConverter : ITypeConverter, ITypeConverterNonCLS
  {
    private static readonly ITypeConverter _invariantTypeConverter = CreateInvariantTypeConverter();
    /// <summary> <see cref="ITypeConverter"/> converter for XML.
    /// </summary>
    public static ITypeConverter XmlTypeConverter 
    {  
      get{ return _xmlTypeConverter; }    
    }
    /// <summary> <see cref="ITypeConverter"/> converter for invariant format.
    /// </summary>
    public static ITypeConverter InvariantTypeConverter 
    {  
      get{ return _invariantTypeConverter; }    
    }
    /// <summary> Initializes a new instance of the <see cref="TypeConverter"/> class.
    /// </summary>
    /// <remarks>
    /// The type converter pre-sets the <see cref="NumberFormatInfo"/> and <see cref="IDateTimeFormat"/>
    /// to invariant formats.
    /// </remarks>
    public TypeConverter()
    {
      _numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;
      _dateTimeFormat = update.Lib.DateTimeFormat.CreateInvariant();
    }

    #region fields

    private static readonly ITypeConverter _xmlTypeConverter = CreateXmlTypeConverter();

    private string _amountPostfix = ".-";

    private char _booleanFalse = '0';

    private char _booleanTrue = '1';

    private bool _isLenient = true;

    private string _percentPostfix = "%";

    private IDateTimeFormat _dateTimeFormat;

    private NumberFormatInfo _numberFormatInfo;

    #endregion



    #region ITypeConverter Members

    /// <summary>
    /// Specifies whether the converter is lenient; in case of wrong
    /// String it returns the default value instead of throwing an exception.
    /// </summary>
    public virtual bool Lenient
    {
      get { return _isLenient; }
      set { _isLenient = value; }
    }

    public virtual IDateTimeFormat DateTimeFormat
    {
      get { return _dateTimeFormat; }
      set { _dateTimeFormat = value; }
    }

    public virtual NumberFormatInfo NumberFormatInfo
    {
      get { return _numberFormatInfo; }
      set { _numberFormatInfo = value; }
    }

    public virtual char BooleanTrue
    {
      get { return _booleanTrue; }
      set { _booleanTrue = value; }
    }

    public virtual char BooleanFalse
    {
      get { return _booleanFalse; }
      set { _booleanFalse = value; }
    }

    public virtual bool ZeroIsEmpty
    {
      get; 
      set;
    }

    public virtual string AmountPostfix
    {
      get { return _amountPostfix; }
      set
      {
        if (value == null) throw new ArgumentNullException("value");
        _amountPostfix = value;
      }
    }

    public virtual string PercentPostfix
    {
      get { return _percentPostfix; }
      set
      {
        if (value == null) throw new ArgumentNullException("value");
        _percentPostfix = value;
      }
    }


    public virtual DateTime ToDate(string value)
    {
      return ToDate(value, DateTime.MinValue);
    }

    /// <summary>
    /// Converts a user readable date string into a <see cref="DateTime"/>.
    /// </summary>
    /// <param name="value">A date readable in the culture defined by 'UserDateFormatInfo', e.g. '23.11.2003'.</param>
    /// <returns>Returns a date without time part, e.g. '23.11.2003, 00:00:00'.</returns>
    public virtual DateTime ToDate(string value, DateTime defaultValue)
    {
      try
      {
        if (value != null && value.Length == 8 && value.IsDigit())
        {
          return DateTools.FromYYYYMMDD(value);
        }
        return DateTools.FromDisplayDate(value, DateTimeFormat);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    public virtual TimeSpan ToTime(string value)
    {
      return ToTime(value, TimeSpan.Zero);
    }

    public virtual TimeSpan ToTime(string value, TimeSpan defaultValue)
    {
      try
      {
        if (!string.IsNullOrEmpty(value) && value.IsDigit())
        {
          if (value.Length == 4) return TimeTools.FromHHMM(value);
          if (value.Length == 6) return TimeTools.FromHHMMSS(value);
          if (value.Length == 9) return TimeTools.FromHHMMSSTTT(value);
        }
        return TimeTools.FromDisplayTime(value, DateTimeFormat);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    public virtual DateTime ToDateTime(string dateValue, string timeValue)
    {
      return ToDateTime(dateValue, timeValue, DateTime.MinValue);
    }

    public virtual DateTime ToDateTime(string dateValue, string timeValue, DateTime defaultValue)
    {
      try
      {
        var date = DateTools.FromDisplayDate(dateValue, DateTimeFormat);
        var time = TimeTools.FromDisplayTime(timeValue, DateTimeFormat);
        return date.Add(time);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    public virtual DateTime ToDateTime(string value)
    {
      return DateTools.FromDisplayDate(value, DateTimeFormat);
    }

    public virtual DateTime ToDateTime(string value, DateTime defaultValue)
    {
      try
      {
        return DateTools.FromDisplayDate(value, DateTimeFormat);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    /// <summary> Converts a user readable string into a bool value.
    /// </summary>
    /// <param name="value">A string containing one character. The first character
    /// is compared with <see cref="BooleanTrue"/> and
    /// <see cref="BooleanFalse"/>, wether it is true or false.</param>
    /// <returns><c>true</c> or <c>false</c>.
    /// If value is empty, false is returned.</returns>
    public virtual bool ToBoolean(string value, bool defaultValue)
    {
      if (value == null)
      {
        if (!Lenient) throw new FormatException("Cannot convert a value of null to a boolean.");
        return defaultValue;
      }

      if (0 >= value.Length) return false;

      if (BooleanTrue == value[0]) return true;
      if (BooleanFalse == value[0]) return false;

      if (!Lenient) throw new FormatException(String.Format("Value '{0}' could not be converted to a boolean. Only values '{0}' and '{1}' are allowed.", BooleanTrue, BooleanFalse));
      return defaultValue;
    }

    public virtual short ToInt16(string value, short defaultValue)
    {
      var tempValue = ToInt32(value, defaultValue);
      if (tempValue < short.MinValue || tempValue > short.MaxValue)
        throw new OverflowException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be stored in a variable of type Int16.", tempValue));
      return (short)tempValue;
    }

    /// <summary> Converts a user readable string into an <see cref="System.Int32"/>.
    /// </summary>
    /// <param name="value">A number together with number seperators e.g. '10.000'.</param>
    /// <param name="defaultValue">The default value to return</param>
    /// <returns><see cref="Int32"/></returns>
    public virtual int ToInt32(string value, int defaultValue)
    {
      if (string.IsNullOrEmpty(value)) return defaultValue;

      value = value.Trim();
      if (0 >= value.Length) return defaultValue;

      try
      {
        return int.Parse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    /// <summary> Converts a user readable string into an <see cref="System.Int64"/>.
    /// </summary>
    /// <param name="value">A number together with number seperators e.g. '10.000'.</param>
    /// <param name="defaultValue">The default value to return</param>
    /// <returns><see cref="Int64"/></returns>
    public virtual long ToInt64(string value, long defaultValue)
    {
      if (string.IsNullOrEmpty(value)) return defaultValue;

      value = value.Trim();
      if (0 >= value.Length) return defaultValue;

      try
      {
        return long.Parse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    /// <summary> Converts a user readable string into a <see cref="System.Double"/>.
    /// </summary>
    /// <param name="value">A number together with number seperators e.g. '10.000,22'.</param>
    /// <param name="defaultValue">The default value to return</param>
    /// <param name="numberType">The number format; percent and amount postfixes are removed.</param>
    /// <returns><see cref="Double"/></returns>
    public virtual double ToDouble(string value, double defaultValue, TypeConverterNumberValueType numberType)
    {
      if (string.IsNullOrEmpty(value)) return defaultValue;

      value = value.Trim();
      if (0 >= value.Length) return defaultValue;

      if (numberType == TypeConverterNumberValueType.Percent)
      {
        if (!string.IsNullOrEmpty(PercentPostfix))
        {
          value = value.TrimEnd(PercentPostfix, StringComparison.CurrentCulture);
        }
      }
      if (numberType == TypeConverterNumberValueType.Amount)
      {
        if (!string.IsNullOrEmpty(AmountPostfix))
        {
          value = value.TrimEnd(AmountPostfix, StringComparison.CurrentCulture);
        }
      }
      try
      {
        return double.Parse(value, NumberFormatInfo);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    [CLSCompliant(false)]
    public ushort ToUInt16(string value, ushort defaultValue) 
    {
      var tempValue = ToUInt32(value, defaultValue);
      if (tempValue > ushort.MaxValue) throw 
          new OverflowException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be stored in a variable of type unsigned Short.", tempValue));
      return (ushort)tempValue;
    }

    /// <summary> Converts a user readable string into an <see cref="System.UInt32"/>.
    /// </summary>
    /// <param name="value">A number together with number seperators e.g. '10.000'.</param>
    /// <param name="defaultValue">The default value to return</param>
    /// <returns><see cref="UInt32"/></returns>
    [CLSCompliant(false)]
    public virtual uint ToUInt32(string value, uint defaultValue)
    {
      if (string.IsNullOrEmpty(value)) return defaultValue;

      value = value.Trim();
      if (0 >= value.Length) return defaultValue;

      try
      {
        return uint.Parse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }

    /// <summary> Converts a user readable string into an <see cref="System.UInt64"/>.
    /// </summary>
    /// <param name="value">A number together with number seperators e.g. '10.000'.</param>
    /// <param name="defaultValue">The default value to return</param>
    /// <returns><see cref="UInt64"/></returns>
    [CLSCompliant(false)]
    public ulong ToUInt64(string value, ulong defaultValue)
    {
      if (string.IsNullOrEmpty(value)) return defaultValue;

      value = value.Trim();
      if (0 >= value.Length) return defaultValue;

      try
      {
        return ulong.Parse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo);
      }
      catch (FormatException)
      {
        if (Lenient) return defaultValue;
        throw;
      }
    }
    /// <summary> Converts a <see cref="DateTime"/> into a string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns></returns>
    public virtual string ToString(DateTime value, TypeConverterDateStringType valueType)
    {
      return ToString(value, valueType, DateTimeFormat);
    }

    /// <summary> Converts a <see cref="DateTime"/> into a string using an invariant daten and time format.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="valueType">The required string format.</param>
    /// <param name="dateTimeFormat">The invariant <see cref="IDateTimeFormat"/>.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">is thrown when <paramref name="dateTimeFormat"/> is null.</exception>
    public virtual string ToString(DateTime value, TypeConverterDateStringType valueType, [NotNull] IDateTimeFormat dateTimeFormat)
    {
      if (dateTimeFormat == null) throw new ArgumentNullException("dateTimeFormat");

      string returnValue;

      if (ZeroIsEmpty && value == DateTime.MinValue) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterDateStringType.Date:
            returnValue = DateTools.ToDisplayDate(value, dateTimeFormat);
            break;
          case TypeConverterDateStringType.DateTimeWithSeconds:
            returnValue = dateTimeFormat.DateTimeSeparatorChar == '\0' ?
              $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithSeconds)}" :
              $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{dateTimeFormat.DateTimeSeparatorChar}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithSeconds)}";
            break;
          case TypeConverterDateStringType.DateTimeWithMilliseconds:
            if (dateTimeFormat.DateTimeSeparatorChar == '\0')
              returnValue = $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMilliseconds)}";
            else if (value.TimeOfDay == TimeSpan.Zero && dateTimeFormat.DateTimeSeparatorChar == 'T')
              returnValue = DateTools.ToDisplayDate(value, dateTimeFormat);
            else
              returnValue = $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{dateTimeFormat.DateTimeSeparatorChar}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMilliseconds)}";
            break;
          case TypeConverterDateStringType.DateTimeWithMinutes:
            returnValue = dateTimeFormat.DateTimeSeparatorChar == '\0' ?
              $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMinutes)}" :
              $"{DateTools.ToDisplayDate(value, dateTimeFormat)}{dateTimeFormat.DateTimeSeparatorChar}{ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMinutes)}";
            break;
          // Time Formats.
          
          case TypeConverterDateStringType.TimeWithMinutes:
            returnValue = ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMinutes);
            break;
          case TypeConverterDateStringType.TimeWithSeconds:
            returnValue = ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithSeconds);
            break;
          case TypeConverterDateStringType.TimeWithMilliseconds:
            returnValue = ToString(value.TimeOfDay, TypeConverterTimeStringType.TimeWithMilliseconds);
            break;

          // Additional European Formats.

          case TypeConverterDateStringType.DateWithLeadingZerosAndLongYear:
            returnValue = DateTools.ToYYYYMMDD(value);
            break;
          case TypeConverterDateStringType.DateWithLongYear:
            returnValue =
              // ReSharper disable FormatStringProblem
              String.Format(CultureInfo.InvariantCulture, "{0:d4}-{1:d2}-{2:d2}",
              // ReSharper restore FormatStringProblem
                  value.Year, value.Month, value.Day);
            break;
          case TypeConverterDateStringType.StandardProbabilisticTime:
            returnValue =
              String.Format(CultureInfo.InvariantCulture, "{0:d2}:{1:d2}:{2:d2}.{3:d3}", value.Hour, value.Minute,
                value.Second, value.Millisecond);
            break;
          case TypeConverterDateStringType.StandardProbabilisticDate:
            returnValue =
              String.Format(CultureInfo.InvariantCulture, "{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}.{6:d3}", 
              value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, value.Millisecond);
            break;
          default:
            // ReSharper disable FormatStringProblem
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}' for argument 'dateType'.",
            // ReSharper restore FormatStringProblem
                  valueType), "valueType");
        }
        return returnValue;
    }

    public string ToString(string value, TypeConverterDateStringType valueType)
    {
      switch (valueType)
      {
        case TypeConverterDateStringType.DateWithLeadingZerosAndLongYear:
          return DateTools.ToYYYYMMDD(value, DateTimeFormat);
      }

      return ToString(ToDate(value), valueType);
    }

    /// <summary> Converts a <see cref="TimeSpan"/> into a string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns></returns>
    public virtual string ToString(TimeSpan value, TypeConverterTimeStringType valueType)
    {
      string returnValue;
      if (ZeroIsEmpty && value == TimeSpan.Zero) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterTimeStringType.TimeWithMinutes:
            returnValue = TimeTools.FormatTime(value.Hours, value.Minutes, DateTimeFormat);
            break;
          case TypeConverterTimeStringType.TimeWithSeconds:
            returnValue = TimeTools.FormatTime(value.Hours, value.Minutes, value.Seconds, DateTimeFormat);
            break;
          case TypeConverterTimeStringType.TimeWithMilliseconds:
            returnValue = TimeTools.FormatTime(value.Hours, value.Minutes, value.Seconds, value.Milliseconds, DateTimeFormat);
            break;
          case TypeConverterTimeStringType.TimeFullWithoutSeperators:
            returnValue = TimeTools.ToHHMM(value);
            break;
          case TypeConverterTimeStringType.TimeFullWithoutSeperatorsButSeconds:
            returnValue = TimeTools.ToHHMMSS(value);
            break;
          case TypeConverterTimeStringType.TimeFullWithoutSeperatorsButSecondsAndMilliseconds:
            returnValue = TimeTools.ToHHMMSSTTT(value);
            break;
          case TypeConverterTimeStringType.StandardProbabilisticTime:
            returnValue = String.Format(CultureInfo.InvariantCulture, "{0:d2}:{1:d2}:{2:d2}.{3:d3}", value.Hours, value.Minutes, value.Seconds, value.Milliseconds);
            break;
          default:
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}'.", valueType), "valueType");
        }
      return returnValue;
    }

    /// <summary> Converts a bool value into a user readable string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <returns><see cref="BooleanTrue"/> or <see cref="BooleanFalse"/></returns>
    public virtual string ToString(bool value)
    {
      return value ? BooleanTrue.ToString() : BooleanFalse.ToString();
    }
    /// <summary> Converts a <see cref="Int16"/> value into a user readable string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns><see cref="String"/></returns>
    public virtual string ToString(short value, TypeConverterNumberValueType valueType)
    {
      string returnValue;

      if (ZeroIsEmpty && value == 0) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterNumberValueType.Percent:
            returnValue = value.ToString("#,0", NumberFormatInfo) + PercentPostfix;
            break;
          case TypeConverterNumberValueType.Number:
            returnValue = value.ToString("#,0", NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.NumberWithoutSeperators:
            returnValue = value.ToString(NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.Amount:
            returnValue = value.ToString("#,0", NumberFormatInfo) + AmountPostfix;
            break;
          default:
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}' for argument 'numberType'.", valueType));
        }
      return returnValue;
    }
    /// <summary> Converst a <see cref="Int32"/> value into a user readable string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns><see cref="String"/></returns>
    public virtual string ToString(int value, TypeConverterNumberValueType valueType)
    {
      string returnValue;

      if (ZeroIsEmpty && value == 0) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterNumberValueType.Percent:
            returnValue = value.ToString("#,0", NumberFormatInfo) + PercentPostfix;
            break;
          case TypeConverterNumberValueType.Number:
            returnValue = value.ToString("#,0", NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.NumberWithoutSeperators:
            returnValue = value.ToString(NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.Amount:
            returnValue = value.ToString("#,0", NumberFormatInfo) + AmountPostfix;
            break;
          default:
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}' for argument 'numberType'.", valueType));
        }
      return returnValue;
    }
    /// <summary> Converts a <see cref="Int64"/> value into a user readable string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns><see cref="String"/></returns>
    public virtual string ToString(long value, TypeConverterNumberValueType valueType)
    {
      string returnValue;

      if (ZeroIsEmpty && value == 0) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterNumberValueType.Percent:
            returnValue = value.ToString("#,0", NumberFormatInfo) + PercentPostfix;
            break;
          case TypeConverterNumberValueType.Number:
            returnValue = value.ToString("#,0", NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.NumberWithoutSeperators:
            returnValue = value.ToString(NumberFormatInfo);
            break;
          case TypeConverterNumberValueType.Amount:
            returnValue = value.ToString("#,0", NumberFormatInfo) + AmountPostfix;
            break;
          default:
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}' for argument 'numberType'.", valueType));
        }
      return returnValue;
    }

    /// <summary> Converts a <see cref="Double"/> value into a user readable string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The required string format.</param>
    /// <returns><see cref="String"/></returns>
    public virtual string ToString(double value, TypeConverterNumberValueType valueType)
    {
      return ToString(value, valueType, NumberFormatInfo);
    }

    /// <summary> Converts a <see cref="Double"/> value into a user readable string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The required string format.</param>
    /// <param name="numberFormatInfo">The <see cref="NumberFormatInfo"/>.</param>
    /// <returns><see cref="String"/></returns>
    public virtual string ToString(double value, TypeConverterNumberValueType valueType, NumberFormatInfo numberFormatInfo)
    {
      string returnValue;

      if (ZeroIsEmpty && Math.Abs(value - 0) < double.Epsilon) returnValue = string.Empty;
      else switch (valueType)
        {
          case TypeConverterNumberValueType.Percent:
            returnValue = value.ToString("N", numberFormatInfo) + PercentPostfix;
            break;
          case TypeConverterNumberValueType.Number:
            returnValue = value.ToString("N", numberFormatInfo);
            break;
          case TypeConverterNumberValueType.NumberWithoutSeperators:
            returnValue = value.ToString(numberFormatInfo);
            break;
          case TypeConverterNumberValueType.Amount:
            returnValue = value.ToString("N", numberFormatInfo) + AmountPostfix;
            break;
          default:
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unsupported value '{0}' for argument 'numberType'.", valueType));
        }
      return returnValue;
    }

    #endregion

    #region CreateTypeConverter

    /// <summary> Creates a xml type converter and sets the defaults.
    /// </summary>
    /// <remarks>
    /// The default values are:
    /// <code>
    /// TypeConverter converter = new TypeConverter();
    /// converter.ZeroIsEmpty = true;
    /// converter.AmountPostfix = string.Empty;
    /// converter.PercentPostfix = string.Empty;
    /// converter.BooleanTrue = 't';
    /// converter.BooleanFalse = 'f';
    /// converter.NumberFormatInfo = numberFormatInfo;
    /// converter.DateTimeFormat = DateTimeFormat.CreateXml();
    /// </code>
    /// </remarks>
    /// <returns><see cref="ITypeConverter"/></returns>
    [NotNull]
    public static ITypeConverter CreateXmlTypeConverter()
    {
      var numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
      numberFormatInfo.NumberDecimalSeparator = ".";
      numberFormatInfo.PercentDecimalSeparator = numberFormatInfo.NumberDecimalSeparator;
      numberFormatInfo.CurrencyDecimalSeparator = numberFormatInfo.PercentDecimalSeparator;

      numberFormatInfo.NumberGroupSizes = new[] { 3 };
      numberFormatInfo.PercentGroupSizes = numberFormatInfo.NumberGroupSizes;
      numberFormatInfo.CurrencyGroupSizes = numberFormatInfo.PercentGroupSizes;

      numberFormatInfo.NumberGroupSeparator = string.Empty;
      numberFormatInfo.PercentGroupSeparator = numberFormatInfo.NumberGroupSeparator;
      numberFormatInfo.CurrencyGroupSeparator = numberFormatInfo.PercentGroupSeparator;

      var xmlTypeConverter = new TypeConverter
                               {
                                 BooleanTrue = 't',
                                 BooleanFalse = 'f',
                                 ZeroIsEmpty = true,
                                 AmountPostfix = string.Empty,
                                 PercentPostfix = string.Empty,
                                 NumberFormatInfo = numberFormatInfo,
                                 DateTimeFormat = update.Lib.DateTimeFormat.CreateXml()
                               };

      return xmlTypeConverter;
    }

    /// <summary> Creates an invariant type converter and sets the defaults.
    /// </summary>
    /// <remarks>
    /// The default values are:
    /// <code>
    /// TypeConverter converter = new TypeConverter();
    /// converter.ZeroIsEmpty = true;
    /// converter.AmountPostfix = string.Empty;
    /// converter.PercentPostfix = string.Empty;
    /// converter.BooleanTrue = '1';
    /// converter.BooleanFalse = '0';
    /// converter.NumberFormatInfo = numberFormatInfo;
    /// converter.DateTimeFormat = DateTimeFormat.CreateInvariant();
    /// </code>
    /// </remarks>
    /// <returns><see cref="ITypeConverter"/></returns>
    [NotNull]
    public static ITypeConverter CreateInvariantTypeConverter()
    {
      var numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
      numberFormatInfo.NumberDecimalSeparator = ".";
      numberFormatInfo.PercentDecimalSeparator = numberFormatInfo.NumberDecimalSeparator;
      numberFormatInfo.CurrencyDecimalSeparator = numberFormatInfo.PercentDecimalSeparator;

      numberFormatInfo.NumberGroupSeparator = string.Empty;
      numberFormatInfo.PercentGroupSeparator = numberFormatInfo.NumberGroupSeparator;
      numberFormatInfo.CurrencyGroupSeparator = numberFormatInfo.PercentGroupSeparator;

      var invariantTypeConverter = new TypeConverter
                                     {
                                       BooleanTrue = '1',
                                       BooleanFalse = '0',
                                       ZeroIsEmpty = true,
                                       AmountPostfix = string.Empty,
                                       PercentPostfix = string.Empty,
                                       NumberFormatInfo = numberFormatInfo,
                                       DateTimeFormat = update.Lib.DateTimeFormat.CreateInvariant()
                                     };

      return invariantTypeConverter;
    }

    #endregion
    #region NumberFormatInfoCreator
    /// <summary>
    /// Creates a <see cref="NumberFormatInfo"/> for the specified parameters.
    /// </summary>
    /// <param name="groupSeparator">A group separator, not null.
    /// Passing "\0" or an empty string ('') forces to NOT use a string for formatting.</param>
    /// <param name="decimalSeparator">A decimal separator, not null.
    /// Passing "\0" or an empty string ('') forces to NOT use a string for formatting.</param>
    /// <param name="decimalDigits">An positive integer specifying the decimal digits.</param>
    /// <returns>A <see cref="NumberFormatInfo"/>.</returns>
    [NotNull]
    public static NumberFormatInfo CreateNumberFormatInfo([NotNull]string groupSeparator = ".", [NotNull]string decimalSeparator = ",", int decimalDigits = 2)
    {
      if (groupSeparator == null) throw new ArgumentNullException("groupSeparator");
      if (decimalSeparator == null) throw new ArgumentNullException("decimalSeparator");

      if (groupSeparator == "\0") groupSeparator = string.Empty;
      if (decimalSeparator == string.Empty) decimalSeparator = "\0"; // NumberFormatInfo refuses an empty decimal separator

      var numberFormatInfo = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();
      numberFormatInfo.CurrencyDecimalSeparator = decimalSeparator;
      numberFormatInfo.CurrencyGroupSeparator = groupSeparator;
      numberFormatInfo.CurrencyGroupSizes = new[] {3};
      numberFormatInfo.CurrencyDecimalDigits = decimalDigits;

      numberFormatInfo.PercentDecimalSeparator = decimalSeparator;
      numberFormatInfo.PercentGroupSeparator = groupSeparator;
      numberFormatInfo.PercentDecimalDigits = decimalDigits;
      numberFormatInfo.PercentGroupSizes = new[] {3};

      numberFormatInfo.NumberDecimalDigits = decimalDigits;
      numberFormatInfo.NumberDecimalSeparator = decimalSeparator;
      numberFormatInfo.NumberGroupSeparator = groupSeparator;
      numberFormatInfo.NumberGroupSizes = new[] {3};

      return numberFormatInfo;
    }
    #endregion
  }
}
