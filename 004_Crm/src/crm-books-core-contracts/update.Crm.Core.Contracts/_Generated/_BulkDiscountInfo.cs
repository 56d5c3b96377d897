/*
 * Bulk-discount data: BulkDiscountVon, BulkDiscountBis and BulkDiscountNatRabatt as ints,
 * BulkDiscountRabatt as a double, and a text string. BulkDiscountInfos wraps an array of them,
 * which is null until assigned.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class BulkDiscountInfo
	{
		/// <remarks/>
		public int BulkDiscountVon { get; set; }
		/// <remarks/>
		public int BulkDiscountBis { get; set; }
		/// <remarks/>
		public int BulkDiscountNatRabatt { get; set; }
		/// <remarks/>
		public double BulkDiscountRabatt { get; set; }
		/// <remarks/>
		public string BulkDiscountTextInfo { get; set; }
	}
	/// <remarks/>
	public class BulkDiscountInfos
	{
		/// <remarks/>
		public BulkDiscountInfo[] Infos { get; set; }
	}
}
