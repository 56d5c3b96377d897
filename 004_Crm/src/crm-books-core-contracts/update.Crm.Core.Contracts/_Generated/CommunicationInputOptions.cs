using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public sealed class CommunicationInputOptions : CommunicationOptions
	{
		/// <remarks />
		public bool DataStock { get; set; }

		/// <remarks />
		public bool DoNotAddCatalogValues { get; set; }

		/// <remarks />
		public bool DeleteAutomatically { get; set; }
	}
}
