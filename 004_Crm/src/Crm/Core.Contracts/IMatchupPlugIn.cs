/*
 * Match plug-in: answers an XML match request and receives XML hooks for insert, update and
 * delete.
 */
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IMatchupPlugIn : IPlugIn
    {
        XmlDocument FindMatches(XmlDocument request);
        void InsertHook(XmlDocument request);
        void UpdateHook(XmlDocument request);
        void DeleteHook(XmlDocument request);
    }
}
