/*
 * Exposes a single event whose handlers receive RequestUserAuthorizationEventArgs.
 */
using System;
using update.Lib.Contracts.Events;

namespace update.Lib.Contracts.Hosting
{
    public interface IRequestUserAuthorization
    {
        event EventHandler<RequestUserAuthorizationEventArgs> RequestUserAuthorization;
    }
}
