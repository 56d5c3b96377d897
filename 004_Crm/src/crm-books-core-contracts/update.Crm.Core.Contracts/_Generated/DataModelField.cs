using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelField
	{
		/// <remarks />
		public int FieldId { get; set; }

		/// <remarks />
		public int FieldNumber { get; set; }

		/// <remarks />
		public int FieldIdBase { get; set; }

		/// <remarks />
		public FieldDataType DataType { get; set; }

		/// <remarks />
		public string Label { get; set; }

		/// <remarks />
		public int ParentCatalogFieldId { get; set; }

		/// <remarks />
		public string XmlName { get; set; }

		/// <remarks />
		public string SqlName { get; set; }
	}
}
