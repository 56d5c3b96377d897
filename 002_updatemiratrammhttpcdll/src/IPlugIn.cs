/*
 * The plug-in lifecycle: initialize with the host and the configuration XML, then uninitialize
 * later.
 */
using System.Xml;

namespace update.miratra
{
    public interface IPlugIn
    {
        void InitializePlugIn(IPlugInHost host, XmlNode configurationNode);
        void UnintializePlugIn();
    }
}
