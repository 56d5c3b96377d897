namespace update.Crm.Core.Contracts;
/// <summary>
/// A container of options for selecting how to solve a record merge conflict.
/// </summary>
public class RecordMergeConflictResolution
{
	/// <summary>
	/// The id of the child info area
	/// </summary>
	public string ChildInfoAreaId;

	/// <summary>
	/// - Array of TFieldIds for each conflicting field
	/// - if type = MergeRecords then fields is empty
	/// - if type = CreateLink then fields contains link fields (master and source)
	/// </summary>
	public int[] FieldIds;

	/// <summary>
	/// Identifier of the link involved
	/// </summary>
	public int LinkId;

	/// <summary>
	/// The name of the parent info area
	/// </summary>
	public string ParentInfoAreaId;

	/// <summary>
	/// How to solve the conflict
	/// </summary>
	public RecordMergeConflictResolutionType ResolutionType;

	/// <summary>
	/// The id of the source record
	/// </summary>
	public long SourceRecordId;
}
