/*
 * An HttpContent that turns Value into JSON with the library's serializer, writes it as UTF-8 and
 * labels the body application/json with a matching charset parameter.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using update.Lib.Web.Json;
using update.Lib.Web.Json.Serialization;

namespace update.Lib.Web
{
    /// <summary>
    /// Implements a <see cref="HttpContent"/> with JSON.
    /// </summary>
    public class JsonHttpContent : HttpContent
    {
        private readonly IJsonSerializer _serializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonHttpContent"/> class.
        /// </summary>
        /// <param name="type">The type of the value to serialize.</param>
        /// <param name="value">The value to serialize.</param>
        public JsonHttpContent(Type type, object value)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            ObjectType = type;
            Value = value;

            _serializer = new update.Lib.Web.Json.Serialization.JsonSerializer();

            Encoding = Encoding.UTF8;

            // Encoding must be assigned before this point, because CharSet is taken from its
            // WebName, which is "utf-8".
            Headers.ContentType = new MediaTypeHeaderValue("application/json")
            {
                CharSet = Encoding.WebName
            };
        }

        private Encoding Encoding { get; set; }

        public Type ObjectType { get; private set; }

        public object Value { get; set; }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // Serialization runs when the content is sent rather than at construction, so any
            // later change to Value is picked up. GetBytes writes no byte order mark.
            var json = _serializer.Serialize(Value);
            var buffer = Encoding.GetBytes(json);

            stream.Write(buffer, 0, buffer.Length);

            // The write is synchronous, and a completed task satisfies the async contract.
            return Task.FromResult(0);
        }

        protected override bool TryComputeLength(out long length)
        {
            // The length is reported as unknown, so it is never computed before the body is sent.
            length = -1;

            return false;
        }
    }
}
