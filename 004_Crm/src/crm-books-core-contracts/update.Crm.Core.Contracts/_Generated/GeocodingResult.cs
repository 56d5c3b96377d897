/*
 * Geocoding outcome: success and failure counts plus a quota-exceeded flag.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class GeocodingResult
	{
		/// <remarks />
		public int Succeeded { get; set; }

		/// <remarks />
		public int Failed { get; set; }

		/// <remarks />
		public bool QuotaExceeded { get; set; }
	}
}
