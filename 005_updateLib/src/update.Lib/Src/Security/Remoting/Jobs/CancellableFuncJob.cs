using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Jobs;
using System;
using System.Threading;

namespace update.Lib.Jobs
{
    /// <summary>Defines function as a job.</summary>
    public sealed class CancellableFuncJob<T> : CancellableJobBase, IDisposable
    {
        private readonly Func<CancellationToken, T> _function;
        private readonly CancellationTokenSource _cts;

        /// <summary>Initializes a new instance of the <see cref="CancellableFuncJob{T}"/> class.</summary>
        /// <param name="function">The function.</param>
        /// <exception cref="ArgumentNullException">function</exception>
        public CancellableFuncJob([NotNull] Func<CancellationToken, T> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            _function = function;
            // Each instance owns its source, so Cancel before Execute hands the function an
            // already-cancelled token.
            _cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Gets or sets a cancellation token source.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>Represents job main execution.</summary>
        /// <returns>Execution result. <c>null</c> is returned as a valid result.</returns>
        public override object Execute()
        {
            OnProgressChange(0);

            // Cancellation is cooperative. The function has to observe the token for Cancel to
            // have any effect.
            T result = _function.Invoke(_cts.Token);

            OnProgressChange(100);

            return result;
        }

        public override void Cancel()
        {
            // Calling this after Dispose throws ObjectDisposedException.
            _cts.Cancel();
        }

        public void Dispose()
        {
            _cts.Dispose();
        }
    }
}
