namespace update.Lib.Web.Rest
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net.Http;
    using update.Lib.Contracts.Annotations;

    /// <summary>
    /// Implements a simple framework for building specialized REST API proxies.
    /// </summary>

    public class RestApi
    {
        private readonly NameValueCollection _headers;
        /// <summary>
        /// Keys ignore case so callers may pass the method name in any casing.
        /// </summary>
        private static readonly IDictionary<string, HttpMethod> _httpMethods = new Dictionary<string, HttpMethod>(StringComparer.OrdinalIgnoreCase) {
            { "GET"    , HttpMethod.Get     },
            { "POST"   , HttpMethod.Post    },
            { "PUT"    , HttpMethod.Put     },
            { "DELETE" , HttpMethod.Delete  },
            { "HEAD"   , HttpMethod.Head    },
            { "OPTIONS", HttpMethod.Options },
            { "TRACE"  , HttpMethod.Trace   },
        };

        private HttpClient _client;

        /// <summary>
        /// Initializes the <see cref="RestApi"/> class with a given endpoint.
        /// </summary>

        public RestApi(string endpoint) : this(endpoint, null) {}

        /// <summary>
        /// Initializes the <see cref="RestApi"/> class with a given endpoint
        /// and explicit <see cref="HttpClient"/>.
        /// </summary>

        public RestApi([NotNull] string endpoint, HttpClient client)
        {
            // Only null is rejected; an empty endpoint gets through here.
            if (endpoint == null) throw new ArgumentNullException("endpoint");

            Endpoint = endpoint;
            Encoding = System.Text.Encoding.UTF8;
            // Without a supplied client, this instance makes its own.
            Client = client ?? new HttpClient();
            _headers = new NameValueCollection();
        }

        /// <summary>
        /// Gets the headers associated with the endpoint.
        /// </summary>

        public NameValueCollection Headers { get { return _headers; } }

        /// <summary>
        /// Gets or sets the <see cref="HttpClient"/>.
        /// </summary>

        public HttpClient Client { get { return _client; } set { _client = value; } }

        /// <summary>
        /// Gets the endpoint.
        /// </summary>

        public string Endpoint { get; private set; }

        /// <summary>
        /// Gets or sets the encoding for message bodies.
        /// </summary>

        public System.Text.Encoding Encoding { get; set; }

        /// <summary>
        /// Gets a response from the API for a relative path, including query.
        /// </summary>

        public RestResponse Get(string path, object query = null)
        {
            return Request(BuildUrl(path, query), "GET", BuildRequest());
        }

        /// <summary>
        /// Puts or updates a document through a <see cref="RestRequest"/> 
        /// object targeted at a given relative location.
        /// </summary>

        public RestResponse Put(string path, RestRequest request)
        {
            return Request(BuildUrl(path), "PUT", request);
        }

        /// <summary>
        /// Puts the content of an object serialized according to the
        /// request's media-type (defaults to JSON).
        /// </summary>

        public RestResponse Put(string path, object data)
        {
            return Put(path, BuildRequest(data));
        }

        /// <summary>
        /// Posts a document through a <see cref="RestRequest"/> 
        /// object targeted at a given relative location.
        /// </summary>

        public RestResponse Post(string path, RestRequest request)
        {
            return Request(BuildUrl(path), "POST", request);
        }

        /// <summary>
        /// Posts the content of an object serialized according to the
        /// request's media-type (defaults to JSON).
        /// </summary>

        public RestResponse Post(string path, object data)
        {
            return Post(path, BuildRequest(data));
        }

        /// <summary>
        /// Deletes a response from the API for a relative path, including query.
        /// </summary>

        public RestResponse Delete(string path, object query = null)
        {
            return Request(BuildUrl(path, query), "DELETE", BuildRequest());
        }

        private RestResponse Request(string url, string method, RestRequest request)
        {
            var content = BuildHttpContent(request);
            // A null Headers on the request falls back to this instance's Headers. Requests from
            // BuildRequest carry the same collection object, so later edits to Headers also reach
            // them.
            var headers = request.Headers ?? Headers;
            var httpRequest = BuildHttpRequest(url, method, headers, content);
            // Blocking on Result waits for the whole exchange. Any failure surfaces wrapped in an
            // AggregateException.
            var httpResponse = _client.SendAsync(httpRequest).Result;
            return BuildRestResponse(httpResponse);
        }

        private string BuildUrl(string path, object queryObject = null)
        {
            var url = UriTools.Combine(Endpoint, path);
            var query = UriTools.FormatParameters(queryObject);
            return UriTools.CombineWithParameters(url, query);
        }

        private RestRequest BuildRequest(object data = null)
        {
            return new RestRequest {
                Data = data,
                Headers = Headers,
                Encoding = Encoding,
            };
        }

        private static HttpContent BuildHttpContent(RestRequest request)
        {
            if (request == null)
                return null;

            var data = request.Data;

            // Null data means the request goes out with no body.
            if (data == null)
                return null;

            // HttpContent and streams are checked before serialization so they are sent as given.
            // A stream is wrapped, not read here.
            var content = data as HttpContent;

            if (content != null)
                return content;

            var stream = data as Stream;

            if (stream != null)
                return new StreamContent(stream);

            //
            // Otherwise, try to serialize it according to the request body's
            // preferred media type.
            //

            var mediaType = request.MediaType;

            if (MimeTypes.IsJson(mediaType))
            {
                data = RestConvert.ToJson(data);
            }
            else if (MimeTypes.IsXml(mediaType))
            {
                data = RestConvert.ToXml(data);
            }
            else if (string.CompareOrdinal(mediaType, "application/x-www-form-urlencoded") == 0)
            {
                data = RestConvert.ToUrlEncoded(data);
            }

            // With no recognized media type, data passes through unchanged and must already be a
            // string or byte[].
            var text = data as string;

            if (text != null)
                return new StringContent(text, request.Encoding, mediaType);

            var bytes = data as byte[];

            if (bytes != null)
                return new ByteArrayContent(bytes);

            // Any other type ends here, including objects whose media type matched nothing above.
            throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Type '{0}' is not supported as a body of a REST API request. " +
                "Supported are HttpContent, streams, byte[], string or if " +
                "'MediaType' is set to 'application/json' or 'application/xml' " +
                "any JSON/XML serializable object.", data.GetType().Name));
        }

        private static HttpRequestMessage BuildHttpRequest(string url, string method, NameValueCollection headers, HttpContent content)
        {
            var request = new HttpRequestMessage {
                RequestUri = new Uri(url),
            };

            if (headers != null)
            {
                foreach (var key in headers.AllKeys)
                {
                    var value = headers[key];
                    // Multiple values under one key arrive comma-joined. Content headers such as
                    // Content-Type are rejected on request headers and throw.
                    request.Headers.Add(key, value);
                }
            }

            request.Method  = ToHttpMethod(method);
            request.Content = content;

            return request;
        }

        private static RestResponse BuildRestResponse(HttpResponseMessage response)
        {
            var data = response.Content != null 
                ? response.Content.ReadAsStringAsync().Result
                : null;

            // MediaType stays null when the response has no Content-Type header.
            var mediaType = response.Content.Headers.ContentType != null 
                ? response.Content.Headers.ContentType.MediaType 
                : null;

            // The raw response is kept so status and headers stay reachable.
            return new RestResponse {
                MediaType = mediaType,
                Data = data,
                Message = response,
            };
        }

        private static HttpMethod ToHttpMethod(string method)
        {
            // Lookup ignores case, so "get" works. Any name outside the table, such as PATCH,
            // throws KeyNotFoundException.
            return _httpMethods[method];
        }
    }
}
