using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using update.Lib.Contracts;
using update.Lib.Extensions;

namespace update.Lib
{
  /// <summary>
  ///   The date time format allows to define format strings
  ///   for <see cref="System.DateTime"/> fields.
  /// </summary>
  public class DateTimeFormat : IDateTimeFormat
  {
    #region Construction

    /// <summary>
    ///   Hidden Ctor as public Ctors must include a fallback value - mostly the current date format, which results in a bad practice.
    ///   Use the factory functions instead.
    /// </summary>
    private DateTimeFormat(string dateFormat, char timeSeparator, bool isAmPm, char dateTimeSeparator, char millisecondsSeparator)
    {
      if (dateFormat == null)
      {
        throw new ArgumentNullException("dateFormat");
      }

      // Whitespace-only formats are rejected too, since they hold no %Y, %M or %D part.
      if (string.IsNullOrWhiteSpace(dateFormat))
      {
        throw new ArgumentException("Argument 'dateFormat' must not be empty.");
      }

      DateFormat = dateFormat;
      DateTimeSeparatorChar = dateTimeSeparator;
      MillisecondsSeparatorChar = millisecondsSeparator;
      TimeSeparatorChar = timeSeparator;
      IsAmPm = isAmPm;
      // Build reads DateFormat and the separator chars, so it must run after every property is
      // set.
      Build();
    }

    #endregion Construction

    #region Public Class Members

    #region AmPm

    /// <summary>
    ///   Gets whether the format contains an
    ///   AM-PM part.
    /// </summary>
    public bool IsAmPm
    {
      get;
      private set;
    }

    #endregion AmPm

    #region DateFormatParts

    private string[] DateFormatParts
    {
      get;
      set;
    }

    #endregion DateFormatParts

    #region DateTimeFormatInfo

    /// <summary>
    ///   Gets the <see cref="DateTimeFormatInfo"/> of the current
    ///   <see cref="DateTimeFormat"/> object.
    /// </summary>
    public DateTimeFormatInfo FormatInfo
    {
      get;
      private set;
    }

    #endregion DateTimeFormatInfo

    #region DayIndex

    /// <summary>
    ///   Gets the day part index.
    /// </summary>
    public int DayIndex
    {
      get;
      private set;
    }

    #endregion DayIndex

    #region FormatString

    /// <summary>
    ///   Gets the format string without separators.
    /// </summary>
    public string FormatString
    {
      get;
      private set;
    }

    #endregion FormatString

    /// <summary>
    ///   Gets the year and month format derived from this format.
    /// </summary>
    public IDateTimeFormat YearMonthFormat
    {
      get;
      private set;
    }

    /// <summary>
    ///   Gets the month and day format derived from this format.
    /// </summary>
    public IDateTimeFormat MonthDayFormat
    {
      get;
      private set;
    }

    #region MonthIndex

    /// <summary>
    ///   Gets the month part index.
    /// </summary>
    public int MonthIndex
    {
      get;
      private set;
    }

    #endregion MonthIndex

    #region TwoDigitYear

    /// <summary>
    ///   Gets whether the year schows only two digits.
    /// </summary>
    public bool TwoDigitYear
    {
      get;
      private set;
    }

    #endregion TwoDigitYear

    #region YearIndex

    /// <summary>
    ///   Gets the year part index.
    /// </summary>
    public int YearIndex
    {
      get;
      private set;
    }

    #endregion YearIndex

    #region DateFormat

    /// <summary>
    ///   Gets the date format.
    /// </summary>
    public string DateFormat
    {
      get;
      private set;
    }

    #endregion DateFormat

    #region DateSeparatorChar

    /// <summary>
    ///   Gets the date separator.
    /// </summary>
    public char DateSeparatorChar
    {
      get;
      private set;
    }

    #endregion DateSeparatorChar

    #region DateTimeSeparatorChar

    /// <summary>
    ///   Gets the date:time separator.
    /// </summary>
    public char DateTimeSeparatorChar
    {
      get;
      private set;
    }

    #endregion DateTimeSeparatorChar

    #region ZeroPadYear

