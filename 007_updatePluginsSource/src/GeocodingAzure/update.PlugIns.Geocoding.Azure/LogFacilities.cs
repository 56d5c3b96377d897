/*
 * Holds the source name that Geocoder attaches to its log entries.
 */
namespace update.PlugIns.Geocoding.Azure
{
    using update.Crm.Core.Contracts;

    internal static class LogFacilities
    {
        public const string PlugIn = "update.PlugIns.Geocoding.Azure";
    }
}
