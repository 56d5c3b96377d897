/*
 * Address-match result: matching field values, bad field values and a score.
 */
namespace update.Crm.Core.Contracts
{
	public class FindAddressResponseItem
	{
		/// <remarks />
		public FieldAndValue[] Fields;

		/// <remarks />
		public FieldAndValue[] BadFields;
		/// <remarks />
		public double Score;
	}
}
