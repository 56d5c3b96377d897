/*
 * Creates geocoding and re-geocoding jobs, and geocodes one record directly to a double.
 */
using update.Lib.Contracts.Jobs;

namespace update.Crm.Core.Contracts
{
    public interface IGeocoding
    {
        IJob CreateGeocodingJob(GeocodingOptions options);
        IJob CreateGeorecodingJob(GeorecodingOptions options);
        double Geocode(string infoAreaId, long recordId);
    }
}
