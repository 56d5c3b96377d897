/*
 * Converts between TimeSpan or DateTime values and several time-of-day text forms: fixed-width
 * digit strings (HHMM, HHMMSS, HHMMSSTTT) and display text shaped by an IDateTimeFormat. Display
 * parsing runs FromDisplayTime, then TryParseTime, which strips an am/pm suffix and applies the
 * meridiem offset, then SplitTime, which cuts the text by the time separator or by fixed widths
 * and peels milliseconds off the seconds field. Display formatting goes through the FormatTime
 * overloads, which fold hours onto a 12-hour clock when the format is am/pm. ReadableDuration
 * builds a spaced list of non-zero units with brace-enclosed unit tokens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;

namespace update.Lib
{
    /// <summary>
    /// Tools for dealing with <see cref="TimeSpan"/> objects and Time format representations.
    /// </summary>
    public static class TimeTools
    {
        #region Time of day

        /// <summary>
        /// Convert display time format into a <see cref="TimeSpan"/> instance.
        /// </summary>
        /// <param name="timeText">Input string to convert.</param>
        /// <param name="dateTimeFormat">Date time format to apply.</param>
        /// <returns></returns>
        public static TimeSpan FromDisplayTime(string timeText, [NotNullAttribute] IDateTimeFormat dateTimeFormat)
        {
            if (dateTimeFormat == null)
                throw new ArgumentNullException("dateTimeFormat");

            // Blank or whitespace-only text means no time and yields zero rather than an error.
            if (string.IsNullOrWhiteSpace(timeText))
                return TimeSpan.Zero;

            TimeParts parsed;
            // TryParseTime returns false only for empty text, which the check above already
            // excludes; malformed numbers instead surface as a FormatException from int.Parse
            // inside it or from SplitTime.
            if (!TryParseTime(timeText, dateTimeFormat, out parsed))
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Failed to parse invalid time '{0}'.", timeText));

            // Days is fixed at zero, and out-of-range parts carry over through the TimeSpan
            // constructor, e.g. 75 minutes becomes 1:15.
            return new TimeSpan(0, parsed.Hours, parsed.Minutes, parsed.Seconds, parsed.Milliseconds);
        }

        /// <summary>
        /// Converts time of day format using given display format.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="dateTimeFormat"></param>
        /// <returns></returns>
        public static string ToDisplayTime(DateTime dateTime, IDateTimeFormat dateTimeFormat)
        {
            // The DateTime's milliseconds are dropped, because only its hour, minute and second
            // reach the format.
            return FormatTime(dateTime.Hour, dateTime.Minute, dateTime.Second, dateTimeFormat);
        }

        /// <summary>
        /// Convert <see cref="TimeSpan"/> as a time of day format, HHMM.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static string ToHHMM(TimeSpan timeSpan)
        {
            // Only the Hours component (0–23) is used, so whole days are lost: 1 day 2 h 5 min
            // gives "0205".
            return string.Format(CultureInfo.InvariantCulture, "{0:d2}{1:d2}",
                                 timeSpan.Hours, timeSpan.Minutes);
        }

        /// <summary>
        /// Convert <see cref="TimeSpan"/> as a time of day format, HHMMSS.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static string ToHHMMSS(TimeSpan timeSpan)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:d2}{1:d2}{2:d2}",
                                 timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        /// <summary>
        /// Convert <see cref="TimeSpan"/> as a time of day format, HHMMSSTTT.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static string ToHHMMSSTTT(TimeSpan timeSpan)
        {
            // Milliseconds are padded to three digits: 9:05:03 plus 7 ms gives "090503007".
            return string.Format(CultureInfo.InvariantCulture, "{0:d2}{1:d2}{2:d2}{3:d3}",
                                 timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        }

        /// <summary>
        /// Convert a time of day into a <see cref="TimeSpan"/> instance using a specific time representation.
        /// </summary>
        /// <param name="timeText">Time text representation.</param>
        /// <returns></returns>
        public static TimeSpan FromHHMM(string timeText)
        {
            // Null or empty text gives zero. The last two digits are minutes and everything before
            // them is hours, e.g. "930" gives 9:30, and "12" (two digits or fewer) gives 12 hours.
            if (string.IsNullOrEmpty(timeText))
                return TimeSpan.Zero;

            // Validation is left to the IsDigit extension, and text it rejects raises a
            // FormatException naming the expected form.
            if (!timeText.IsDigit())
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "String '{0}' is not a time formatted HHMM.", timeText));

            if (timeText.Length <= 2)
                return new TimeSpan(int.Parse(timeText), 0, 0);

            return new TimeSpan(int.Parse(timeText.Substring(0, timeText.Length - 2)),
                                int.Parse(timeText.Substring(timeText.Length - 2, 2)), 0);
        }

        /// <summary>
        /// Convert a time of day into a <see cref="TimeSpan"/> instance using a specific time representation.
        /// </summary>
        /// <param name="timeText">Time text representation.</param>
        /// <returns></returns>
        public static TimeSpan FromHHMMSS(string timeText)
        {
            if (string.IsNullOrEmpty(timeText))
                return TimeSpan.Zero;

            if (!timeText.IsDigit())
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "String '{0}' is not a time formatted HHMMSS.", timeText));

            if (timeText.Length <= 2)
                return new TimeSpan(int.Parse(timeText), 0, 0);
            // Lengths of three or four are read like HHMM. From five digits on, the last four are
            // minutes and seconds, e.g. "93015" gives 9:30:15.
            if (timeText.Length <= 4)
                return new TimeSpan(int.Parse(timeText.Substring(0, timeText.Length - 2)), int.Parse(timeText.Substring(timeText.Length - 2, 2)), 0);

            return new TimeSpan(int.Parse(timeText.Substring(0, timeText.Length - 4)),
                                int.Parse(timeText.Substring(timeText.Length - 4, 2)),
                                int.Parse(timeText.Substring(timeText.Length - 2, 2)));
        }

        /// <summary>
        /// Convert a time of day into a <see cref="TimeSpan"/> instance using a specific time representation.
        /// </summary>
        /// <param name="timeText">Time text representation.</param>
        /// <returns></returns>
        public static TimeSpan FromHHMMSSTTT(string timeText)
        {
            if (string.IsNullOrEmpty(timeText))
                return TimeSpan.Zero;

            if (!timeText.IsDigit())
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "String '{0}' is not a time formatted HHMMSSTTT.", timeText));

            // Six digits or fewer are read as HHMMSS without milliseconds, so "1230" means 12:30
            // and not milliseconds.
            if (timeText.Length <= 6)
                return FromHHMMSS(timeText);

            // Reading from the right, three digits are milliseconds, then two are seconds, two are
            // minutes and the rest are hours; "93045678" gives 9:30:45.678 and "123045678" gives
            // 12:30:45.678.
            return new TimeSpan(0, int.Parse(timeText.Substring(0, timeText.Length - 7)),
                                int.Parse(timeText.Substring(timeText.Length - 7, 2)),
                                int.Parse(timeText.Substring(timeText.Length - 5, 2)),
                                int.Parse(timeText.Substring(timeText.Length - 3, 3)));
        }

        /// <summary>
        /// Converts time using given display format.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ToDisplayTime(TimeSpan timeSpan, IDateTimeFormat format)
        {
            // Days and milliseconds of the TimeSpan are not shown; only Hours, Minutes and Seconds
            // are formatted.
            return FormatTime(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, format);
        }

        #endregion

        #region Text parts

        /// <summary>
        /// Format time parts into text.
        /// </summary>
        /// <param name="hour">Hour part.</param>
        /// <param name="minute">Minute part.</param>
        /// <param name="dateTimeFormat">Date time format to apply.</param>
        /// <returns></returns>
        public static string FormatTime(int hour, int minute, IDateTimeFormat dateTimeFormat)
        {
            // With am/pm, hours 13–23 become 1–11 pm, 12 stays 12 pm, and 0–11 stay as given with
            // am, so midnight shows as "00 am".
            var hasMeridiem = false;
            if (dateTimeFormat.IsAmPm)
            {
                if (hour > 12)
                {
                    hasMeridiem = true;
                    hour -= 12;
                }
                else if (hour == 12)
                {
                    hasMeridiem = true;
                }
            }

            // A zero TimeSeparatorChar means no separator: 13:05 with am/pm gives "0105 pm", and
            // with ':' it gives "01:05 pm".
            return dateTimeFormat.TimeSeparatorChar == 0
                       ? string.Format(CultureInfo.InvariantCulture, "{0:D2}{1:D2}{2}",
                                       hour, minute,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty)
                       : string.Format(CultureInfo.InvariantCulture, "{0:D2}{3}{1:D2}{2}",
                                       hour, minute,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty,
                                       dateTimeFormat.TimeSeparatorChar);
        }

        /// <summary>
        /// Format time parts into text.
        /// </summary>
        /// <param name="hour">Hour part.</param>
        /// <param name="minute">Minute part.</param>
        /// <param name="second">Second part.</param>
        /// <param name="dateTimeFormat">Date time format to apply.</param>
        /// <returns></returns>
        public static string FormatTime(int hour, int minute, int second, IDateTimeFormat dateTimeFormat)
        {
            var hasMeridiem = false;
            if (dateTimeFormat.IsAmPm)
            {
                if (hour > 12)
                {
                    hasMeridiem = true;
                    hour -= 12;
                }
                else if (hour == 12)
                {
                    hasMeridiem = true;
                }
            }

            // Placeholder {4} repeats the separator between both pairs, e.g. 9:05:03 with '.' and
            // no am/pm gives "09.05.03".
            return dateTimeFormat.TimeSeparatorChar == 0
                       ? string.Format(CultureInfo.InvariantCulture, "{0:D2}{1:D2}{2:D2}{3}",
                                       hour, minute, second,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty)
                       : string.Format(CultureInfo.InvariantCulture, "{0:D2}{4}{1:D2}{4}{2:D2}{3}",
                                       hour, minute, second,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty,
                                       dateTimeFormat.TimeSeparatorChar);
        }

        /// <summary>
        /// Format time parts into text.
        /// </summary>
        /// <param name="hour">Hour part.</param>
        /// <param name="minute">Minute part.</param>
        /// <param name="second">Second part.</param>
        /// <param name="millisecond">Millisecond part.</param>
        /// <param name="dateTimeFormat">Date time format to apply.</param>
        /// <returns></returns>
        public static string FormatTime(int hour, int minute, int second, int millisecond, IDateTimeFormat dateTimeFormat)
        {
            var hasMeridiem = false;
            if (dateTimeFormat.IsAmPm)
            {
                if (hour > 12)
                {
                    hasMeridiem = true;
                    hour -= 12;
                }
                else if (hour == 12)
                {
                    hasMeridiem = true;
                }
            }

            // The milliseconds separator is used only on the separated branch. With no time
            // separator, the three millisecond digits follow the seconds directly ("090503007").
            // With ':' and '.' the result is "09:05:03.007", and with a zero milliseconds
            // separator it is "09:05:03007".
            return dateTimeFormat.TimeSeparatorChar == 0
                       ? string.Format(CultureInfo.InvariantCulture, "{0:D2}{1:D2}{2:D2}{3:D3}{4}",
                                       hour, minute, second, millisecond,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty)
                       : string.Format(CultureInfo.InvariantCulture, "{0:D2}{5}{1:D2}{5}{2:D2}{6}{3:D3}{4}",
                                       hour, minute, second, millisecond,
                                       dateTimeFormat.IsAmPm ? hasMeridiem ? " pm" : " am" : string.Empty,
                                       dateTimeFormat.TimeSeparatorChar,
                                       dateTimeFormat.MillisecondsSeparatorChar == 0 ? string.Empty : dateTimeFormat.MillisecondsSeparatorChar.ToString());
        }

        #endregion

        /// <summary>
        /// Days, hours, minutes, seconds and milliseconds are each listed only when positive, with
        /// a singular or plural brace token, e.g. 1 day 2 h 5 s gives "1 {Day} 2 {Hours} 5
        /// {Seconds}". A zero or negative duration leaves nothing to join.
        /// </summary>
        public static string ReadableDuration(TimeSpan duration)
        {
            var parts = new List<string>();

            if (duration.Days > 0)
                parts.Add(duration.Days.ToString() + " " + (duration.Days == 1 ? "{Day}" : "{Days}"));
            if (duration.Hours > 0)
                parts.Add(duration.Hours.ToString() + " " + (duration.Hours == 1 ? "{Hour}" : "{Hours}"));
            if (duration.Minutes > 0)
                parts.Add(duration.Minutes.ToString() + " " + (duration.Minutes == 1 ? "{Minute}" : "{Minutes}"));
            if (duration.Seconds > 0)
                parts.Add(duration.Seconds.ToString() + " " + (duration.Seconds == 1 ? "{Second}" : "{Seconds}"));
            if (duration.Milliseconds > 0)
                parts.Add(duration.Milliseconds.ToString() + " " + (duration.Milliseconds == 1 ? "{Millisecond}" : "{Milliseconds}"));

            return StringExtensions.Join(parts, " ");
        }

        #region Specialized

        /// <summary>
        /// Holds the parsed components before they become a TimeSpan. Zero is the default value
        /// with every part zero and is used to reset the out parameter.
        /// </summary>
        private struct TimeParts
        {
            public int Hours { get; set; }
            public int Minutes { get; set; }
            public int Seconds { get; set; }
            public int Milliseconds { get; set; }
            public static readonly TimeParts Zero = new TimeParts();
        }

        private static bool TryParseTime(string timeText, IDateTimeFormat dateTimeFormat, out TimeParts parsed)
        {
            parsed = TimeParts.Zero;
            if (string.IsNullOrEmpty(timeText))
                return false;

            // -1 marks no meridiem suffix, 0 marks am and 12 marks pm. The suffix starts at the
            // first space, and only "PM" (any case) after it counts as pm; anything else counts as
            // am.
            var meridiemHours = -1;
            if (dateTimeFormat.IsAmPm)
            {
                var meridiemIndex = timeText.IndexOf(' ');
                if (meridiemIndex >= 0)
                {
                    if (timeText.IndexOf("PM", meridiemIndex + 1, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        meridiemHours = 12;
                    }
                    else
                    {
                        meridiemHours = 0;
                    }
                    // The suffix is cut off so only the numeric time reaches SplitTime; without
                    // IsAmPm any suffix stays in the text and reaches int.Parse.
                    timeText = timeText.Substring(0, meridiemIndex);
                }
            }

            var timeParts = SplitTime(timeText, dateTimeFormat);

            // Parts fill hours, minutes, seconds and milliseconds in that order. Missing trailing
            // parts stay zero, and parts beyond the fourth are ignored.
            var t = 0;
            if (timeParts.Length > t)
                parsed.Hours = int.Parse(timeParts[t++]);
            if (timeParts.Length > t)
                parsed.Minutes = int.Parse(timeParts[t++]);
            if (timeParts.Length > t)
                parsed.Seconds = int.Parse(timeParts[t++]);
            if (timeParts.Length > t)
                parsed.Milliseconds = int.Parse(timeParts[t]);

            // Honor meridiem offset
            if (meridiemHours == 0 && parsed.Hours == 12)
            {
                // Midnight, 12:00 am
                parsed.Hours = 0;
            }
            else if (meridiemHours == 12 & parsed.Hours == 12)
            {
                // Noon, 12:00 pm
                parsed.Hours = 12;
            }
            else if (meridiemHours > 0 && parsed.Hours < 12)
            {
                // Only pm with hours under 12 gains 12, e.g. "7:15 pm" gives 19:15. A pm hour
                // already above 12 is kept as written, and 12 am becomes 0.
                parsed.Hours += meridiemHours;
            }

            // Reached for any non-empty text, because bad numbers throw instead of making this
            // method return false.
            return true;
        }

        private static string[] SplitTime(string timeText, IDateTimeFormat dateTimeFormat)
        {
            // With no time separator only widths 4, 6 and 9 are accepted, cut into two-digit
            // fields; any other width throws FormatException.
            if (dateTimeFormat.TimeSeparatorChar == 0)
            {
                if (timeText.Length == 4) // HHMM
                {
                    return new[] { timeText.Substring(0, 2), timeText.Substring(2, 2) };
                }

                if (timeText.Length == 6) // HHMMSS
                {
                    return new[] { timeText.Substring(0, 2), timeText.Substring(2, 2), timeText.Substring(4, 2) };
                }

                if (timeText.Length == 9) // HHMMSSTTT
                {
                    // Without a milliseconds separator the last three characters are milliseconds:
                    // "123045678" splits into 12, 30, 45 and 678.
                    if (dateTimeFormat.MillisecondsSeparatorChar == 0)
                        return new[] { timeText.Substring(0, 2), timeText.Substring(2, 2), timeText.Substring(4, 2), timeText.Substring(6) };

                    // With a milliseconds separator, the tail from position 4 holds seconds,
                    // separator and fraction, so "123045.67" gives 12, 30, 45 and 67. If the
                    // separator is absent, the whole tail stays as the seconds field.
                    var parts = timeText.Substring(4);
                    var index = parts.IndexOf(dateTimeFormat.MillisecondsSeparatorChar);
                    return index < 0 
                        ? new[] { timeText.Substring(0, 2), timeText.Substring(2, 2), parts }
                        : new[] { timeText.Substring(0, 2), timeText.Substring(2, 2), parts.Substring(0, index), parts.Substring(index + 1) };
                }

                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Failed to parse invalid time '{0}'.", timeText));
            }

            // Only a three-part split is post-processed; two parts (HH:MM) and four or more pass
            // through unchanged.
            var timeParts = timeText.Split(dateTimeFormat.TimeSeparatorChar);

            // Possible TTT suffix
            if (timeParts.Length == 3)
            {
                var seconds = timeParts[2];

                string tempSeconds = null;
                string temp = null;
                // With no milliseconds separator, the seconds field is cut after its first two
                // characters, so "45678" becomes "45" and "678". With one, the field is cut at the
                // separator, which offset skips, so "45.678" becomes "45" and "678".
                var offset = dateTimeFormat.MillisecondsSeparatorChar == 0 ? 0 : 1;
                var index = offset == 0 ? 2 : seconds.IndexOf(dateTimeFormat.MillisecondsSeparatorChar);

                if (index >= 0)
                {
                    tempSeconds = seconds.Substring(0, index);
                    temp = seconds.Substring(index + offset);
                }
                else
                {
                    tempSeconds = seconds;
                }

                timeParts[2] = tempSeconds;
                // The milliseconds part is appended as a fourth field only when it is non-empty,
                // so "10:30:45" stays three parts. The fraction is later read as whole
                // milliseconds, so ".5" means 5 ms.
                if (!string.IsNullOrEmpty(temp))
                {
                    timeParts = timeParts.Add(temp);
                }
            }

            return timeParts;
        }

        #endregion
    }
}
