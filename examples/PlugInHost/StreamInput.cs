/*
 * Carries a transformation's input: the caller's stream, its content type, an encoding that stays
 * null until set, and headers that start empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using update.Lib.Contracts.Export;

namespace PlugInHost
{
    /// <summary>
    /// A transformation's input: a stream of the given content type.
    /// </summary>
    public sealed class StreamInput : IInput
    {
        public StreamInput(string contentType, Stream stream)
        {
            ContentType = contentType;
            Stream = stream;
            Headers = new Dictionary<string, string>();
        }

        public string ContentType { get; private set; }

        public Encoding Encoding { get; set; }

        public Stream Stream { get; private set; }

        public IDictionary<string, string> Headers { get; private set; }

        public void Dispose()
        {
            // Disposing the input disposes the stream passed to the constructor, so the caller
            // must not use that stream afterwards.
            Stream.Dispose();
        }
    }
}
