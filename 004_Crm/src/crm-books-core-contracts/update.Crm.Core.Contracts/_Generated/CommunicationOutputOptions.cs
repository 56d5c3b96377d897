using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public sealed class CommunicationOutputOptions : CommunicationOptions
	{
		/// <remarks />
		public bool DataStock { get; set; }

		/// <remarks />
		public IList<int> InfoAreaIndexes { get; set; }

		/// <remarks />
		public bool ResetTargetStation { get; set; }

		/// <remarks />
		public bool IncludeAllCatalogValues { get; set; }
	}
}
