/*
 * Job contract: an id, completion, abort and error state, Execute and Abort, and a Complete event.
 * IJob<T> adds a typed Result.
 */
using System;

namespace update.Crm.Core.Contracts
{
    public interface IJobBase : IDisposable
    {
        long Id { get; }
        bool IsComplete { get; }
        bool IsAborted { get; }
        Exception Error { get; }
        void Execute();
        void Abort();

        /// <summary>
        /// Raised when the job completes, so callers do not need to poll IsComplete.
        /// </summary>
        event EventHandler Complete;
    }

    public interface IJob<T> : IJobBase, IDisposable
    {
        T Result { get; }
    }
}
