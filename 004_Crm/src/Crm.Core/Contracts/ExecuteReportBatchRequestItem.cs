/*
 * One report batch entry: format name, whether to save as a document and link it, and document
 * class key and keyword.
 */
namespace update.Crm.Core.Contracts;
public class ExecuteReportBatchRequestItem
{   
    public string FormatName { get; set; }
    public bool SaveAsDocument { get; set; }
    public bool CreateLink { get; set; }
    public string DocClassExternalKey { get; set; }
    public string Keyword { get; set; }
}
