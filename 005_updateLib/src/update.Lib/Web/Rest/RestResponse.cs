using System.Net.Http;

namespace update.Lib.Web.Rest
{
    /// <summary>
    /// The answer of a <see cref="RestApi"/>: its body as text (<see cref="RestContent.Data"/>), its media
    /// type and the HTTP response itself (status, headers).
    /// </summary>
    public class RestResponse : RestContent
    {
        public HttpResponseMessage Message { get; set; }
    }
}
