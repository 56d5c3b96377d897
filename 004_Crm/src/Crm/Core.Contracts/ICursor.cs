using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Base of the CRM core's cursors (read, multidimensional read, write and favorites cursors).
    /// </summary>
    public interface ICursor : IDisposable
    {
    }
}
