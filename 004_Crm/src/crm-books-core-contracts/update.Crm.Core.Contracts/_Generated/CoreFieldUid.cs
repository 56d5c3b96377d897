using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CoreFieldUid
	{
		/// <remarks />
		public int InfoAreaIndex { get; set; }
		/// <remarks />
		public int FieldId { get; set; }
	}
}
