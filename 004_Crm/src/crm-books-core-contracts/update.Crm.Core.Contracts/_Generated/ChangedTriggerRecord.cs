using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ChangedTriggerRecord : RecordReference
	{
		/// <remarks />
		public AccessMode AccessMode { get; set; }
	}
}
