/*
 * Extends ICalendar with a settable Id, holiday checks (one returns the holiday name through an
 * out parameter), XML loading and local/UTC time conversion.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public interface ISessionCalendar : ICalendar
    {
        int Id { get; set; }
        bool IsHoliday( DateTime date );
        [SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#" )]
        bool IsHoliday( DateTime date, out string holidayName );
        void FromXml( string xml );
        DateTime ConvertLocalToUtc( DateTime localTime );
        DateTime ConvertUtcToLocal( DateTime utcTime );
    }
}
