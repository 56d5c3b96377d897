/*
 * Header settings for an export: content type, disposition, length as an int, encoding, and extra
 * headers added by name and value.
 */
using System.Text;

namespace update.Lib.Contracts.Export {
    public interface IExportHeaders {
        string ContentType { get; set; }

        string ContentDisposition { get; set; }

        int ContentLength { get; set; }

        Encoding ContentEncoding { get; set; }

        void AddHeader(string headerName, string headerValue);
    }
}
