using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelReferenceField
	{
		/// <remarks />
		public int FieldId;

		/// <remarks />
		public int LinkId;

		/// <remarks />
		public string ReferencedFieldFormat;

		/// <remarks />
		public DataModelLinkField[] ReferencedFieldLinks;
		
		/// <remarks />
		public string ReferencedInfoAreaId;
	}
}
