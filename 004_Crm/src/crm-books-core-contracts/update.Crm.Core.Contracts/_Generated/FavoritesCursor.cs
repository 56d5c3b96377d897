/*
 * Per-info-area favorites cursor result: a record ID, the info-area settings and the string
 * values. FavoritesCursorResultRow holds an array of these results.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class FavoritesCursorInfoAreaResult
	{
		/// <remarks />
		public long RecordId;

		/// <remarks />
		public FavoritesCursorInfoAreaSettings InfoAreaSettings;

		/// <remarks />
		public string[] Values;
	}

	/// <remarks />
	public class FavoritesCursorResultRow
	{
		/// <remarks />
		public FavoritesCursorInfoAreaResult[] InfoAreaResults;
	}
}
