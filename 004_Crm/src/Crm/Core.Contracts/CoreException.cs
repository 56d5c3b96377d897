using System;
using update.Lib.Contracts.Exceptions;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// An error of the CRM core, identified by its <see cref="ErrorCode"/>.
    /// </summary>
    [Serializable]
    public class CoreException : BusinessLogicException
    {
        public CoreException(ErrorCode errorCode, string message)
            : base(ErrorUids.FromCoreErrorCode(errorCode), message)
        {
        }
    }
}
