using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ExportOptions : ImportExportOptionsBase
	{
		#region Fields (1)

		/// <remarks />
		public ExportHandler Handler;
		#endregion Fields
	}
}
