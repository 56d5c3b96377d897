/*
 * Holds help providers keyed by string and returns help topics for a URI; both the provider map
 * and the result are marked never null.
 */
using System;
using System.Collections.Generic;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IHelpService
    {
        [NotNull]
        IDictionary<string, IHelpProvider> Providers { get; }

        [NotNull]
        ICollection<HelpTopic> GetHelp([NotNull] IServiceLocator services, [NotNull] Uri uri, GetHelpOptions options);
    }
}
