/*
 * Disposable input source exposing a content type, a text encoding, a content stream and string
 * headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace update.Lib.Contracts.Export {
    public interface IInput : IDisposable {
        string ContentType { get; }

        Encoding Encoding { get; }

        Stream Stream { get; }

        IDictionary<string, string> Headers { get; }
    }
}
