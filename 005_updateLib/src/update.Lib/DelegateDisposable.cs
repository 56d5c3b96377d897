using System;

namespace update.Lib
{
    /// <summary>
    /// Runs an action when it is disposed, once.
    /// </summary>
    public sealed class DelegateDisposable : IDisposable
    {
        private Action _dispose;

        public DelegateDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            var dispose = _dispose;
            _dispose = null;
            dispose?.Invoke();
        }
    }
}
