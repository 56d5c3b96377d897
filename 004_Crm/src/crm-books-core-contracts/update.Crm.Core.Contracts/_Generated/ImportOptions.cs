using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ImportOptions : ImportExportOptionsBase
	{
		#region Fields (4)

		/// <remarks />
		public ImportHandler Handler;

		/// <remarks />
		public long StartAtLine;

		/// <remarks />
		public long StartAtByte;

		/// <remarks/>
		public bool? CreateProtocol;
		#endregion Fields
	}
}
