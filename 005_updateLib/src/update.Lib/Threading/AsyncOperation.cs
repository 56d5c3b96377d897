namespace update.Lib.Threading
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using update.Lib.Contracts;
    using update.Lib.Contracts.Exceptions;

    /// <summary>
    /// Represents an abstract asynchronous operation.
    /// </summary>
    public abstract class AsyncOperation : IAsyncOperation
    {
        /// <summary>
        /// Written under lock(this); Abort reads it under the same lock and sees the latest
        /// handler.
        /// </summary>
        private Action _abortHandler;

        /// <summary>
        /// Gets a value indicating whether this async operation is completed.
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public abstract bool IsCompleted { get; }

        /// <summary>
        /// Blocks the calling thread until this operation is completed.
        /// </summary>
        /// <param name="timeout">A <see cref="TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="TimeSpan"/> that represents -1 milliseconds to wait indefinitely.</param>
        /// <returns><c>true</c> if the operation is completed; otherwise <c>false</c>.</returns>
        public abstract bool Wait(TimeSpan timeout);

        /// <summary>
        /// Aborts the asynchronous operation.
        /// </summary>
        public abstract void Abort();

        /// <summary>
        /// Gets or sets the abort handler.
        /// </summary>
        /// <value>The abort handler.</value>
        public Action AbortHandler
        {
            get
            {
                return _abortHandler;
            }

            set
            {
                lock (this)
                {
                    _abortHandler = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this async operation has been aborted.
        /// </summary>
        /// <value><c>true</c> if this instance is aborted; otherwise <c>false</c>.</value>
        public bool IsAborted { get; protected set; }

        /// <summary>
        /// Gets or sets the percent complete.
        /// </summary>
        /// <value>The percent complete.</value>
        public double PercentComplete { get; set; }

        /// <summary>
        /// Assertions that the operation has not been aborted.
        /// </summary>
        /// <exception cref="OperationAbortedException">Throws an exception if the operation has been aborted.</exception>
        public void AssertNotAborted()
        {
            // Action bodies call this to stop cooperatively once Abort has set IsAborted.
            if (IsAborted)
            {
                throw new OperationAbortedException("The query has been aborted.");
            }
        }
    }

    /// <summary>
    /// Represents an asynchronous operation.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class AsyncOperation<T> : AsyncOperation, IAsyncOperation<T>, IDisposable
    {
        /// <summary>
        /// Receives the operation itself so it can check CancellationToken, call AssertNotAborted
        /// or report PercentComplete.
        /// </summary>
        private readonly Func<AsyncOperation<T>, T> _action;

        private CancellationTokenSource _cancellationTokenSource;

        private Task<T> _task;

        /// <summary>
        /// Nothing runs until Execute. Before that IsCompleted is false, Result is default and Wait
        /// returns false.
        /// </summary>
        public AsyncOperation(Func<AsyncOperation<T>, T> action)
        {
            _action = action;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public override bool IsCompleted
        {
            get { return _task != null && _task.IsCompleted; }
        }

        /// <summary>
        /// Gets the result of the operation.
        /// </summary>
        /// <value>The result of the operation.</value>
        public T Result
        {
            get
            {
                // Blocks until the task finishes and rethrows its failure wrapped in
                // AggregateException.
                return _task == null ? default(T) : _task.Result;
            }
        }

        /// <summary>
        /// Blocks the calling thread until this operation is completed.
        /// </summary>
        /// <param name="timeout">A <see cref="TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="TimeSpan"/> that represents -1 milliseconds to wait indefinitely.</param>
        /// <returns><c>true</c> if the operation is completed; otherwise <c>false</c>.</returns>
        public override bool Wait(TimeSpan timeout)
        {
            if (_task == null)
            {
                return false;
            }

            try
            {
                // Returns false on timeout without cancelling. A faulted or cancelled task throws
                // here instead.
                return _task.Wait(timeout);
            }
            catch (AggregateException ex)
            {
                var exception = ex.InnerExceptions.SingleOrDefault();
                if (exception != null)
                {
                    throw exception;
                }

                // This point should never be reached
                throw;
            }
        }

        /// <summary>
        /// Aborts the asynchronous operation.
        /// </summary>
        public override void Abort()
        {
            // Repeated calls after the first neither cancel again nor call the handler again.
            if (IsAborted)
            {
                return;
            }

            IsAborted = true;
            if (_cancellationTokenSource != null)
            {
                // Cancelling makes a task not yet started end as Canceled; a running action must
                // watch the token itself.
                _cancellationTokenSource.Cancel();
            }

            Action abortHandler;
            lock (this)
            {
                abortHandler = AbortHandler;
            }

            if (abortHandler != null)
            {
                // Called outside the lock so a slow handler does not block AbortHandler writers.
                abortHandler();
            }
        }

        public void Dispose()
        {
            // Task.Dispose throws on unfinished tasks, so a running task is left undisposed.
            if (_task != null && _task.IsCompleted)
            {
                _task.Dispose();
            }

            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Valid only after Execute has created the token source.
        /// </summary>
        public CancellationToken CancellationToken
        {
            get { return _cancellationTokenSource.Token; }
        }

        /// <summary>
        /// Each call starts a new run with a fresh token. IsAborted is not reset, so an aborted
        /// operation stays aborted.
        /// </summary>
        public void Execute()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }

            _cancellationTokenSource = new CancellationTokenSource();
            // Passing the token lets a cancel before scheduling end the task without running the
            // action.
            _task = new Task<T>(TaskHandler, _cancellationTokenSource.Token);
            _task.Start();
        }

        private T TaskHandler()
        {
            return _action(this);
        }
    }
}
