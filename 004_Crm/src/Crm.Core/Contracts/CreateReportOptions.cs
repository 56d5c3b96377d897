using System.Collections.Generic;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Options for creating a store and report data as a single report.
/// </summary>
public class CreateReportOptions
{
	public CreateReportOptions()
	{
		// Parameters starts as an empty dictionary, so callers can add entries without a null
		// check. Assigning null through the setter removes that guarantee.
		this.Parameters = new Dictionary<string, object>();
	}
	/// <summary>
	/// A dictionary of key/value pairs that can be passed to the report record report.
	/// </summary>
	public IDictionary<string, object> Parameters { get; set; }

	/// <summary>
	/// External name of printer
	/// </summary>
	public string ReportName { get; set; }

	/// <summary>
	/// Whether to enable Ansian Font in rpt.
	/// </summary>
	public bool EnableAsianFont { get; set; }

	public IPlugInResourceProvider ResourceProvider { get; set; }

	/// <summary>
	/// Optional override to convert a report to a different mime type.
	/// </summary>
	public string TargetMimeType { get; set; }
}
