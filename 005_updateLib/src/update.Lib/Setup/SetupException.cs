namespace update.Lib.Setup
{
    using System;
    using System.Collections.Generic;
    using update.Lib.Contracts.Setup;

    /// <summary>
    /// Thrown when the application fails to start because of its setup: carries the issues found.
    /// </summary>
    public class SetupException : Exception
    {
        public SetupException(string message, IList<SetupIssue> issues, Exception inner)
            : base(message, inner)
        {
            Issues = issues;
        }

        public IList<SetupIssue> Issues { get; }
    }
}
