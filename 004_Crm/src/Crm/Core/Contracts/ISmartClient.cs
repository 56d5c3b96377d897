/*
 * Sends a byte payload tagged with a RequestCode and returns reply bytes.
 */
using System;

namespace update.Crm.Core.Contracts
{
    public interface ISmartClient : IDisposable
    {
        ISession Session { get; }
        Byte[] Request( RequestCode code, Byte[] data );
    }
}
