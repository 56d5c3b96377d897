namespace update.Crm.Core.Contracts;
/// <summary>
/// RecordMergeConflict contains detailed information about a merge conflict concerning record/link
/// merges. Both records could be changed after retrieving them with ExecuteQuery [ExecuteQuery(String)].
/// Please note, this structure is only for the purpose of solving found merge conflicts.
/// </summary>
public class RecordMergeConflict
{
	/// <summary>
	/// Info area name of child record (id).
	/// </summary>
	public string ChildInfoAreaId;
	/// <summary>
	/// The type of the conflict.
	/// </summary>
	public RecordMergeConflictType ConflictType;
	/// <summary>
	/// Destination (master) record id.
	/// </summary>
	public long DestinationRecordId;
	/// <summary>
	/// The fields that are causing this problem.
	/// </summary>
	public RecordMergeConflictField[] Fields;
	/// <summary>
	/// Link id (0 if no link).
	/// </summary>
	public int LinkId;
	/// <summary>
	/// Matchup record id if a check for duplicates was made.
	/// </summary>
	public long MatchupRecordId;
	/// <summary>
	/// Info area name of parent record (id).
	/// </summary>
	public string ParentInfoAreaId;
	/// <summary>
	/// Source (locked) record id.
	/// </summary>
	public long SourceRecordId;
}
