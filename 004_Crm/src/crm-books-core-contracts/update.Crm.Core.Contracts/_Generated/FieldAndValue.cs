using System.Collections.Generic;

namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class FieldAndValue
	{
		/// <remarks />
		public int FieldId;

		/// <remarks />
		public string Value;

		/// <summary>
		/// One shared instance is enough because the comparer holds no state.
		/// </summary>
		private static readonly IEqualityComparer<FieldAndValue> _comparerById = new ByIdComparer();

		/// <summary>Gets a comparer that treats two entries as equal when their field IDs match.</summary>
		public static IEqualityComparer<FieldAndValue> ComparerById
		{
			get { return _comparerById; }
		}

		private class ByIdComparer : IEqualityComparer<FieldAndValue>
		{
			#region IEqualityComparer<FieldAndValue> Members
			public bool Equals(FieldAndValue x, FieldAndValue y)
			{
				// Only FieldId counts: two entries for one field with different values are equal,
				// so Distinct keeps the first.
				return x.FieldId == y.FieldId;
			}

			public int GetHashCode(FieldAndValue obj)
			{
				return obj.FieldId.GetHashCode();
			}
			#endregion
		}
	}
}
