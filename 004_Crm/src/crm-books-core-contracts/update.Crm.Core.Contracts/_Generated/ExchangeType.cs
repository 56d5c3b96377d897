using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class JobImportOptions : ImportOptions
	{
		/// <remarks />
		public int OnBehalfOfRepId { get; set; }
	}
	/// <remarks />
	public class ImportExportResults
	{
		/// <remarks />
		public string Summary { get; set; }

		/// <remarks />
		public RecordReference ComProtocol;

		/// <remarks />
		public int Failed { get; set; }

		/// <remarks />
		public int Succeeded { get; set; }

		/// <remarks />
		public int Code { get; set; }
	}
}
