using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelKey
	{
		/// <remarks />
		public bool IsAutoNumbered;

		/// <remarks />
		public DataModelKeyField[] KeyFields;

		/// <remarks />
		public int KeyIndex;

		/// <remarks />
		public KeyTypesMask KeyType;
	}
	/// <remarks />
	public class DataModelKeyField
	{
		/// <remarks />
		public int FieldId;

		/// <remarks />
		public KeyFieldTypesMask KeyFieldType;
	}
}
