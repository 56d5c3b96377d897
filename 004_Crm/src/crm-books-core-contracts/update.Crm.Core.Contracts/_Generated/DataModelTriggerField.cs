using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelTriggerField
	{
		/// <remarks />
		public int FieldId;

		/// <remarks />
		public string Filter;

		/// <remarks />
		public int InfoAreaIndex;

		/// <remarks />
		public string TriggerName;
	}
	/// <remarks />
	public class DataModelTriggerFields
	{
		/// <remarks />
		public DataModelTriggerField[] Fields;
	}
}
