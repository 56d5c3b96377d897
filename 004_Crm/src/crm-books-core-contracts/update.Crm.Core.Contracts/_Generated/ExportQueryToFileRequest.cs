using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ExportQueryToFileRequest : ExecuteQueryRequest
	{
		/// <remarks />
		public string ContentType { get; set; }

		/// <remarks />
		public string Name { get; set; }
	}
}
