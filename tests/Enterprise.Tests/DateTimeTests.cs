/*
 * Checks date, time and number conversion against fixed formats. Each test formats known values
 * and parses text back, then compares the results with exact strings and values. Two shared
 * DateTimeFormat instances supply a day-first style and a month-first style with 12-hour output.
 * The tests cover the static DateTools and TimeTools helpers, the TypeConverter instance and its
 * XML variant, lenient versus strict failure, merging days into intervals, and dates written
 * without separators.
 */
using System;
using System.Linq;
using update.Lib;
using update.Lib.Contracts;
using update.Lib.Extensions;
using Xunit;

namespace Enterprise.Tests
{
    public class DateTimeTests
    {
        /// <summary>
        /// The expectations below show what the arguments control: the boolean picks 12-hour
        /// output, the space joins date and time, and the final character separates the
        /// milliseconds.
        /// </summary>
        private static readonly DateTimeFormat German = DateTimeFormat.Create("%D.%M.%Y", ':', false, ' ', '.');
        private static readonly DateTimeFormat American = DateTimeFormat.Create("%M/%D/%y", ':', true, ' ', '.');

        [Fact]
        public void DatesAndTimesAreFormattedAndParsedInTheUsersFormat()
        {
            var date = new DateTime(2024, 3, 7, 14, 5, 9);

            // A four-digit %Y and a two-digit %y both zero-pad the day and the month.
            Assert.Equal("07.03.2024", DateTools.ToDisplayDate(date, German));
            Assert.Equal("03/07/24", DateTools.ToDisplayDate(date, American));
            Assert.Equal("02:05:09 pm", TimeTools.ToDisplayTime(date, American));
            // Parsing accepts unpadded parts, so "7.3.2024" reads the same as "07.03.2024".
            Assert.Equal(new DateTime(2024, 3, 7), DateTools.FromDisplayDate("7.3.2024", German));
            // A trailing time with uppercase PM is read too, so 2 PM becomes hour 14.
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 9), DateTools.FromDisplayDate("3/7/24 2:05:09 PM", American));
            // Twelve am maps to hour zero, so 12:30 am is 00:30.
            Assert.Equal(new TimeSpan(0, 0, 30, 0), TimeTools.FromDisplayTime("12:30 am", American));
            Assert.Equal(new TimeSpan(0, 14, 5, 9, 250), TimeTools.FromDisplayTime("14:05:09.250", German));
            // The two-digit year 24 is expanded to 2024 in the compact result.
            Assert.Equal("20240307", DateTools.ToYYYYMMDD("7.3.24", German));
            // Unknown day digits pass through as "??" in the day position.
            Assert.Equal("202403??", DateTools.ToYYYYMMDDWithWildcards("??.3.2024", German));
        }

        [Fact]
        public void IsoDatesWithATimeZoneOffsetAreRead()
        {
            // The offset is converted to the machine's local time, so the expected value is
            // computed the same way rather than written as a constant.
            Assert.Equal(new DateTimeOffset(2024, 3, 7, 14, 5, 9, TimeSpan.FromHours(1)).LocalDateTime, DateTools.FromDisplayDate("2024-03-07T14:05:09+01:00", German));
        }

        [Fact]
        public void MillisecondsAreFormattedWithoutASeparatorAndParsedAfterIt()
        {
            var noMillisecondsSeparator = DateTimeFormat.Create("%D.%M.%Y", ':', false, ' ', '\0');

            // A '\0' milliseconds separator appends 123 directly after the seconds.
            Assert.Equal("14:05:09123", TimeTools.FormatTime(14, 5, 9, 123, noMillisecondsSeparator));
            // Unpadded seconds ("9") are accepted, and ".250" is read as 250 milliseconds.
            Assert.Equal(new TimeSpan(0, 14, 5, 9, 250), TimeTools.FromDisplayTime("14:05:9.250", German));
        }

        [Fact]
        public void TypeConverterConvertsStringsToNumbersDatesAndTimesAndBack()
        {
            // The group separator is ".", the decimal separator is ",", and there are two decimal
            // places, as the "1.234,50" output below shows.
            var converter = new TypeConverter { DateTimeFormat = German, NumberFormatInfo = TypeConverter.CreateNumberFormatInfo(".", ",", 2) };
            var date = new DateTime(2024, 3, 7, 14, 5, 9, 123);

            Assert.Equal("07.03.2024 14:05:09", converter.ToString(date, TypeConverterDateStringType.DateTimeWithSeconds));
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 9), converter.ToDateTime("07.03.2024 14:05:09"));
            Assert.Equal("14:05:09.123", converter.ToString(date.TimeOfDay, TypeConverterTimeStringType.TimeWithMilliseconds));
            // Nine bare digits are split as hours, minutes, seconds and milliseconds: 14, 05, 09
            // and 123.
            Assert.Equal(new TimeSpan(0, 14, 5, 9, 123), converter.ToTime("140509123"));
            Assert.Equal(new DateTime(2024, 3, 7), converter.ToDate("20240307"));
            // DateWithLongYear yields year-month-day with dashes even though the converter uses
            // the day-first format.
            Assert.Equal("2024-03-07", converter.ToString(date, TypeConverterDateStringType.DateWithLongYear));

            Assert.Equal("1.234.567", converter.ToString(1234567, TypeConverterNumberValueType.Number));
            Assert.Equal("1234567", converter.ToString(1234567L, TypeConverterNumberValueType.NumberWithoutSeperators));
            // Amount adds both decimals and the ".-" suffix, and the same text parses back to
            // 1234.5 below.
            Assert.Equal("1.234,50.-", converter.ToString(1234.5, TypeConverterNumberValueType.Amount));
            Assert.Equal(1234, converter.ToInt32("1.234", 0));
            Assert.Equal(1234.5, converter.ToDouble("1.234,50.-", 0, TypeConverterNumberValueType.Amount));
            Assert.Equal(12.5, converter.ToDouble("12,5%", 0, TypeConverterNumberValueType.Percent));
            Assert.True(converter.ToBoolean("1", false));

            // "\0" separators turn grouping off, so no dots appear.
            var noSeparators = new TypeConverter { NumberFormatInfo = TypeConverter.CreateNumberFormatInfo("\0", "\0", 2) };
            Assert.Equal("1234567", noSeparators.ToString(1234567, TypeConverterNumberValueType.Number));
        }

        [Fact]
        public void XmlTypeConverterWritesXmlDatesAndNumbers()
        {
            ITypeConverter converter = TypeConverter.XmlTypeConverter;
            var date = new DateTime(2024, 3, 7, 14, 5, 9, 123);

            Assert.Equal("2024-03-07T14:05:09.123", converter.ToString(date, TypeConverterDateStringType.DateTimeWithMilliseconds));
            // A value at midnight is written date-only even when milliseconds are requested.
            Assert.Equal("2024-03-07", converter.ToString(date.Date, TypeConverterDateStringType.DateTimeWithMilliseconds));
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 9), converter.ToDateTime("2024-03-07T14:05:09"));
            Assert.Equal("1234567.5", converter.ToString(1234567.5, TypeConverterNumberValueType.NumberWithoutSeperators));
            // Zero formatted as Number comes out as an empty string.
            Assert.Equal(string.Empty, converter.ToString(0, TypeConverterNumberValueType.Number));
            Assert.Equal("t", converter.ToString(true));
        }

        [Fact]
        public void LenientConverterGivesTheDefaultForBadTextAndStrictOneThrows()
        {
            var converter = new TypeConverter { DateTimeFormat = German };
            var fallback = new DateTime(2000, 1, 1);

            // February 31 does not exist, so in lenient mode the fallback is returned.
            Assert.Equal(fallback, converter.ToDate("31.02.2024", fallback));
            Assert.Equal(5, converter.ToInt32("five", 5));

            // With Lenient off, bad text throws FormatException, and 70000, which is beyond Int16,
            // throws OverflowException.
            converter.Lenient = false;
            Assert.Throws<FormatException>(() => converter.ToDate("31.02.2024", fallback));
            Assert.Throws<FormatException>(() => converter.ToInt32("five", 5));
            Assert.Throws<OverflowException>(() => converter.ToInt16("70000", 0));
            Assert.Throws<FormatException>(() => converter.ToBoolean("x", false));
        }

        [Fact]
        public void DayIntervalsJoinConsecutiveAndRepeatedDays()
        {
            // The days 3, 1, 2, 3 and 5 at 9:30 are sorted and the duplicate is dropped. Days 1 to
            // 3 give one interval ending at the start of day 4, and day 5 ends at day 6, with the
            // time of day removed.
            var days = new[] { 3, 1, 2, 3, 5 }.Select(d => new DateTime(2000, 1, d, 9, 30, 0));

            var intervals = DateTools.GetDayIntervals(days).ToList();

            Assert.Equal(2, intervals.Count);
            Assert.Equal(new DateTime(2000, 1, 1), intervals[0].Start);
            Assert.Equal(new DateTime(2000, 1, 4), intervals[0].End);
            Assert.Equal(new DateTime(2000, 1, 5), intervals[1].Start);
            Assert.Equal(new DateTime(2000, 1, 6), intervals[1].End);
            // Unlike the exclusive ends above, the expected end here is the last day itself, June
            // 30.
            DateTimeInterval quarter = new DateTime(2024, 5, 17).ToQuarterInterval(2);
            Assert.Equal(new DateTime(2024, 4, 1), quarter.Start);
            Assert.Equal(new DateTime(2024, 6, 30), quarter.End);
        }

        [Fact]
        public void DateWithoutSeparatorsIsSplitByTheLengthsOfItsPartsAndAShortOneIsMonthAndYear()
        {
            DateTimeFormat compact = DateTimeFormat.Create("%D%M%y");

            // Six digits are split two, two and two by the D, M and y pattern: 07, 03 and 24.
            Assert.Equal(new DateTime(2024, 3, 7), DateTools.FromDisplayDate("070324", compact));
            // Eight digits are always read as YYYYMMDD.
            Assert.Equal(new DateTime(2024, 3, 7), DateTools.FromDisplayDate("20240307", compact));
            // With %M%Y, six digits are read as month 03 and year 2024, and the day defaults to 1.
            Assert.Equal(new DateTime(2024, 3, 1), DateTools.FromDisplayDate("032024", DateTimeFormat.Create("%M%Y")));
            // Two parts only: month and year.
            Assert.Equal(new DateTime(2003, 7, 1), DateTools.FromDisplayDate("0703", compact));
        }
    }
}
