using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CursorMDResultRow
	{
		/// <remarks />
		public ReadCursorMDInfoAreaResult[] InfoAreaResults { get; set; }
	}
}
