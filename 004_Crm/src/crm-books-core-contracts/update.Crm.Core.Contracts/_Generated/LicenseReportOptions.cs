using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class LicenseReportOptions
	{
		/// <remarks />
		public bool	AnonymizeUserNames { get; set; }
	}
}
