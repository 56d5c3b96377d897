/*
 * Turns an XML location request into address queries, sends them to an HTTP geocoding API and
 * builds an XML response with one location element per request item. Execute is the entry point:
 * it stores the license as the subscription key, turns each item into a GeocodingAddress, then
 * either posts them all in one batch call or sends one GET per item. Results stay in request
 * order, with null standing for an item that found nothing or failed, so ToXml can pair each
 * result with its item by index. The base URL and the key are kept in fields that ApplyParameters
 * sets, so it has to run before any request is built.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using update.Crm.Core.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace update.PlugIns.Geocoding.Azure
{
    internal class Geocoder : IDisposable
    {
        private readonly ILoggingProvider loggingProvider;
        private readonly HttpClient httpClient;
        private const string AzureMapsUrl = "https://atlas.microsoft.com";
        /// <summary>
        /// Starts at the built-in service address and is replaced only when ApplyParameters sees a
        /// BaseUrl key.
        /// </summary>
        private string baseUrl = AzureMapsUrl;
        private IPlugInResourceProvider host;
        /// <summary>
        /// Set only by ApplyParameters; SubscriptionKey reads it, so ApplyParameters must run
        /// before any request is built.
        /// </summary>
        private IDictionary<string, object> defaultParameters;

        /// <summary>
        /// Throws when ApplyParameters was given no SubscriptionKey entry.
        /// </summary>
        public string SubscriptionKey
        {
            get
            {
                if (defaultParameters.ContainsKey("SubscriptionKey"))
                    return (string)defaultParameters["SubscriptionKey"];
                else
                    throw new Exception("SubscriptionKey is not set");
            }
        }

        public Geocoder(ILoggingProvider loggingProvider, IPlugInResourceProvider host)
        {
            this.loggingProvider = loggingProvider;
            this.host = host;
            httpClient = new HttpClient();
        }

        /// <summary>
        /// Builds the query text, sends one GET and returns the position of the first result only.
        /// Finding no result, or any exception inside the try, is logged and returns null, so the
        /// caller can keep its list aligned with the request items. For example, a first result
        /// with position lat 52.5 and lon 13.4 yields Latitude 52.5 and Longitude 13.4.
        /// </summary>
        public async Task<GeocodingAddress> GeocodeAddressAsync(GeocodingAddress address)
        {
            var query = BuildAddressQuery(address);
            // SubscriptionKey is read outside the try, so a missing key reaches the caller as an
            // exception rather than as a null result.
            var requestUrl = $"{baseUrl}/search/address/json?api-version=1.0&subscription-key=" + this.SubscriptionKey + "&query=" + HttpUtility.UrlEncode(query);

            try
            {
                var response = await httpClient.GetStringAsync(requestUrl).ConfigureAwait(false);
                
                loggingProvider.Write(LogFacilities.PlugIn,
                                LogMessageSeverity.Debug, $"API Response: {response}");

                var data = JObject.Parse(response);

                // Covers both a missing results property and an empty results array.
                if (data["results"] == null || !data["results"].HasValues)
                {
                    loggingProvider.Write(LogFacilities.PlugIn, LogMessageSeverity.Warning, 
                        $"No results found for address: {query}");
                    return null;
                }

                var position = data["results"][0]["position"];
                return new GeocodingAddress
                {
                    Latitude = position["lat"].Value<double>(),
                    Longitude = position["lon"].Value<double>(),
                    Confidence = 0.0
                };
            }
            catch (Exception ex)
            {
                loggingProvider.Write(LogFacilities.PlugIn,
                                LogMessageSeverity.Error, $"Error geocoding address: {query}. Exception: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// A non-empty Query wins over the separate fields. It is read as name=value pairs joined
        /// by '&amp;', and the URL-decoded, non-blank values are joined with ", ":
        /// "q=Main+St&amp;city=Berlin" gives "Main St, Berlin". If no pair has exactly one '=', the
        /// raw text is reshaped by plain replacements instead, so "Berlin" comes back as "Berlin".
        /// Without Query, the fields are joined as Street, ZipCode, City, Country: "Main St 1",
        /// "12345", "Berlin", "DE" gives "Main St 1, 12345 Berlin, DE".
        /// </summary>
        private static string BuildAddressQuery(GeocodingAddress address)
        {
            if (!string.IsNullOrEmpty(address.Query))
            {
                var query = new List<string>();
                var pairs = address.Query.Split('&');
                foreach (var pair in pairs)
                {
                    var nameAndValue = pair.Split('=');
                    // A piece such as "a=b=c" splits into three parts and is skipped here.
                    if (nameAndValue.Length == 2)
                    {
                        var value = HttpUtility.UrlDecode(nameAndValue[1].Trim());
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            query.Add(value);
                        }
                    }
                }

                if (query.Count > 0)
                {
                    return string.Join(", ", query);
                }

                return address.Query.Replace("&amp;", "&")
                    .Replace("q=", "")
                    .Replace("=", " ")
                    .Replace("&", ", ")
                    .Trim();
            }
            else
            {
                string queryParts = string.Empty;
                if (!string.IsNullOrEmpty(address.Street))
                {
                    queryParts += address.Street;
                }

                if (!string.IsNullOrEmpty(address.ZipCode))
                {
                    queryParts += ", " + address.ZipCode;
                }

                if (!string.IsNullOrEmpty(address.City))
                {
                    queryParts += " " + address.City;
                }

                if (!string.IsNullOrEmpty(address.Country))
                {
                    queryParts += ", " + address.Country;
                }

                return queryParts.Trim();
            }
        }

        public void Dispose()
        {
            httpClient?.Dispose();
        }

        /// <summary>
        /// Runs synchronously by blocking on .Result. The awaited calls inside use
        /// ConfigureAwait(false), so their continuations do not need the blocked caller's context.
        /// The license from the request replaces the parameter dictionary, but baseUrl keeps any
        /// value set earlier, because the new dictionary has no BaseUrl key.
        /// </summary>
        internal XmlDocument Execute(XmlDocument request)
        {
            var licenseKey = ExtractLicenseKey(request);  
            ApplyParameters(new Dictionary<string, object> { { "SubscriptionKey", licenseKey } });

            var jsonRequests = ToJson(request);
            var addressResults = new List<GeocodingAddress>();

            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for any other non-blank text.
            var batchNode = request.SelectSingleNode("/FindLocationRequest/settings/@batch");
            if (batchNode != null && !string.IsNullOrWhiteSpace(batchNode.InnerText) && bool.Parse(batchNode.InnerText))
            {
                // ExecuteBatch reads the license and the items from the request itself.
                return ExecuteBatch(request).Result;
            }

            // Items are sent one after another, and a null result is still added so that index i
            // keeps matching the i-th item.
            foreach (var jsonRequest in jsonRequests)
            {
                var result = GeocodeAddressAsync(jsonRequest).Result;
                addressResults.Add(result);
            }

            return ToXml(addressResults, request, false);
        }

        /// <summary>
        /// Sends every item in one POST whose batchItems array holds the structured fields; Query
        /// is not sent. Response items are read in order, and an item with no features becomes
        /// null. This path has no try/catch, so a network or parse error reaches Execute, where
        /// .Result raises it as an AggregateException.
        /// </summary>
        private async Task<XmlDocument> ExecuteBatch(XmlDocument request)
        {
            var licenseKey = ExtractLicenseKey(request);
            ApplyParameters(new Dictionary<string, object> { { "SubscriptionKey", licenseKey } });

            var jsonRequests = ToJson(request);
            var content = new StringContent(new JObject
            {
                ["batchItems"] = JArray.FromObject(
                    jsonRequests.Select(address => new
                    {
                        addressLine = address.Street,
                        postalCode = address.ZipCode,
                        locality = address.City,
                        countryRegion = address.Country,
                        optionalId = 2
                    })
                )
            }.ToString(), Encoding.UTF8, "application/json");

            var requestUrl = $"{baseUrl}/geocode:batch?api-version=2023-06-01&subscription-key={this.SubscriptionKey}";
            var response = await httpClient.PostAsync(requestUrl, content).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            loggingProvider.Write(LogFacilities.PlugIn,
                                LogMessageSeverity.Debug, $"API Response: {responseContent}");

            var data = JObject.Parse(responseContent);

            // Parse results and send them to ToXml method
            var batchResults = new List<GeocodingAddress>();
            // When the response has no batchItems, one empty object per request item is used, so
            // each item produces a null result.
            foreach (var item in data["batchItems"] ?? new JArray(jsonRequests.Select(a => new JObject())))
            {
                var feature = (item as JObject)?["features"];
                if (feature != null && feature.Count() > 0)
                {
                    // GeoJSON coordinates are ordered longitude first: [13.4, 52.5] gives
                    // Longitude 13.4 and Latitude 52.5.
                    var coordinates = feature[0]["geometry"]["coordinates"].ToObject<List<double>>();
                    var address = feature[0]["properties"]["address"];
                    batchResults.Add(new GeocodingAddress
                    {
                        Latitude = coordinates[1],
                        Longitude = coordinates[0],
                        Confidence = 0.0
                    });
                }
                else
                {
                    batchResults.Add(null);
                }
            }

            return ToXml(batchResults, request, true);
        }

        /// <summary>
        /// The XPath finds a license element under a settings element anywhere in the document; an
        /// empty element yields an empty key instead of an error.
        /// </summary>
        private string ExtractLicenseKey(XmlDocument xmlDocument)
        {
            var licenseNode = xmlDocument.SelectSingleNode("//settings/license");
            if (licenseNode == null)
            {
                throw new Exception("License key not found in XML.");
            }
            return licenseNode.InnerText;
        }

        /// <summary>
        /// Builds one GeocodingAddress per item element, in document order, from the Street,
        /// ZipCode, City and Country children of that item's first child element; a missing child
        /// leaves the field null. The single settings/query text is copied into every item, and
        /// BuildAddressQuery prefers it over the fields. An item with no child element makes
        /// innerItemNode null, and the next call then throws.
        /// </summary>
        internal List<GeocodingAddress> ToJson(XmlDocument xmlDocument)
        {
            var addresses = new List<GeocodingAddress>();

            var itemNodes = xmlDocument.SelectNodes("//item");
            var queryNode = xmlDocument.SelectSingleNode("//settings/query");
            foreach (XmlNode itemNode in itemNodes)
            {
                var innerItemNode = itemNode.SelectSingleNode("*");

                var street = innerItemNode.SelectSingleNode("Street")?.InnerText;
                var zipCode = innerItemNode.SelectSingleNode("ZipCode")?.InnerText;
                var city = innerItemNode.SelectSingleNode("City")?.InnerText;
                var country = innerItemNode.SelectSingleNode("Country")?.InnerText;

                var address = new GeocodingAddress
                {
                    Street = street,
                    ZipCode = zipCode,
                    City = city,
                    Country = country,
                    Query = queryNode != null ? queryNode.InnerText : null
                };

                addresses.Add(address);
            }
            return addresses;
        }

        /// <summary>
        /// Pairs results[i] with the i-th item of the original request and stops early if there are
        /// fewer items than results. The batch path wraps the location elements in a locations
        /// element, while the single-request path puts them straight under the root. The table and
        /// recId attributes are copied from each item's first child element and must be present.
        /// </summary>
        internal XmlDocument ToXml(List<GeocodingAddress> results, XmlDocument originalRequest, bool UseBatchAPI)
        {
            var resultXml = new XmlDocument();
            var responseNode = resultXml.CreateElement("FindLocationResponse");
            responseNode.SetAttribute("xmlns:t", "http://schemas.microsoft.com/search/local/2010/5/geocode");
            resultXml.AppendChild(responseNode);

            XmlElement resultLocationNode = responseNode;
            if (UseBatchAPI)
            {
                resultLocationNode = resultXml.CreateElement("locations");
                responseNode.AppendChild(resultLocationNode);
            }

            var itemNodes = originalRequest.SelectNodes("//item");
            for (int i = 0; i < results.Count; i++)
            {
                GeocodingAddress result = results[i];
                var itemNode = itemNodes[i];
                if (itemNode == null)
                    break;

                var innerItemNode = itemNode.SelectSingleNode("*");
                string recId = innerItemNode.Attributes["recId"].Value;
                string table = innerItemNode.Attributes["table"].Value;
                var locationNode = resultXml.CreateElement("location");
                locationNode.SetAttribute("table", table);
                locationNode.SetAttribute("recId", recId);
                // A found result gets score and confidence "3" and a null result gets "0"; both
                // ignore the Confidence property.
                locationNode.SetAttribute("score", result != null ? "3" : "0");
                locationNode.SetAttribute("confidence", result != null ? "3" : "0");
                var latNode = resultXml.CreateElement("latitude");
                // Invariant culture keeps a dot as the decimal separator, so 52.5 is written as
                // "52.5" under any thread culture; a miss leaves the element empty.
                latNode.InnerText = result != null ? result.Latitude.ToString(CultureInfo.InvariantCulture) : string.Empty;
                locationNode.AppendChild(latNode);
                var longNode = resultXml.CreateElement("longitude");
                longNode.InnerText = result != null ? result.Longitude.ToString(CultureInfo.InvariantCulture) : string.Empty;
                locationNode.AppendChild(longNode);
                resultLocationNode.AppendChild(locationNode);
            }

            return resultXml;
        }

        /// <summary>
        /// Replaces the whole dictionary instead of merging into it. Trailing slashes are cut from
        /// BaseUrl so that joining it with "/search..." or "/geocode..." leaves a single slash.
        /// </summary>
        internal void ApplyParameters(IDictionary<string, object> defaultParameters)
        {
            this.defaultParameters = defaultParameters;

            // the plug-in's configuration node may point the geocoder elsewhere (BaseUrl, default: Azure Maps)
            if (defaultParameters.ContainsKey("BaseUrl"))
                baseUrl = ((string)defaultParameters["BaseUrl"]).TrimEnd('/');
        }
    }
}
