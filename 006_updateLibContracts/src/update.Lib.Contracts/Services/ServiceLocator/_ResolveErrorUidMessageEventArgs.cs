namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Event arguments for the <see cref="IServiceLocator.ResolveErrorMessage"/>
    /// event.
    /// </summary>
    public class ResolveErrorUidMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Input: error UID to be resolved.
        /// </summary>
        public ErrorUid ErrorUid { get; set; }

        /// <summary>
        /// Input: a fall back error message for unresolved errors. 
        /// Output: a localized error message that is associated with <see cref="ErrorUid"/>. 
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
