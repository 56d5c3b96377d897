/*
 * Mutual-exclusion lock for synchronous and async code, built on a one-slot semaphore; disposing
 * the object returned by Lock or LockAsync releases it. It is not reentrant: a second acquire
 * waits even on the same thread.
 */
namespace update.Lib.Threading
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class AsyncLock : IDisposable
    {
        private readonly Task<IDisposable> _releaserTask;
        /// <summary>
        /// One releaser object is shared by every acquisition.
        /// </summary>
        private readonly DelegateDisposable _releaser;

        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public AsyncLock()
        {
            _releaser = new DelegateDisposable(() => _semaphore.Release());
            _releaserTask = Task.FromResult((IDisposable)_releaser);
        }

        public IDisposable Lock()
        {
            _semaphore.Wait();
            return _releaser;
        }

        public Task<IDisposable> LockAsync()
        {
            var wait = _semaphore.WaitAsync();
            // A wait that is already granted returns the cached completed task; otherwise a
            // continuation hands over the releaser as soon as the wait finishes.
            return wait.IsCompleted ? _releaserTask : wait.ContinueWith((_, releaser) => (IDisposable)releaser, _releaser, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_releaser")]
        public void Dispose()
        {
            _semaphore.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
