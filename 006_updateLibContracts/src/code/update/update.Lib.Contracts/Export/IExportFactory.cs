/*
 * Builds an export from a service locator and a request, both marked not-null, and exposes an
 * ExportCreated event for listeners.
 */
using System;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Export {
    public interface IExportFactory {
        event EventHandler<ExportCreatedEventArgs> ExportCreated;

        IExport CreateExport([NotNull] IServiceLocator services, [NotNull] ExportRequest request);
    }
}
