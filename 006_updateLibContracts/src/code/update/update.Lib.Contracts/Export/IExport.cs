/*
 * An export reads its settings from a name-keyed Parameters dictionary and writes to a given
 * output.
 */
using System.Collections.Generic;

namespace update.Lib.Contracts.Export {
    public interface IExport {
        IDictionary<string, object> Parameters { get; set; }

        void Export(IOutput output);
    }
}
