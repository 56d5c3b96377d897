using System.Xml;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Represents black/white list matchup plug-in.
    /// </summary>
    public interface IBlackWhiteListMatchupPlugIn : IPlugIn
    {
        /// <summary>
        /// Sets up a call to external matching service, which should return
        /// list of matching address and person records, for given input fields.
        /// </summary>
        /// <param name="request">Xml document containing addresses and persons fields values to match.</param>
        /// <returns>XML document with matching records.</returns>
        XmlDocument FindListMatches(XmlDocument request);
    }
}
