/*
 * A role as held by a rep, with active, default and read-only flags.
 */
namespace update.Crm.Core.Contracts;
public class RepRole
{
	public bool Active;
	public bool Default;
	public string Label;
	public bool ReadOnly;
	public string RoleId;
}
