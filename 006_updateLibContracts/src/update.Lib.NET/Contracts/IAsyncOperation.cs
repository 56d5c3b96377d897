namespace update.Lib.Contracts
{
    using System;

    /// <summary>
    /// Represents an asynchronous operation that will produce a result at some time in the future.
    /// </summary>
    public interface IAsyncOperation
    {
        bool IsCompleted { get; }
        bool IsAborted { get; }
        double PercentComplete { get; }
        /// <summary>
        /// Takes an explicit timeout and returns a bool.
        /// </summary>
        bool Wait(TimeSpan timeout);
        void Abort();
    }

    /// <summary>
    /// Represents an asynchronous operation that will produce a result at some time in the future.
    /// </summary>
    public interface IAsyncOperation<out T> : IAsyncOperation
    {
        /// <summary>
        /// Covariant, so an operation producing a derived type can be used where one producing its
        /// base is expected.
        /// </summary>
        T Result { get; }
    }
}
