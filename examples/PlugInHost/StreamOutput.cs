using System.Collections.Generic;
using System.IO;
using System.Text;
using update.Lib.Contracts.Export;

namespace PlugInHost
{
    /// <summary>
    /// A transformation's output: the transformer sets the content type and headers, then writes the stream.
    /// </summary>
    public sealed class StreamOutput : IOutput
    {
        private readonly Stream _stream;

        public StreamOutput(Stream stream)
        {
            _stream = stream;
            Headers = new Dictionary<string, string>();
        }

        public Encoding Encoding { get; set; }

        public string ContentType { get; set; }

        public IDictionary<string, string> Headers { get; private set; }

        public Stream GetOutputStream()
        {
            return _stream;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
