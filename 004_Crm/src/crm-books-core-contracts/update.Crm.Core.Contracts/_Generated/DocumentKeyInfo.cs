using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DocumentKeyInfo
	{
		/// <remarks />
		public string DocumentKey;
		/// <remarks />
		public RecordReference RecordReference;
	}
}
