/*
 * Calendar helpers for DateTime: month, year, quarter and week boundaries, a week number, time
 * truncation and age in years. Most results are built from the date fields and drop the time of
 * day. GetMonthStart and GetWeekStart shift the date instead, so they keep the time.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Extensions
{
	using Contracts;

	public static class DateTimeExtensions
	{
		public static DateTime LastDayOfMonth(this DateTime date)
		{
			return date.DayOfMonth(DateTime.DaysInMonth(date.Year, date.Month));
		}

		public static DateTime FirstDayOfMonth(this DateTime date)
		{
			return date.DayOfMonth(1);
		}

		public static DateTime DayOfMonth(this DateTime date, int day)
		{
			// A day beyond the month's length makes the DateTime constructor throw
			// ArgumentOutOfRangeException. LastDayOfMonth avoids that by asking DaysInMonth for
			// the day.
			return new DateTime(date.Year, date.Month, day);
		}

		public static DateTime LastMonday(this DateTime startDate)
		{
			return LastDayOfWeek(startDate, DayOfWeek.Monday);
		}

		public static DateTime LastDayOfWeek(this DateTime startDate, DayOfWeek dayOfWeek)
		{
			// Steps back at most six days. A date already on the wanted weekday is returned
			// unchanged.
			while (dayOfWeek != startDate.DayOfWeek)
			{
				startDate = startDate.AddDays(-1);
			}
			return startDate;
		}

		public static DateTime FirstDayOfYear(this DateTime date)
		{
			return new DateTime(date.Year, 1, 1);
		}

		public static DateTime LastDayOfYear(this DateTime date)
		{
			return new DateTime(date.Year, 12, 31);
		}
		public static int GetQuarter(this DateTime dateTime)
		{
			// Integer division maps months 1-3 to 1, 4-6 to 2, 7-9 to 3 and 10-12 to 4. For
			// example, (2 + 5) / 3 = 2 for May.
			return (2 + dateTime.Month) / 3;
		}

		public static DateTime GetYearStart(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, 1, 1);
		}

		public static DateTime GetQuarterStart(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, 1 + (dateTime.GetQuarter() - 1) * 3, 1);
		}

		public static DateTime GetMonthStart(this DateTime dateTime)
		{
			return dateTime.AddDays(1 - dateTime.Day);
		}

		public static DateTime GetWeekStart(this DateTime dateTime)
		{
			// Treats Monday as the first day of the week. Sunday (0) gives 0 - 6 = -6, Wednesday
			// (3) gives 4 - 6 = -2 and Monday gives 0, each landing on that week's Monday.
			return dateTime.AddDays((7 - (int)dateTime.DayOfWeek) % 7 - 6);
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "quarter-1", Justification = "We actually check for overflows but with optimization FxCop fails realize it!")]
		public static DateTimeInterval ToQuarterInterval(this DateTime dateTime, int quarter)
		{
			// Rejecting MinValue keeps quarter - 1 from overflowing. Quarters outside 1-4 still
			// fail, because the DateTime constructor throws on a month outside 1-12.
			if (quarter == int.MinValue)
			{
				throw new ArgumentOutOfRangeException("quarter", "quarter must be greater than Int32.MinValue");
			}
			
			// Quarter 2 starts in month 4. Its end is that start plus three months minus one day,
			// which is the last day of month 6.
			var start = new DateTime(dateTime.Year, 1 + 3 * (quarter - 1), 1);
			return new DateTimeInterval { Start=start,End=start.AddMonths(3).AddDays(-1) };
		}

		public static int GetWeekNumber(this DateTime dateTime)
		{
			bool endingInfinity = false;

			int day = dateTime.DayOfYear;
			int dayOfWeek = (int)(new DateTime(dateTime.Year, 1, 1).DayOfWeek);
			int dayOfLastWeek = (int)(new DateTime(dateTime.Year, 12, 31).DayOfWeek);

			if (dayOfWeek == 0)
				dayOfWeek = 7;
			if (dayOfLastWeek == 0)
				dayOfLastWeek = 7;

			// n is the number of days, counted Monday to Sunday, in the partial first week. A year
			// starting on a Friday has dayOfWeek 5 and n = 3.
			int n = 8 - dayOfWeek;
			if (dayOfWeek == 4 || dayOfLastWeek == 4)
			{
				endingInfinity = true;
			}

			// With n = 3, day 1 gives ceil(-2/7) = 0. With n = 4, day 365 gives ceil(361/7) = 52.
			int weeks = (int)(Math.Ceiling((double)(day - n) / 7));
			int res = weeks;
			// A first partial week of four or more days counts as week 1, so res gains one.
			if (n >= 4)
				res++;
			// Week 53 is kept only when the year starts or ends on a Thursday. Otherwise it
			// becomes week 1 of the next year.
			if (res > 52 && !endingInfinity)
				res = 1;

			// Days before the first counted week take the number of the previous year's 31
			// December. In a year starting on Friday, the first of January gets 53 when the prior
			// year starts on a Thursday.
			if (res == 0)
				res = GetWeekNumber(new DateTime(dateTime.Year - 1, 12, 31));

			return res;
		}

		/// <summary>
		/// Sets DateTime time component to midnight.
		/// </summary>
		/// <param name="dateTime">A DateTime object.</param>
		/// <returns>A DateTime object.</returns>
		public static DateTime StripTime(this DateTime dateTime)
		{
			return dateTime.Date;
		}

		/// <summary>
		/// Sets DateTime to the specified time.
		/// </summary>
		/// <param name="dateTime">A DateTime object.</param>
		/// <param name="time">A TimeSpan object.</param>
		/// <returns>A DateTime object.</returns>
		public static DateTime SetTime(this DateTime dateTime, TimeSpan time)
		{
			return dateTime.Date + time;
		}

		/// <summary>
		/// Removes seconds from a DateTime.
		/// </summary>
		/// <param name="dateTime">A DateTime object.</param>
		/// <returns>A DateTime object.</returns>
		public static DateTime StripSeconds(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0, dateTime.Kind);
		}

		/// <summary>
		/// Removes milliseconds from a DateTime.
		/// </summary>
		/// <param name="dateTime">A DateTime object.</param>
		/// <returns>A DateTime object.</returns>
		public static DateTime StripMillis(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
		}

		/// <summary>
		/// Gets an age in years.
		/// </summary>
		/// <param name="dateOfBirth">A DateTime instance.</param>
		/// <returns>Age in years.</returns>
		public static int Age(this DateTime dateOfBirth)
		{
			DateTime today = DateTime.Today;
			int years = today.Year - dateOfBirth.Year;
			// Subtracts a year when this year's birthday is still ahead. Someone born in March is
			// counted one year younger while today is in February.
			if (dateOfBirth > today.AddYears(-years))
			{
				years--;
			}
			return years;
		}
	}
}
