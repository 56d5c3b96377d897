/*
 * Plug-in that answers an XML address lookup request with an XML document.
 */
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IFindAddressPlugIn : IPlugIn
    {
        XmlDocument FindAddress(XmlDocument request);
    }
}
