/*
 * Role definition: id, label, priority, inactive and read-only flags, and record id.
 */
namespace update.Crm.Core.Contracts;
public class Role
{
	public bool Inactive;
	public string Label;
	public int Priority;
	public bool ReadOnly;
	/// <summary>
	/// internal field.
	/// </summary>
	public long RecordId;
	public string RoleId;
}
