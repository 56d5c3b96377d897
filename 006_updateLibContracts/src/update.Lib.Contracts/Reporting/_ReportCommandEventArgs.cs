namespace update.Lib.Contracts.Reporting
{
    using System;

    /// <summary>
    /// Provides event arguments for a report command event
    /// that occurs when a <see cref="IReportCommand"/> is 
    /// executed or reversed.
    /// </summary>
    public class ReportCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="command">The report command that executed</param>
        public ReportCommandEventArgs(IReportCommand command)
        {
            // Command can be set only here. Successful starts as false until a handler sets it
            // after handling the command.
            Command = command;
        }
        
        /// <summary>
        /// The command that executed.
        /// </summary>
        public IReportCommand Command { get; private set; }

        /// <summary>
        /// A value indicating the success / faulire of the command handling.
        /// </summary>
        public bool Successful { get; set; }
    }
}
