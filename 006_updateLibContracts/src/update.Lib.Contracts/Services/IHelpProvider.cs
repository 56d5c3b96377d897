/*
 * Returns help topics for a URI, given services and options; the services and the URI are marked
 * not-null.
 */
using System;
using System.Collections.Generic;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IHelpProvider
    {
        ICollection<HelpTopic> GetHelp([NotNull] IServiceLocator services, [NotNull] Uri uri, GetHelpOptions options);
    }
}
