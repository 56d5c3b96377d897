/*
 * Identifies a campaign record by ID and the rep to act for.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class CalculateCampaignRequest
	{
		public int OnBehalfOfRepId { get; set; }	
		/// <remarks/>
		public long RecordId { get; set; }
	}
}
