namespace update.Lib.Contracts.Threading
{
    /// <summary>
    /// Represents an object that exposes properties to control its async operation. 
    /// </summary>
    public interface IAsyncProcess
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        object Tag { get; set; }

        /// <summary>
        /// Gets the asynchronous operation.
        /// </summary>
        /// <value>The asynchronous operation.</value>
        IAsyncOperation AsyncOperation { get; }
    }
}
