/*
 * Delegate mapping an exception to message text, given the message service and a service locator.
 */
using System;

namespace update.Lib.Contracts.Services
{
    public delegate string ExceptionMessageHandler(IErrorMessagesService service, Exception exception, IServiceLocator services);
}
