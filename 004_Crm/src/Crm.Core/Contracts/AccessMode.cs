namespace update.Crm.Core.Contracts;
/// <summary>
/// Specifies the access modes used for the ExecuteRecord method calls.
/// </summary>
public enum AccessMode
{
	/// <summary>
	/// Mode for the next record call.
	/// </summary>
	Scroll,

	/// <summary>
	/// Mode for a new record.
	/// </summary>
	New,

	/// <summary>
	/// Mode for an updated record.
	/// </summary>
	Update,

	/// <summary>
	/// Mode for a deleted record.
	/// </summary>
	Delete,

	/// <summary>
	/// Mode for a specific search criteria. This mode is translated to SCROLL because it is the same execution at row level.
	/// </summary>
	Search,

	/// <summary>
	/// Not an access mode, but to modify an existing record.
	/// </summary>
	Edit,

	/// <summary>
	/// Not an access mode, but to discard all changed records.
	/// </summary>
	Close
}
