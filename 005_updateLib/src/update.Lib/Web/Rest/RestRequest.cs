using System.Collections.Specialized;
using System.Text;

namespace update.Lib.Web.Rest
{
    /// <summary>
    /// A request to a <see cref="RestApi"/>: its body (<see cref="RestContent.Data"/>, written in
    /// <see cref="RestContent.MediaType"/>, JSON by default) and its headers.
    /// </summary>
    public class RestRequest : RestContent
    {
        public RestRequest()
        {
            MediaType = MimeTypes.Json;
        }

        /// <summary>
        /// Gets or sets the headers to send (null: the API's).
        /// </summary>
        public NameValueCollection Headers { get; set; }

        /// <summary>
        /// Gets or sets the encoding of a text body (null: UTF-8).
        /// </summary>
        public Encoding Encoding { get; set; }
    }
}
