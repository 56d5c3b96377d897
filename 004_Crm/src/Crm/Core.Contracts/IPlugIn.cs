/*
 * Plug-in lifecycle: the host passes itself, giving access to logging, and an XML configuration
 * node at initialization. Resources open as streams by name.
 */
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IPlugIn
    {
        /// <summary>
        /// Called with the host and configuration. UnintializePlugIn undoes it.
        /// </summary>
        void InitializePlugIn(IPlugInHost host, XmlNode configurationNode);
        void UnintializePlugIn();
    }

    public interface IPlugInHost
    {
        ILoggingProvider LoggingProvider { get; }
    }

    public interface IPlugInResourceProvider
    {
        System.IO.Stream OpenResource(string resourceName);
    }
}
