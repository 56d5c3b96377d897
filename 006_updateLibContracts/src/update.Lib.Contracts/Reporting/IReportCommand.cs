/*
 * Disposable run of a report holding argument values and defaults, services and an output, with
 * PreExecute and PostExecute events and an Execute method; Output is the only settable member.
 */
using System;
using System.Collections.Generic;
using update.Lib.Contracts.Services;
using update.Lib.Contracts.Export;

namespace update.Lib.Contracts.Reporting
{
    public interface IReportCommand: IDisposable
    {
        IReport Report { get; }

        IDictionary<string, object> ArgumentValues { get; }

        IDictionary<string, object> DefaultArgumentValues { get; }

        IOutput Output { get; set; }

        IServiceLocator Services { get; }

        event EventHandler<ReportCommandEventArgs> PreExecute;
        event EventHandler<ReportCommandEventArgs> PostExecute;

        void Execute();
    }
}
