using System;

namespace update.Lib.Contracts.Date {
    /// <summary>
    /// Now and Today are two separate reads, so around midnight they can fall on different days.
    /// </summary>
    public interface IDateTimeProvider {
        /// <summary>
        ///   Gets the current date and time on this computer, expressed as the
        ///   local time.
        /// </summary>
        /// <returns>An object whose value is the current local date and time.</returns>
        DateTime Now { get; }

        /// <summary>
        ///   Gets the current date on this computer, expressed as the
        ///   local time, with the time component set to 00:00:00.
        /// </summary>
        /// <returns>An object whose date component is today and whose time component is 00:00:00. </returns>
        DateTime Today { get; }
    }
}
