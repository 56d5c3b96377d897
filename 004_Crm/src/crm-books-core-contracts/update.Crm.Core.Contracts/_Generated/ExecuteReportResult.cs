/*
 * ExecuteReportRequest names a format and its scope, lists the records and transformations, and
 * sets a memory threshold and an output file name. ExecuteReportResult returns the file name, the
 * output bytes and the transformations list.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ExecuteReportRequest
	{
		public string FormatName;
		public FormatScope FormatScope;
		public IList<RecordReference> Records;

		public IList<ReportTransformation> Transformations;

		public int MemoryThreshold;
		public string OutputFilename;
	}

	/// <remarks />
	public class ExecuteReportResult
	{
		/// <remarks />
		public string OutputFilename;

		/// <remarks />
		public byte[] OutputData;
		public IList<ReportTransformation> Transformations;
	}
}
