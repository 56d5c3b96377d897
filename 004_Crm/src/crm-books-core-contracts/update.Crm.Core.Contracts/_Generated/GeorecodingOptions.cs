/*
 * Georecoding options: a precision, a time span and a batch-size limit. GeorecodingResult reuses
 * the geocoding counters without adding any members.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class GeorecodingOptions
	{
		/// <remarks />
		public int Precision { get; set; }

		/// <remarks />
		public TimeSpan TimeSpan { get; set; }

		/// <remarks />
		public int MaxBatchSizeAzure { get; set; }
	}

	/// <remarks />
	public class GeorecodingResult : GeocodingResult
	{
	}
}
