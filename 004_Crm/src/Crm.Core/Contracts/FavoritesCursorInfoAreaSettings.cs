namespace update.Crm.Core.Contracts;
/// <summary>
/// Settings describing a cursor on a specific set of records within an info area sent by method QueryFavorites(String)
/// </summary>
public class FavoritesCursorInfoAreaSettings
{
	/// <summary>
	/// An array containing all field ids, which needs to be returned
	/// </summary>
	public int[] FieldIds;

	/// <summary>
	/// Identifier of the info area, which is being described.
	/// </summary>
	public int InfoAreaIndex;

	/// <summary>
	/// An array containing all record ids, which needs to be returned
	/// </summary>
	public long[] RecordIds;

	/// <summary>
	/// An array which contains all criteras by which the result rows need to be sorted. Only used if CursorData recordsets have to be created
	/// </summary>
	public SortField[] SortFields;
}
