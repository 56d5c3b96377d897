/*
 * Request switches for an enterprise-structures run: force, high-level update, timestamp and
 * article structure, all false by default.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class EnterpriseStructuresRequest
	{
		public bool Force { get; set; }
		/// <remarks/>
		public bool HighLevelUpdate { get; set; }

		/// <remarks/>
		public bool Timestamp { get; set; }

		/// <remarks/>
		public bool ArticleStructure { get; set; }
	}
}
