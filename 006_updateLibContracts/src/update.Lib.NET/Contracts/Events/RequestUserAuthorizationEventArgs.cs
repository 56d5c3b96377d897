/*
 * Event data through which a handler receives a client id and reports, via Authorized, whether
 * that client is allowed; it stays false until set.
 */
namespace update.Lib.Contracts.Events
{
    using System;

    public class RequestUserAuthorizationEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public bool Authorized { get; set; }

        public RequestUserAuthorizationEventArgs()
        {
            Authorized = false;
        }
    }
}
