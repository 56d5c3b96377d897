/*
 * Maps an exception, with a message and a context, to another exception; the result may be null.
 */
using System;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IExceptionTransformerService
    {
        [CanBeNull]
        Exception TransformException(IServiceLocator services, Exception toTransform, string message, object context);
    }
}
