/*
 * Batch-update request: the shared batch-operation fields plus a default-values format XML string.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class BatchUpdateRequest : BatchOperationRequest
	{
		public string DefaultValuesFormatXml { get; set; }
	}
}
