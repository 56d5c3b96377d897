using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;

namespace update.Lib {

	public static class DateTools
	{
		private static readonly DateTimeFormatInfo _dfiHHMM = new DateTimeFormatInfo {ShortDatePattern = "HHmm"};
		private static readonly DateTimeFormatInfo _dfiHHMMSS = new DateTimeFormatInfo {ShortDatePattern = "HHmmss"};
		private static readonly DateTimeFormatInfo _dfiHHMMSSFFF = new DateTimeFormatInfo {ShortDatePattern = "HHmmssfff"};
		private static readonly DateTimeFormatInfo _dfiYMD = new DateTimeFormatInfo {ShortDatePattern = "yyyy-M-d"};
		/// <summary>
		/// The "0" characters are not format specifiers and are copied literally, so 29 Nov 2005
		/// formats as "20051100".
		/// </summary>
		private static readonly DateTimeFormatInfo _dfiYYYYMM00 = new DateTimeFormatInfo {ShortDatePattern = "yyyyMM00"};
		private static readonly DateTimeFormatInfo _dfiYYYYMMDD = new DateTimeFormatInfo {ShortDatePattern = "yyyyMMdd"};
		[SuppressMessage("update.FxCop.NamingRules", "NC1001:PrivateFieldsNaming")]
		private static readonly DateTimeFormatInfo _dfiYYYYMMDD_HHMMSS = new DateTimeFormatInfo {ShortDatePattern = "yyyyMMdd HHmmss"};
		private static readonly DateTimeFormatInfo _dfiYYYYMMDDHHMMSSTTT = new DateTimeFormatInfo {ShortDatePattern = "yyyyMMddHHmmssfff"};
		private static readonly DateTimeFormatInfo _dfiYYYYMMDDHHMMSS = new DateTimeFormatInfo {ShortDatePattern = "yyyyMMddHHmmss"};

