using System;

namespace update.Crm.Core.Contracts;
/// <summary>
/// RecordMergeConflictField describes a single field that share the same name in both records
/// (Destination and Source) and have different content. The last modified fields for Source
/// and Destination are added for logging purposes only.
/// </summary>
public class RecordMergeConflictField
{
	/// <summary>
	/// Each record supplies its own last-modified time; the class remark says these times serve
	/// logging only.
	/// </summary>
	public DateTime DestinationLastModified;
	public string DestinationValue;

	public int FieldId;
	public DateTime SourceLastModified;
	public string SourceValue;
}
