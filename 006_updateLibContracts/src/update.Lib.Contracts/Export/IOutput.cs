/*
 * Disposable output target whose encoding, content type and headers are set before GetOutputStream
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace update.Lib.Contracts.Export
{
    public interface IOutput : IDisposable
    {
        Encoding Encoding { get; set; }

        string ContentType { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification=
                "Calling this method ends the phase where the headers can be modified. To emphasis this a method is more appropriate!")]
        Stream GetOutputStream();

        /// <summary>
        /// A string-to-string dictionary holds one value per header name; Add with an existing name
        /// throws, while the indexer replaces the value.
        /// </summary>
        IDictionary<string, string> Headers { get; }
    }
}
