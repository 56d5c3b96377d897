using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CreateQueryResultSnapshotRequest : ExecuteQueryRequest
	{
		/// <remarks />
		public string SnapshotName { get; set; }

		/// <remarks />
		public bool IsPrivate { get; set; }
	}
}
