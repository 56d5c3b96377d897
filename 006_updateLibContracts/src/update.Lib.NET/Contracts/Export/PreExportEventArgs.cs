/*
 * Event data carrying a settable map from string keys to string values.
 */
namespace update.Lib.Contracts.Export
{
    using System;
    using System.Collections.Generic;

    public class PreExportEventArgs : EventArgs
    {
        public IDictionary<string, string> Properties { get; set; }
    }
}
