using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CalculateActivityRequest
	{
		/// <remarks />
		public int OnBehalfOfRepId { get; set; }

		/// <remarks />
		public long RecordId { get; set; }
	}
}
