/*
 * Describes a date and time format: pattern strings, separator characters, AM/PM and
 * two-digit-year flags, and the day, month and year indexes, with nested year-month and month-day
 * formats.
 */
namespace update.Lib.Contracts
{
    public interface IDateTimeFormat
    {
        string DateFormat { get; }

        string FormatString { get; }

        char DateSeparatorChar { get; }

        char DateTimeSeparatorChar { get; }

        char TimeSeparatorChar { get; }

        char MillisecondsSeparatorChar { get; }

        bool IsAmPm { get; }

        bool TwoDigitYear { get; }

        int DayIndex { get; }

        int MonthIndex { get; }

        int YearIndex { get; }

        IDateTimeFormat YearMonthFormat { get; }

        IDateTimeFormat MonthDayFormat { get; }
    }
}
