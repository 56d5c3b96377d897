/*
 * Pairs a media type string with an arbitrary data object.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace update.Lib.Web.Rest
{
    public class RestContent
    {
        public string MediaType { get; set; }

        public object Data { get; set; }
    }
}
