namespace update.Crm.Core.Contracts;
/// <summary>
/// A reference to a crm record in conjunction with an access mode.
/// </summary>
public class ExecuteRecord : RecordReference
{
	/// <summary>
	/// The access mode for this record.
	/// </summary>
	public AccessMode AccessMode;
}
