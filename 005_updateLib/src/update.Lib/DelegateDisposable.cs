using System;

namespace update.Lib
{
    /// <summary>
    /// Runs an action each time it is disposed (AsyncLock hands out the same one for every lock that it grants).
    /// </summary>
    public sealed class DelegateDisposable : IDisposable
    {
        private readonly Action _dispose;

        public DelegateDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            _dispose?.Invoke();
        }
    }
}
