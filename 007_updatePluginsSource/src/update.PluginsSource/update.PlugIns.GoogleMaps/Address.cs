/*
 * Carries one address through the geocoder: the text fields feed the query text or batch body, and
 * a result sets only Latitude, Longitude and Confidence.
 */
namespace update.PlugIns.Geocoding.Azure
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Net.Http;
    using System.Web;
    using update.Crm.Core.Contracts;

    public class GeocodingAddress
    {
        /// <summary>
        /// The JSON names take effect only when Newtonsoft.Json serializes this type; the batch
        /// request builds its own anonymous objects with the same names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("addressLine")]
        public string Street { get; internal set; }

        [JsonProperty("postalCode")]
        public string ZipCode { get; internal set; }

        [Newtonsoft.Json.JsonProperty("locality")]
        public string City { get; internal set; }

        [Newtonsoft.Json.JsonProperty("countryRegion")]
        public string Country { get; internal set; }

        [Newtonsoft.Json.JsonProperty("query")]
        public string Query { get; internal set; }

        public double Latitude { get; internal set; }
        public double Longitude { get; internal set; }
        public double Confidence { get; internal set; }
    }
}
