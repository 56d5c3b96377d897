using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ImportedCatalogEntry
	{
		/// <remarks />
		public int NumericValue;

		/// <remarks />
		public long RecordId;
	}
}
