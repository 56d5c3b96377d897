/*
 * Charge details: an amount as a double plus two strings. ChargeInfos wraps an array of them,
 * which is null until assigned.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ChargeInfo
	{
		/// <remarks />
		public double ChargeAmount { get; set; }

		/// <remarks />
		public string ChargeString { get; set; }

		/// <remarks />
		public string ChargeTextInfo { get; set; }
	}

	/// <remarks />
	public class ChargeInfos
	{
		/// <remarks />
		public ChargeInfo[] Infos { get; set; }
	}
}
