using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ImportExportOptionsBase
	{
		#region Fields (8)

		/// <remarks />
		public string DateFormat;

		/// <remarks />
		public string DecimalSeparator;

		/// <remarks />
		public string EdgeSeparator;

		/// <remarks />
		public string FieldSeparator;

		/// <remarks />
		public string FileName;

		/// <remarks />
		public string FormatName;

		/// <remarks />
		public string RecordSeparator;

		/// <remarks />
		public string TimeFormat;
		#endregion Fields
	}
}
