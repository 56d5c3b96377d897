/*
 * Event data carrying a settable non-generic dictionary of headers.
 */
namespace update.Lib.Contracts.Export
{
    using System;
    using System.Collections;

    public class PreExportHeaderEventArgs : EventArgs
    {
        public IDictionary Headers { get; set; }
    }
}
