using System.Collections.Generic;

using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Setup
{
    /// <summary>
    /// Represents an object that is able to determine if a UpdateService installation has
    /// all mandatory dependencies met.
    /// </summary>
    public interface ISetupValidator
    {
        /// <summary>
        /// Validates the specified base directory.
        /// </summary>
        /// <param name="baseDirectory">The base directory.</param>
        [NotNull]
        ICollection<SetupIssue> Execute(string baseDirectory);
    }
}
