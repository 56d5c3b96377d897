namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Event arguments for <see cref="IServiceLocator.ResolveExceptionMessage"/>
    /// event.
    /// </summary>
    /// <doc:tag>Reviewed</doc:tag>
    public class ResolveExceptionMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Input: the business exception.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Input: a fall back error message for unresolved errors. 
        /// Output: a localized error message that 
        /// is associated with <see cref="Exception"/>. 
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Input: a well known language UID that represents 
        /// desirable language of the <see cref="ErrorMessage"/>.
        /// </summary>
        /// <value>
        /// A language UID of the <see cref="ErrorMessage"/> resource. 
        /// This will not always be the value of the output language,
        /// because locales might change later (for various reasons).
        /// </value>
        public LanguageUid Language { get; set; }
    }
}
