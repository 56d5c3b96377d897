namespace update.Crm.Core.Contracts;
/// <summary>
/// Contains access rights to a specific infoarea.
/// </summary>
public class InfoAreaRights
{
	/// <summary>
	/// The Allow flags are the plain rights; the matching HasConditional flags mark rights that
	/// also pass conditional checks.
	/// </summary>
	public bool AllowDelete;
	public bool AllowNew;
	public bool AllowRead;
	public bool AllowUpdate;
	/// <summary>
	/// Indicates that DELETE does hit the checks for conditional right
	/// </summary>
	public bool HasConditionalDeleteRight;
	/// <summary>
	/// Indicates that CREATE does hit the checks for conditional right
	/// </summary>
	public bool HasConditionalNewRight;
	/// <summary>
	/// Indicates that VIEW does hit the checks for conditional right
	/// </summary>
	public bool HasConditionalReadRight;
	/// <summary>
	/// Indicates that UPDATE does hit the checks for conditional right
	/// </summary>
	public bool HasConditionalUpdateRight;
	/// <summary>
	/// If set, this infoarea must not be used within query and filter token
	/// </summary>
	public bool HideInFilterAndQuery;
	/// <summary>
	/// ReadOnly is set separately from AllowUpdate.
	/// </summary>
	public bool ReadOnly;
}
