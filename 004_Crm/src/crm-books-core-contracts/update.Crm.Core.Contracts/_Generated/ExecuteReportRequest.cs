/*
 * A batch of report items that share one record link and an acting rep. The response returns a
 * summary string and a success flag.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ExecuteReportBatchRequest
	{
		/// <remarks/>
		public IList<ExecuteReportBatchRequestItem> Reports { get; set; }

		public RecordReference Link { get; set; }

		/// <remarks/>
		public int OnBehalfOfRepId { get; set; }
	}

	/// <remarks/>
	public class ExecuteReportBatchResponse
	{
		/// <remarks/>
		public string Summary { get; set; }

		/// <remarks/>
		public bool Success { get; set; }
	}
}
