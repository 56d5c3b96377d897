/*
 * Exposes response headers, export flags, and both a byte stream and a text writer for export
 * data.
 */
using System.IO;

namespace update.Lib.Contracts.Export {
    public interface IExportDataService {
        IExportHeaders Headers { get; }

        bool IsExport { get; }

        bool CanExport { get; }
        Stream ExportStream { get; }
        TextWriter ExportWriter { get; }
    }
}
