namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Provides information about a calendar.
    /// </summary>
    public interface ICalendar
    {
        /// <summary>
        /// Gets the calendar identifier.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the calendar name.
        /// </summary>
        string Name { get; }
    }
}