    /// <summary>
    ///   Gets a value indicating whether to zero pad the
    ///   year value with '0' to always get 4 digits.
    /// </summary>
    public bool ZeroPadYear
    {
      get
      {
        // Parts are "%Y" or "%y"; the letter at index 1 decides padding, upper case meaning
        // zero-padded.
        return YearIndex >= 0 && DateFormatParts[YearIndex][1] == 'Y';
      }
    }

    #endregion ZeroPadYear

    #region ZeroPadMonth

    /// <summary>
    ///   Gets a value indicating whether to zero pad the
    ///   month value with '0' to always get 2 digits.
    /// </summary>
    public bool ZeroPadMonth
    {
      get
      {
        return MonthIndex >= 0 && DateFormatParts[MonthIndex][1] == 'M';
      }
    }

    #endregion ZeroPadMonth

    #region ZeroPadDay

    /// <summary>
    ///   Gets a value indicating whether to zero pad the
    ///   day value with '0' to always get 2 digits.
    /// </summary>
    public bool ZeroPadDay
    {
      get
      {
        return DayIndex >= 0 && DateFormatParts[DayIndex][1] == 'D';
      }
    }

    #endregion ZeroPadDay

    /// <summary>
    ///   Gets the milliseconds separator.
    /// </summary>
    public char MillisecondsSeparatorChar
    {
      get;
      private set;
    }

    #region TimeSeparator

    /// <summary>
    ///   Gets the time member separator character.
    /// </summary>
    public char TimeSeparatorChar
    {
      get;
      private set;
    }

    #endregion TimeSeparator

    #endregion Public Class Members

    #region Private Class Members

    #region Methods

    private void Build()
    {
      var dateFormatParts = SplitDateFormat(DateFormat);

      DateFormatParts = dateFormatParts;
      DateSeparatorChar = FindDateSeparator(DateFormat);
      // Case-insensitive lookup finds the part whatever its case, which is read later for padding.
      // A negative index means the part is absent.
      YearIndex = dateFormatParts.IndexOf("%Y", StringComparison.OrdinalIgnoreCase);
      MonthIndex = dateFormatParts.IndexOf("%M", StringComparison.OrdinalIgnoreCase);
      DayIndex = dateFormatParts.IndexOf("%D", StringComparison.OrdinalIgnoreCase);

      TwoDigitYear = YearIndex >= 0 && dateFormatParts[YearIndex] == "%y";
      // Derived formats exist only for exactly three parts. E.g. "%Y.%M.%D" gives "%Y.%M" here and
      // "%M.%D" below; those clones have two parts, so they derive nothing further.
      YearMonthFormat = dateFormatParts.Length == 3 && DayIndex >= 0 ? Clone(RemoveDateFormatPart(DateFormat, "%d")) : null;
      MonthDayFormat = dateFormatParts.Length == 3 && YearIndex >= 0 ? Clone(RemoveDateFormatPart(DateFormat, "%y")) : null;
      FormatInfo = BuildDateTimeFormatInfo();
      FormatString = BuildFormatString();
    }

    private static char FindDateSeparator(string dateFormat)
    {
      // First char that is neither '%' nor a y/m/d letter, e.g. '.' for "%Y.%M.%D"; (char)0 when
      // there is none, as in "%Y%M%D".
      return dateFormat.FirstOrDefault(c => "%ymd".IndexOf(c.ToString(), StringComparison.OrdinalIgnoreCase) < 0);
    }

    private string RemoveDateFormatPart(string dateFormat, string part)
    {
      var upper = part.ToUpper(CultureInfo.CurrentCulture);
      var lower = part.ToLower(CultureInfo.CurrentCulture);
      var sep = DateSeparatorChar == (char)0 ? string.Empty : DateSeparatorChar.ToString();
      // Both cases are tried since the part may be written either way. For a middle part one
      // separator goes and the other stays, e.g. "%Y.%D.%M" becomes "%Y.%M".
      var result = dateFormat
        .Replace(lower + sep, string.Empty)
        .Replace(sep + lower, string.Empty)
        .Replace(sep + upper, string.Empty)
        .Replace(upper + sep, string.Empty);

      if (dateFormat.Length == result.Length)
      {
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Failed to remove date format part '{0}' from '{1}'! The part does not exist.", part, dateFormat));
      }

      return result;
    }

