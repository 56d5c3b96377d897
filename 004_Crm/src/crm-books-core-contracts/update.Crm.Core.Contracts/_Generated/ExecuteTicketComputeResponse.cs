/*
 * Response carrying the summary text of a ticket computation.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ExecuteTicketComputeResponse
	{
		public	string Summary { get; set; }
	}
}
