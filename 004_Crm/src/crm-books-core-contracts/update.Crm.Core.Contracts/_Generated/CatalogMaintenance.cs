using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CatalogMaintenanceRequest
	{
		/// <remarks />
		public RecordFields[] Records { get; set; }

		/// <remarks />
		public long ExternalStationNo { get; set; }
	}

	/// <remarks />
	public class CatalogMaintenanceResponse
	{
		/// <remarks />
		public long FirstRecordId { get; set; }

		/// <remarks />
		public long LastRecordId { get; set; }
	}
}
