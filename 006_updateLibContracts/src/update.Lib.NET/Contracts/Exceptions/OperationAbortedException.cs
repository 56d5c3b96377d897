namespace update.Lib.Contracts.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents an exception that is thrown when an operation has been aborted.
    /// </summary>
    [Serializable]
    public class OperationAbortedException : BusinessLogicException
    {
        public OperationAbortedException(string message)
            : base(ErrorUids.Default.Aborted, message)
        { }

        protected OperationAbortedException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        { }
    }
}
