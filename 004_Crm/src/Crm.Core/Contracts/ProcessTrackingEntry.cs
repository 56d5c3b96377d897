using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Keeps track of a context (user,time,action) on the server.
    /// </summary>
    public class ProcessTrackingEntry
    {
        /// <summary>
        /// Neither constructor sets DateTimeCreated or RecordId, so both keep their default values
        /// until assigned. This constructor also leaves the Windows user and computer fields null.
        /// </summary>
        public ProcessTrackingEntry(TrackingProcessTypes processType, string user, string text)
        {
            ProcessType = processType;
            User = user;
            Text = text;
        }

        /// <summary>
        /// Works like the constructor above and also records the Windows user and computer names.
        /// </summary>
        public ProcessTrackingEntry(TrackingProcessTypes processType, string user, string text, string windowsUserName, string windowsComputerName)
        {
            ProcessType = processType;
            User = user;
            Text = text;
            WindowsUserName = windowsUserName;
            WindowsComputerName = windowsComputerName;
        }

        /// <summary>
        /// Internal field.
        /// </summary>
        public DateTime DateTimeCreated;

        /// <summary>
        /// Internal field.
        /// </summary>
        public TrackingProcessTypes ProcessType;

        /// <summary>
        /// Internal field.
        /// </summary>
        public long RecordId;

        /// <summary>
        /// Internal field.
        /// </summary>
        public string Text;

        /// <summary>
        /// Internal field.
        /// </summary>
        public string User;

        /// <summary>
        /// Internal field.
        /// </summary>
        public string WindowsComputerName;

        /// <summary>
        /// Internal field.
        /// </summary>
        public string WindowsUserName;
    }
}
