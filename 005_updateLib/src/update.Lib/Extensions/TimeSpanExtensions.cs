/*
 * TimeSpan helpers that keep only the hours, drop seconds or milliseconds, and scale a span by an
 * integer or a fraction.
 */
#region Using Directives

using System;
using System.Web;

#endregion

namespace update.Lib.Extensions
{
	public static class TimeSpanExtensions
	{
		public static TimeSpan GetHourSpan(this TimeSpan timeSpan)
		{
			// Only the Hours component (0-23) survives: 1 day 5:30 becomes 5:00.
			return new TimeSpan(timeSpan.Hours, 0, 0);
		}

		public static TimeSpan StripMillis(this TimeSpan timeSpan)
		{
			return new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, 0);
		}

		public static TimeSpan StripSeconds(this TimeSpan timeSpan)
		{
			return new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, 0, 0);
		}

		public static TimeSpan Multiply(this TimeSpan timeSpan, int multiplier)
		{
			return TimeSpan.FromTicks(timeSpan.Ticks * multiplier);
		}

		public static TimeSpan Multiply(this TimeSpan timeSpan, double multiplier)
		{
			// The cast truncates toward zero: 10 ticks times 0.55 gives 5 ticks.
			return TimeSpan.FromTicks((long)(timeSpan.Ticks * multiplier));
		}
	}
}
