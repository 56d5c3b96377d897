/*
 * BatchOperationRequest holds the shared fields of a batch run: info area, query format XML,
 * acting rep, log file name and a no-communication switch. BatchUpdateRequest extends it.
 * BatchOperationResponse returns a summary string.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class BatchOperationRequest
	{
		public string InfoAreaId { get; set; }

		public string QueryFormatXml { get; set; }

		/// <remarks/>
		public int OnBehalfOfRepId { get; set; }

		/// <remarks/>
		public string LogFileName { get; set; }
		
		/// <remarks/>
		public bool NoCommunication { get; set; }
	}

	/// <remarks/>
	public class BatchOperationResponse
	{
		/// <remarks/>
		public string Summary { get; set; }
	}
}
