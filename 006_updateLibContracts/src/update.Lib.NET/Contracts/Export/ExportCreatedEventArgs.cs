/*
 * Event data that hands a handler the service locator, the created export and the request it came
 * from.
 */
namespace update.Lib.Contracts.Export
{
    using System;
    using update.Lib.Contracts.Services;

    public class ExportCreatedEventArgs : EventArgs
    {
        public IServiceLocator Services { get; set; }
        public IExport Export { get; set; }
        public ExportRequest ExportRequest { get; set; }
    }
}
