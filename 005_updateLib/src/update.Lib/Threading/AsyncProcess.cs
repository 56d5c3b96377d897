using update.Lib.Contracts;
using update.Lib.Contracts.Threading;

namespace update.Lib.Threading
{
    /// <summary>
    /// Pairs an operation with an Id and Tag. The explicit IAsyncProcess member exposes the same
    /// operation as non-generic IAsyncOperation.
    /// </summary>
    public class AsyncProcess<T> : IAsyncProcess
    {
        /// <summary>
        /// Gets or sets the ID of this instance.
        /// </summary>
        /// <value>The ID.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets the asynchronous operation.
        /// </summary>
        /// <value>The asynchronous operation.</value>
        IAsyncOperation IAsyncProcess.AsyncOperation => AsyncOperation;

        /// <summary>
        /// Gets or sets the asynchronous operation.
        /// </summary>
        /// <value>The asynchronous operation.</value>
        public IAsyncOperation<T> AsyncOperation { get; set; }

        /// <summary>
        /// Gets or sets a user-defined object that qualifies or contains information about this instance.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag { get; set; }
    }
}
