namespace update.Lib.Contracts.Sessions
{
    using System;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Event that has been raised when a new 
    /// session has been created.
    /// </summary>
    public class SessionCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Unique identifier of the new session.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Service container of the new session.
        /// </summary>
        public IServiceContainer Services { get; set; }
    }
}
