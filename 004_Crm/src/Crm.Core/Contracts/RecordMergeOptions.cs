namespace update.Crm.Core.Contracts;
public class RecordMergeOptions
{
	/// <summary>
	/// Destination/master record id
	/// </summary>
	public long DestinationRecordId;

	/// <summary>
	/// Flags adjust the merge; source and destination share one info area.
	/// </summary>
	public RecordMergeFlags Flags;

	/// <summary>
	/// Info area name (destination and source)
	/// </summary>
	public string InfoAreaId;

	/// <summary>
	/// Source record id
	/// </summary>
	public long SourceRecordId;
}
