/*
 * Handles telephone profiles: a standard one and additional named ones, each available as XML.
 * Find looks up records through a TelephoneFindRequest.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public interface ITelephone
    {
        string GetStandardProfile();

        string GetStandardProfileXml();

        string GetProfileXml( string profileNmae );

        bool SetPhoneTrackRecord();

        string[] GetAdditionalProfiles();

        void SetProfile( string profileName );

        TelephoneFindResponse Find( TelephoneFindRequest findTelephoneRequest );

        void GenerateTelEmail();
    }
}