    private DateTimeFormatInfo BuildDateTimeFormatInfo()
    {
      // Slots follow the order of parts in the format; a slot for a repeated part stays null and
      // is skipped below.
      var parts = new string[DateFormatParts.Length];

      if (0 <= YearIndex)
      {
        // E.g. "%Y.%M.%D" yields "yyyy.MM.dd". The '%' keeps a lone single-letter token a custom
        // specifier.
        parts[YearIndex] = ZeroPadYear ? (TwoDigitYear ? "yy" : "yyyy") : "%y";
      }

      if (0 <= MonthIndex)
      {
        parts[MonthIndex] = ZeroPadMonth ? "MM" : "%M";
      }

      if (0 <= DayIndex)
      {
        parts[DayIndex] = ZeroPadDay ? "dd" : "%d";
      }

      var sb = new StringBuilder();

      foreach (var part in parts)
      {
        if (null == part)
        {
          continue;
        }

        // The separator goes only between parts and is left out entirely when (char)0.
        if (0 < sb.Length && DateSeparatorChar != (char)0)
        {
          sb.Append(DateSeparatorChar);
        }

        sb.Append(part);
      }

      var pattern = sb.ToString();
      var di = new DateTimeFormatInfo
      {
        ShortDatePattern = pattern,
        LongDatePattern = pattern,
        FullDateTimePattern = pattern,
        DateSeparator = DateSeparatorChar.ToString(),
        TimeSeparator = TimeSeparatorChar.ToString()
      };

      return di;
    }

    private string BuildFormatString()
    {
      var results = new string[DateFormatParts.Length];

      if (0 <= YearIndex)
      {
        // Placeholders fix the argument order: year, month, day. "%Y.%M.%D" gives
        // "{0:0000}.{1:00}.{2:00}", so year 5, month 3, day 7 renders "0005.03.07".
        results[YearIndex] = ZeroPadYear ? (TwoDigitYear ? "{0:00}" : "{0:0000}") : "{0}";
      }

      if (0 <= MonthIndex)
      {
        results[MonthIndex] = ZeroPadMonth ? "{1:00}" : "{1}";
      }

      if (0 <= DayIndex)
      {
        results[DayIndex] = ZeroPadDay ? "{2:00}" : "{2}";
      }

      var sb = new StringBuilder();

      foreach (var part in results)
      {
        if (null == part)
        {
          continue;
        }

        if (0 < sb.Length && DateSeparatorChar != (char)0)
        {
          sb.Append(DateSeparatorChar);
        }

        sb.Append(part);
      }

      return sb.ToString();
    }

    private DateTimeFormat Clone(string dateFormat)
    {
      // Only the date format changes; all separators and IsAmPm carry over.
      return new DateTimeFormat(dateFormat, TimeSeparatorChar, IsAmPm, DateTimeSeparatorChar, MillisecondsSeparatorChar);
    }

    #endregion Methods

    #endregion Private Class Members

    public static DateTimeFormat Create(string dateFormat = "%Y.%M.%D", char timeSeparator = ':', bool isAmPm = false, char dateTimeSeparator = ',', char millisecondsSeparator = '.')
    {
      return new DateTimeFormat(dateFormat, timeSeparator, isAmPm, dateTimeSeparator, millisecondsSeparator);
    }

    public static DateTimeFormat CreateInvariant()
    {
      // With no separator chars the parts are joined directly, e.g. "yyyyMMdd" and
      // "{0:0000}{1:00}{2:00}".
      var dtf = Create("%Y%M%D", (char)0, false, (char)0, (char)0);

      return dtf;
    }

    public static DateTimeFormat CreateXml()
    {
      // 'T' between date and time, as in XML Schema dateTime.
      return Create("%Y-%M-%D", ':', false, 'T', '.');
    }

    /// <summary>
    /// Only '%' plus y, m or d in either case counts as a part; everything else is separator text.
    /// </summary>
    private static readonly Regex _splitDateFormat = new Regex("\\%[ymd]", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private static string[] SplitDateFormat(string dateFormat)
    {
      var m = _splitDateFormat.Matches(dateFormat);

      // Parts keep their order and original case, which carries the padding choice.
      return m.Cast<Match>().Select(x => x.Value).ToArray();
    }
  }
}