		/// <summary>
		/// Checks if a datetime is ISO 8601 format expression
		/// </summary>
		private static readonly Regex _isoDateExpression = new Regex (@"^(\d{4})\-(0[1-9]|1[0-2])\-([12]\d|0[1-9]|3[01])(T([01]\d|2[0-3]):([0-5]\d):([0-5]\d)?(\.(\d{3}))??([zZ]|([\+-])([01]\d|2[0-3]):([0-5]\d)?)?)?$", RegexOptions.Compiled | RegexOptions.Singleline);
		private static readonly Regex _digitsAndWildcards = new Regex(@"^[0-9\?\*]+$", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyyMMdd"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyyMMdd" like "20051129"</returns>
		public static string ToYYYYMMDD (DateTime dateTime)
		{
			// The "d" standard format resolves to ShortDatePattern, so each of these static infos
			// acts as a fixed custom pattern for both formatting and ParseExact.
			return dateTime.ToString ("d", _dfiYYYYMMDD);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyyMM00"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyyMM00" like "20051100"</returns>
		public static string ToYYYYMM00 (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiYYYYMM00);
		}


		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyyMMdd HHmmss"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyyMMdd HHmmss"</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public static string ToYYYYMMDD_HHMMSS (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiYYYYMMDD_HHMMSS);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyyMMddHHmmssfff". Use
		/// this if you need millisecond precision
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyyMMddHHmmssfff"</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "YYYYMMDDHHMMSSTTT")]
		public static string ToYYYYMMDDHHMMSSTTT (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiYYYYMMDDHHMMSSTTT);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyyMMddHHmmss"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyyMMddHHmmss"</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "YYYYMMDDHHMMSS")]
		public static string ToYYYYMMDDHHMMSS (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiYYYYMMDDHHMMSS);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "HHmm"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "HHmm"</returns>
		public static string ToHHMM (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiHHMM);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "HHmmss"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "HHmmss"</returns>
		public static string ToHHMMSS (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiHHMMSS);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "HHmmssfff", use this if you need
		/// millisecond precision.
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "HHmmssfff"</returns>
		public static string ToHHMMSSFFF (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiHHMMSSFFF);
		}

		/// <summary>
		/// Converts a string with format "yyyyMMdd" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateText"/> is invalid date format
		/// </exception>
		/// <param name="dateText">a string with format "yyyyMMdd"</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		public static DateTime FromYYYYMMDD (string dateText)
		{
			// Null or default is always DateTime.MinValue
			if (string.IsNullOrEmpty (dateText) || "0" == dateText) {
				// Null, empty and "0" all stand for "no date".
				return DateTime.MinValue;
			}

			return DateTime.ParseExact (dateText, "d", _dfiYYYYMMDD);
		}

		/// <summary>
		/// Combines two nullable strings with formats "yyyyMMdd" and "HHmmss" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateText"/> is invalid date format
		/// </exception>
		/// <param name="dateText">A string with format "yyyyMMdd".</param>
		/// <param name="timeText">A string with format "HHmmss" or empty.</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public static DateTime FromYYYYMMDD_HHMMSS (string dateText, string timeText)
		{
			if (string.IsNullOrEmpty (timeText)) {
				return FromYYYYMMDD (dateText);
			}

			// The space joins the parts into the single "yyyyMMdd HHmmss" pattern the other
			// overload parses.
			return FromYYYYMMDD_HHMMSS (dateText + " " + timeText);
		}

		/// <summary>
		/// Converts a string with format "yyyyMMdd HHmmss" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateTimeText"/> is invalid date format
		/// </exception>
		/// <param name="dateTimeText">A string with format "yyyyMMdd HHmmss".</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public static DateTime FromYYYYMMDD_HHMMSS (string dateTimeText)
		{
			return DateTime.ParseExact (dateTimeText, "d", _dfiYYYYMMDD_HHMMSS);
		}

		/// <summary>
		/// Converts a string with format "yyyyMMddHHmmss" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateTimeText"/> is invalid date format
		/// </exception>
		/// <param name="dateTimeText">A string with format "yyyyMMddHHmmss".</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		[SuppressMessage ("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "YYYYMMDDHHMMSS")]
		public static DateTime FromYYYYMMDDHHMMSS (string dateTimeText)
		{
			return DateTime.ParseExact (dateTimeText, "d", _dfiYYYYMMDDHHMMSS);
		}

		/// <summary>
		/// Converts a string with format "yyyyMMddHHmmssfff" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateTimeText"/> is invalid date format
		/// </exception>
		/// <param name="dateTimeText">A string with format "yyyyMMddHHmmssfff".</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		[SuppressMessage ("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "YYYYMMDDHHMMSSTTT")]
		public static DateTime FromYYYYMMDDHHMMSSTTT (string dateTimeText)
		{
			return DateTime.ParseExact (dateTimeText, "d", _dfiYYYYMMDDHHMMSSTTT);
		}

		/// <summary>
		/// Converts a Int32 with format "yyyyMMdd" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <param name="dateValue">a <see cref="Int32"/></param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		public static DateTime FromYYYYMMDD (int dateValue)
		{
			// 20051129 splits into 2005, 11 and 29. Zero or an impossible date throws
			// ArgumentOutOfRangeException from the constructor.
			int year = dateValue / 10000;
			int month = (dateValue / 100) % 100;
			int day = dateValue % 100;

			return new DateTime (year, month, day);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a string with format "yyyy-M-d"
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		/// <returns>a string with format "yyyy-M-d"</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public static string ToY_M_D (DateTime dateTime)
		{
			return dateTime.ToString ("d", _dfiYMD);
		}

		/// <summary>
		/// Converts a string with format "yyyy-M-d" to a <see cref="DateTime"/> instance
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the <paramref name="dateText"/> is <c>null</c>
		/// </exception>
		/// <exception cref="FormatException">
		/// Thrown when the <paramref name="dateText"/> is invalid date format
		/// </exception>
		/// <param name="dateText">a string with format "yyyy-M-d"</param>
		/// <returns>a <see cref="DateTime"/> instance</returns>
		[SuppressMessage ("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public static DateTime FromY_M_D (string dateText)
		{
			return DateTime.ParseExact (dateText, "d", _dfiYMD);
		}

		/// <summary>
		/// Converts a date digits to a date formatted according to user preferences
		/// <seealso cref="IDateTimeFormat"/>
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the specified <paramref name="dateTimeFormat"/> is <c>null</c>
		/// </exception>
		/// <param name="dateText">a date as YYYYMMDD</param>
		/// <param name="dateTimeFormat">user preferences for date format</param>
		/// <returns>a string like "11/29/2005" (For English)
		/// or "29-11-2005" (For Dutch) etc.</returns>
		public static string ToDisplayDate(string dateText, IDateTimeFormat dateTimeFormat)
		{
			if (dateTimeFormat == null)
			{
				throw new ArgumentNullException("dateTimeFormat");
			}

            // Empty text gives empty output. Non-numeric parts are returned unchanged through the
            // FormatException handler below.
            if (0 >= dateText.Length)
		    {
				return string.Empty;
			}

		    int year;
		    int month;
		    int day;
		    try 
		    {
		        year = int.Parse(dateText.Substring(0, 4));
		        month = int.Parse(dateText.Substring(4, 2));
		        day = int.Parse(dateText.Substring(6, 2));
		    } 
		    catch (FormatException) 
		    {
		        return dateText; // date is not numeric
		    }
		    return FormatDate(year, month, day, dateTimeFormat);
	    }

		/// <summary>
		/// Converts a <see cref="DateTime"/> to a date formatted according to user preferences
		/// <seealso cref="IDateTimeFormat"/>
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the specified <paramref name="dateTimeFormat"/> is <c>null</c>
		/// </exception>
		/// <param name="dateTime">a <see cref="DateTime"/>.</param>
		/// <param name="dateTimeFormat">user preferences for date format</param>
		/// <returns>a string like "11/29/2005" (For English)
		/// or "29-11-2005" (For Dutch) etc.</returns>
		public static string ToDisplayDate(DateTime dateTime, IDateTimeFormat dateTimeFormat)
		{
			if (dateTimeFormat == null)
			{
				throw new ArgumentNullException("dateTimeFormat");
			}

			return FormatDate(dateTime.Year, dateTime.Month, dateTime.Day, dateTimeFormat);
		}

		public static string ToYYYYMMDD(string dateText, IDateTimeFormat dateTimeFormat)
		{
			if (dateTimeFormat == null)
			{
				throw new ArgumentNullException("dateTimeFormat");
			}
			if (string.IsNullOrEmpty(dateText))
			{
				return dateText;
			}

			if (IsYYYYMMDD(dateText))
			{
				return dateText;
			}
		
			// Nineteen characters is the length of "yyyy-MM-ddTHH:mm:ss". Shorter ISO-looking text
			// such as "2005-11-29" is handled by the user format below.
			if(dateText.Length >= 19 && IsIsoDate(dateText))
			{
				return ToYYYYMMDD(XmlConvert.ToDateTime(dateText, XmlDateTimeSerializationMode.Local));
			}

			DateParts<int> dateParts;
			// Only text long enough to carry a time is cut at the last date-time separator;
			// shorter text keeps any separator and goes to the parser whole.
			if (14 <= dateText.Length)
			{
				// This could be a datetime, continue after the whitespace separated date.
				var dateTimeSeparatorIndex = dateText.LastIndexOf(dateTimeFormat.DateTimeSeparatorChar);
				if (0 <= dateTimeSeparatorIndex)
				{
					dateText = dateText.Substring(0, dateTimeSeparatorIndex);
				}
			}
			if (!TryParseDate(dateText, dateTimeFormat, out dateParts))
			{
				// Unparseable text yields the all-zero date string rather than an exception.
				return "00000000";
			}

			// Day is actually optional -> if day is not present, return as YYYYMM00.
			if (0 >= dateParts.Day)
			{
				// Day 1 only makes the DateTime valid; the output writes "00" as the day. An
				// invalid year or month still throws ArgumentOutOfRangeException.
				return ToYYYYMM00(new DateTime(dateParts.Year, dateParts.Month, 1));
			}

			return ToYYYYMMDD(new DateTime(dateParts.Year, dateParts.Month, dateParts.Day));
		}

		/// <summary>
		/// Converts a date to yyyymmdd format. This date contains wildcards
		/// If some item in date is empty either it will be fill by 0 or it will convert to wildcard.
		/// </summary>
		public static string ToYYYYMMDDWithWildcards(string date, IDateTimeFormat dateTimeFormat)
		{
			if (string.IsNullOrEmpty (date)) {
				return date;
			}
			// Any run of '*' collapses to a single "*".
			if (date.All (c => c == '*')) {
				return "*";
			}
			// Text made only of digits and wildcards is returned as given, with no length or range
			// check.
			if (_digitsAndWildcards.IsMatch (date)) {
				return date;
			}
			if(date.Length >= 19 && IsIsoDate(date))
			{
				return ToYYYYMMDD(XmlConvert.ToDateTime(date, XmlDateTimeSerializationMode.Local));
			}

			DateParts<string> dateParts;
			if (!TryParseDate (date, dateTimeFormat, out dateParts)) {
				return null;
			}

			string year = dateParts.Year;
			string month = dateParts.Month;
			string day = dateParts.Day;

			// Fill empty part of date
			if (string.IsNullOrEmpty (year)) {
				year = "0000";
			} else if (year.All (IsWildcard)) {
				year = "????";
			} else if (year.IsDigit ()) {
				// Plain digits get the two-digit year rule, so "05" becomes "2005" and "99"
				// becomes "1999".
				year = ToFullYear (int.Parse (year)).ToString ("D4");
			} else if (year.EndsWith ("?") || year.EndsWith ("*")) {
				// A trailing wildcard pads on the right, e.g. "19*" becomes "19*?". A leading one
				// pads on the left, e.g. "*5" becomes "??*5".
				year = year.PadRight (4, '?');
			} else if (year.StartsWith ("?") || year.StartsWith ("*")) {
				year = year.PadLeft (4, '?');
			} else {
				year = year.PadLeft (4, '0');
			}

			if (string.IsNullOrEmpty (month)) {
				month = "00";
			} else if (month.All (IsWildcard)) {
				month = "??";
			} else if (month.IsDigit ()) {
				// Single-digit parts gain a leading zero, e.g. "5" becomes "05". Mixed parts that
				// are neither digits nor all wildcards are kept as given.
				month = month.PadLeft (2, '0');
			}

			if (string.IsNullOrEmpty (day)) {
				day = "00";
			} else if (day.All (IsWildcard)) {
				day = "??";
			} else if (day.IsDigit ()) {
				day = day.PadLeft (2, '0');
			}

			return year + month + day;
		}

		/// <summary>
		/// Check if a date is in Yyyymmdd string format. e.g. 19991231.
		/// </summary>
		public static bool IsYYYYMMDD (string dateText)
		{
			return null != dateText && 8 == dateText.Length && dateText.IsDigit();
		}

		/// <summary>
		/// Check if that is date is ISO 8601 format expression
		/// </summary>
		public static bool IsIsoDate (string dateText)
		{
			return null != dateText && _isoDateExpression.IsMatch(dateText);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> instance to a Int32 with format "yyyyMMdd" for fast search.
		/// <example>
		///		<code>
		///		int i = DateTools.ToInt32YYYYMMDD(DateTime.Now);
		///		</code>
		/// </example>
		/// </summary>
		/// <param name="dateTime">a <see cref="DateTime"/> instance</param>
		public static int ToInt32YYYYMMDD(DateTime dateTime)
		{
			// MinValue and MaxValue map to the sentinels 0 and 99999999, the same ones
			// FromInt32YYYYMMDD maps back. Only the exact MaxValue instant counts; 9999-12-31 at
			// midnight gives 99991231.
			if (dateTime == DateTime.MinValue)
			{
				return 0;
			}

			if (dateTime == DateTime.MaxValue)
			{
				return 99999999;
			}

			// 29 Nov 2005 gives 2005 * 10000 + 11 * 100 + 29 = 20051129.
			return (dateTime.Year * 10000) + (dateTime.Month * 100) + dateTime.Day;
		}

		/// <summary>
		/// Converts a int with format "yyyyMMdd" to a <see cref="System.DateTime"/> instance.
		/// For date greater than or equal to 99999999 returns <see cref="System.DateTime.MaxValue"/> and
		/// For date less than or equal to 0 return <see cref="System.DateTime.MinValue"/>
		/// </summary>
		/// <param name="dateValue">a int with format "yyyyMMdd"</param>
		/// <returns>a <see cref="DateTime"/> instance.</returns>
		public static DateTime FromInt32YYYYMMDD(int dateValue)
		{
			if (99999999 <= dateValue)
			{
				return DateTime.MaxValue;
			}

			// Values between the sentinels must be a real date; 20051300 throws
			// ArgumentOutOfRangeException.
			return 0 >= dateValue ? DateTime.MinValue : new DateTime(dateValue / 10000, (dateValue / 100) % 100, dateValue % 100);
		}

		/// <summary>
		/// Converts the specified <paramref name="dateText"/> to a
		/// <see cref="DateTime"/> instance, according to the specified <paramref name="dateTimeFormat"/>.
		/// The time part is added when the text contains one.
		/// </summary>
		/// <param name="dateText">The date text.</param>
		/// <param name="dateTimeFormat">The date time format.</param>
		/// <returns></returns>
		public static DateTime FromDisplayDate(string dateText, [NotNull] IDateTimeFormat dateTimeFormat) 
		{
			if (dateTimeFormat == null)
			{
				throw new ArgumentNullException("dateTimeFormat");
			}
			if (string.IsNullOrWhiteSpace(dateText))
			{
				return DateTime.MinValue;
			}
			if (IsYYYYMMDD(dateText))
			{
				return FromYYYYMMDD(dateText);
			}
			if(dateText.Length >= 19 && IsIsoDate(dateText))
			{
				return XmlConvert.ToDateTime(dateText, XmlDateTimeSerializationMode.Local);
			}

			// In some edge cases the specified date time format have a date and a time part.
			// Separate them and use the time part to create the final date.
			// The input like this 12/29/2005 13:22:33
			var parts = SplitDateTime(dateText, dateTimeFormat);
			dateText = parts[0];
			var time = parts[1];

			DateParts<int> date;
			if (!TryParseDate(dateText, dateTimeFormat, out date)) {
				// When the user format fails, a day.month.year fallback is tried before the
				// FormatException.
				var defaultFormat = DateTimeFormat.Create("%D.%M.%Y", ':', false, ',', '.');
				if (!TryParseDate(dateText, defaultFormat, out date)) {
					throw new FormatException(
						string.Format(CultureInfo.InvariantCulture, "Failed to parse invalid date '{0}'.", dateText));
				}
			}

			// Day is actually optional
			if (0 == date.Day) {
				// A missing day means the first of the month.
				date.Day = 1;
			}

			DateTime result;
			try 
			{
				result = new DateTime(date.Year, date.Month, date.Day);
			} 
			catch (ArgumentOutOfRangeException exception) 
			{
				// Out-of-range parts from the constructor are rethrown as FormatException, so
				// callers only have to handle one exception type for bad text.
				throw new FormatException(
					string.Format(CultureInfo.InvariantCulture, "Failed to parse invalid date '{0}'.", dateText), 
					exception);
			}
			// SplitDateTime returns a null time when no time part was found.
			if (null == time) 
			{
				return result;
			}
			var timeSpan = TimeTools.FromDisplayTime(time, dateTimeFormat);
			result = result.Add(timeSpan);
			return result;
		}

		/// <summary>
		/// Return maximum date of two dates
		/// </summary>
		public static DateTime Max (DateTime dateTime1, DateTime dateTime2)
		{
			// On a tie the first argument is returned.
			return dateTime1.CompareTo (dateTime2) >= 0 ? dateTime1 : dateTime2;
		}

		/// <summary>
		/// Return maximum date of any dates by date comparer
		/// </summary>
		public static DateTime Max (params DateTime[] dateTimes)
		{
			// An empty array makes Enumerable.Max throw InvalidOperationException.
			return dateTimes.Max ();
		}

		/// <summary>
		/// Return minimum date of two dates. There is no trim at date so time part will compare too.
		/// </summary>
		public static DateTime Min (DateTime dateTime1, DateTime dateTime2)
		{
			return dateTime1.CompareTo (dateTime2) <= 0 ? dateTime1 : dateTime2;
		}

		/// <summary>
		/// Return minimum date of any dates by date comparer
		/// </summary>
		public static DateTime Min (params DateTime[] dateTimes)
		{
			// An empty array makes Enumerable.Min throw InvalidOperationException.
			return dateTimes.Min ();
		}

		/// <summary>
		/// Gets the day intervals. Only start date are important. Time part are trimed. For example for dates:
		/// "2000-01-01" "2000-01-02" "2000-01-03" "2000-01-05" it results two interval
		/// "2000-01-01" til "2000-01-04" and "2000-01-05" til "2000-01-06"
		/// Output times are sorted.
		/// </summary>
		/// <param name="dates">The dates.</param>
		/// <returns></returns>
		public static IEnumerable<DateTimeInterval> GetDayIntervals (IEnumerable<DateTime> dates)
		{ 
			// This is an iterator, so the null check runs only when enumeration starts, not when
			// the method is called.
			if (dates == null)
				throw new ArgumentNullException("dates");

			DateTimeInterval interval = null;
			// Dates are sorted before their time is dropped, so the same calendar day from several
			// inputs arrives adjacent.
			foreach (DateTime day in from dt in dates orderby dt select dt.Date) {
				// Each date becomes a one-day interval from its midnight to the next midnight.
				DateTimeInterval dayInterval = new DateTimeInterval {
					Start = day,
					End = day.AddDays(1)
				};

				if (interval == null) {
					interval = dayInterval;
				} else {
					int consecutive = interval.IsConsecutive (dayInterval);
					if (consecutive != 0) {
						interval = interval.Union (dayInterval);
					} else if (interval.IsInside (dayInterval)) {
						interval = dayInterval;
					} else {
						// A gap closes the running interval; it is yielded and a new one starts at
						// this day.
						yield return interval;
						interval = dayInterval;
					}
				}
			}
			if (interval != null) {
				yield return interval;
			}
		}

		/// <summary>
		///  Gets the last day of month which begin from today
		/// </summary>
		/// <param name="addMonths">The relevant month to currentDate</param>
		/// <returns>The last day of relevantMonth</returns>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "addMonths+1", Justification = "We actually check for overflows but with optimization FxCop fails realize it!")]
		[Obsolete("Use extension method DateTime.LastDayOfMonth instead")]
		public static DateTime GetLastDayOfMonthIn (int addMonths)
		{
			// AddMonths rejects large offsets as well; this check only names the parameter for the
			// top value.
			if (addMonths == Int32.MaxValue) {
				throw new ArgumentOutOfRangeException ("addMonths", "addMonths must be less than Int32.MaxValue");
			}
			// The result depends on the local clock; on 15 Jan 2005 with 1 month it gives 28 Feb
			// 2005.
			DateTime temp = DateTime.Now.AddMonths (addMonths);
			return new DateTime (temp.Year, temp.Month, DateTime.DaysInMonth (temp.Year, temp.Month));
		}

		private static string FormatDate(int year, int month, int day, IDateTimeFormat dateTimeFormat) 
		{
			// With a two-digit year display, 2005 is reduced to 5; any zero padding is left to the
			// format string.
			if (dateTimeFormat.TwoDigitYear && year > 100) 
			{
				year %= 100;
			}
			// The format string receives year, month and day as arguments 0, 1 and 2 under the
			// invariant culture.
			return string.Format(
				CultureInfo.InvariantCulture, 
				dateTimeFormat.FormatString, 
				year, 
				month, 
				day);
		}

		private struct DateParts<T> 
		{
			public T Year { get; set; }
			public T Month { get; set; }
			public T Day { get; set; }
			/// <summary>
			/// For int parts this is all zeros; for string parts it is all nulls, which the callers
			/// read as "part missing".
			/// </summary>
			public static readonly DateParts<T> Zero = default(DateParts<T>);
		}

		/// <summary>
		/// Uses the specified <paramref name="dateTimeFormat"/> to convert the specified <paramref name="date"/>
		/// to its integer based components. 
		/// </summary>
		/// <returns>
		/// Returns <see langword="false"/> when the specified date is not valid; <see langword="true"/> otherwise.
		/// </returns>
		private static bool TryParseDate(string date, IDateTimeFormat dateTimeFormat, out DateParts<int> parsed) 
		{
			parsed = DateParts<int>.Zero;
			DateParts<string> parts;
			if (!TryParseDate (date, dateTimeFormat, out parts)) {
				return false;
			}

			// Year
			if (!string.IsNullOrEmpty(parts.Year)) 
			{
				var year = 0; 
				if (!int.TryParse(parts.Year, out year)) 
				{
					return false;
				}
				parsed.Year = year;
			}
			// Calculate the full year, see ToFullYear(int).
			parsed.Year = ToFullYear (parsed.Year);

			// Month
			if (!string.IsNullOrEmpty (parts.Month)) {
				var month = 0;
				if (!int.TryParse (parts.Month, out month)) {
					return false;
				}
				parsed.Month = month;
			}

			// Day is actually optional
			if (!string.IsNullOrEmpty (parts.Day)) {
				var day = 0;
				if (!int.TryParse (parts.Day, out day)) {
					return false;
				}
				parsed.Day = day;
			}

			return true;
		}

		/// <remarks>
		/// Calculate the full year from a two digit year.
		/// <para>Years below 0 or from 100 on are returned unchanged.</para>
		/// <para>The year must be + 1900 for values &gt;50</para>
		/// <para>The year must be + 2000 for values &lt;=50</para>
		/// </remarks>
		private static int ToFullYear (int year) 
		{
			// Worked values: 5 becomes 2005, 50 becomes 2050, 51 becomes 1951, 99 becomes 1999.
			// Years of 100 or more, and negative years, pass through.
			if (0 > year || 100 <= year) {
				return year;
			}

			if (50 < year) {
				year += 1900;
			} else {
				year += 2000;
			}

			return year;
		}

		/// <summary>
		/// Uses the specified <paramref name="dateTimeFormat"/> to convert the specified <paramref name="date"/>
		/// to its string based components. 
		/// </summary>
		/// <returns>
		/// Returns <see langword="false"/> when the specified date is not valid; <see langword="true"/> otherwise.
		/// </returns>
		private static bool TryParseDate(string date, IDateTimeFormat dateTimeFormat, out DateParts<string> parsed) 
		{
			parsed = DateParts<string>.Zero;
			var dateParts = SplitDate(date, dateTimeFormat);

			// Sometimes day is optional and also day must be not -1
			bool dayRequired = dateTimeFormat.DayIndex >= 0;
			// Fewer than three parts, or an empty third part, means the day is absent. If the
			// format has a day and offers a year-month variant, parsing restarts with that
			// variant.
			if ((dateParts.Length <= 2 || string.IsNullOrEmpty(dateParts[2])) && dayRequired && null != dateTimeFormat.YearMonthFormat) {
				return TryParseDate (date, dateTimeFormat.YearMonthFormat, out parsed);
			}

			// Year
			if (dateTimeFormat.YearIndex >= 0 
				&& dateTimeFormat.YearIndex < dateParts.Length 
				&& !string.IsNullOrEmpty(dateParts[dateTimeFormat.YearIndex])) 
			{
				parsed.Year = dateParts[dateTimeFormat.YearIndex];
			}
			// Month
			if (dateTimeFormat.MonthIndex >= 0 
				&& dateTimeFormat.MonthIndex < dateParts.Length 
				&& !string.IsNullOrEmpty(dateParts[dateTimeFormat.MonthIndex])) 
			{
				parsed.Month = dateParts[dateTimeFormat.MonthIndex];
			}

			// Day - when day is required
			if (dayRequired)
			{
				// DayIndex is already known to be non-negative here; an empty or missing day part
				// leaves Day null.
				if (dateTimeFormat.DayIndex < dateParts.Length && dateParts[dateTimeFormat.DayIndex].Length > 0)
				{
					parsed.Day = dateParts[dateTimeFormat.DayIndex];
				}
			}
			return true;
		}

		/// <summary>
		/// Splits the specified date based on the specified date format.
		/// <para>The elements of the returned array will contain the parts of
		/// the original date relative to the specified parameters.</para>
		/// </summary>
		/// <remarks>
		/// It means that it will <i>not</i> be padded with empty strings if not enough data is 
		/// available. Trailing empty strings may of course still occur if the original string
		/// contains separator characters at the end. Separated date parts however are <i>trimmed</i>. 
		/// </remarks>
		private static string[] SplitDate(string date, IDateTimeFormat dateTimeFormat) 
		{
			string[] dateParts;
			
			if (dateTimeFormat.DateSeparatorChar == '\0') 
			{
				// No date separator is present so split according to the length, e.g. 
				// 20051105 is considered to be separated as 2005, 11, 05 if the YYYY
				// parameter is a part of the date format.
				int numberOfDateParts = GetNumberOfDateParts(dateTimeFormat) - 1;
				int[] lengths = new int[numberOfDateParts];
				int length = 0;
				for (int i = 0; i < numberOfDateParts; i++) 
				{
					// The year is four digits wide only at its own position; every other part, and
					// a two-digit year, is two wide.
					bool fourDigitYear = (
						i == dateTimeFormat.YearIndex && !dateTimeFormat.TwoDigitYear);
					length += (fourDigitYear ? 4 : 2);
					lengths[i] = length;
				}
				dateParts = date.SplitAt(lengths);
			} 
			else 
			{
				// Date parts are separated with a specified separator char, e.g.
				// 2005-11-30.
				dateParts = date.Split(dateTimeFormat.DateSeparatorChar);
				for (int i = 0; i < dateParts.Length; i++) 
				{
					// Only separator-split parts are trimmed; length-split parts keep any spaces
					// they contain.
					dateParts[i] = dateParts[i].Trim();
				}
			}
			return dateParts;
		}

		/// <summary>
		/// Splits the specified date and time based on the specified format.
		/// </summary>
		/// <seealso cref="IDateTimeFormat.DateTimeSeparatorChar"/> for additional information.
		/// <seealso cref="SplitDate"/> for additional information on splitting.
		/// <returns>
		/// An array containing two string elements: The date and optionally the time. Time may
		/// be <c>null</c>.
		/// </returns>
		[NotNull]
		private static string[] SplitDateTime([NotNull] string dateAndTime, [NotNull] IDateTimeFormat dateTimeFormat) 
		{
			string date;
			string time = null;
			if (dateTimeFormat.DateTimeSeparatorChar == '\0')
			{
				// No separator is present so the length of the two parts is needed
				// to split the date-time.
				var length = GetDateLength(dateTimeFormat);
				// Without a separator, everything after the fixed date width is time; text no
				// longer than that width has no time.
				if (dateAndTime.Length > length) 
				{
					date = dateAndTime.Substring(0, length);
					time = dateAndTime.Substring(length);
				} 
				else 
				{
					date = dateAndTime;
				}
			} 
			else 
			{
				// The first separator splits date from time; the time part is trimmed but the date
				// part is not.
				var separatorIndex = dateAndTime.IndexOf(dateTimeFormat.DateTimeSeparatorChar);
				if (0 <= separatorIndex) 
				{
					date = dateAndTime.Substring(0, separatorIndex);
					time = dateAndTime.Substring(separatorIndex + 1);
				} 
				else 
				{
					date = dateAndTime;
				}
			}

			if (null != time) 
			{
				time = time.Trim();
			}

			return new string[] { date, time };
		}

		private static int GetNumberOfDateParts(IDateTimeFormat dateTimeFormat) 
		{
			// Counts only the parts whose index is non-negative, that is, the parts the format
			// contains.
			return (
				((dateTimeFormat.YearIndex < 0 ? 0 : 1) 
					+ (dateTimeFormat.MonthIndex < 0 ? 0 : 1) 
					+ (dateTimeFormat.DayIndex < 0 ? 0 : 1)));
		}

		private static int GetDateLength(IDateTimeFormat dateTimeFormat) 
		{
			// Year first, four digits, with a '-' separator: 4 + 2 + 2 + 2 separators = 10. With a
			// two-digit year and no separator: 6.
			int dateLength = (
				(dateTimeFormat.YearIndex >= 0 ? (dateTimeFormat.TwoDigitYear ? 2 : 4) : 0)
				+ (dateTimeFormat.MonthIndex >= 0 ? 2 : 0)
				+ (dateTimeFormat.DayIndex >= 0 ? 2 : 0));
			if (dateTimeFormat.DateSeparatorChar != '\0') 
			{
				dateLength += GetNumberOfDateParts(dateTimeFormat) - 1;
			}
			return dateLength;
		}

		private static bool IsWildcard(char c) 
		{
			return c == '?' || c == '*';
		}
	}
}
