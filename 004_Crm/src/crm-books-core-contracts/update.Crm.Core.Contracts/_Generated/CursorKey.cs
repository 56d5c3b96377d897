using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CursorKey
	{
		/// <remarks />
		public CursorKeyFieldRange[] KeyFieldRanges { get; set; }

		/// <remarks />
		public int KeyId { get; set; }

		/// <remarks />
		public int KeySetLen { get; set; }
	}
}
