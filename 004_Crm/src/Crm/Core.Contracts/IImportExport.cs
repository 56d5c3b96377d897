/*
 * Import and export run either directly, with ImportTest for a trial import, or as jobs created
 * from job options.
 */
using update.Lib.Contracts.Jobs;

namespace update.Crm.Core.Contracts
{
    public interface IImportExport
    {
        ImportExportResults Import(ImportOptions options);
        void Export(ExportOptions options);
        ImportTestResult ImportTest(ImportTestOptions options);
        IJob CreateImportJob(JobImportOptions options);
        IJob CreateExportJob(JobExportOptions options);
    }
}
