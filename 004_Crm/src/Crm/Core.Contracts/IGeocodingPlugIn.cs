/*
 * Plug-in that answers an XML location request with an XML document.
 */
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IGeocodingPlugIn : IPlugIn
    {
        XmlDocument FindLocation(XmlDocument request);
    }
}
