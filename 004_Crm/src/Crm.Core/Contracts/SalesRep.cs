namespace update.Crm.Core.Contracts;
/// <summary>
/// Contains the sales rep's basic information.
/// </summary>
public class SalesRep
{
	/// <summary>
	/// Deputy Id of this sales rep
	/// </summary>
	public int DeputyId;
	/// <summary>
	/// Ids of the groups the rep belongs to; the main group is also given separately in
	/// MainGroupId.
	/// </summary>
	public int[] Groups;
	/// <summary>
	/// Total sales rep identifier.
	/// </summary>
	public int Id;
	/// <summary>
	/// Is the sales rep inactive?
	/// </summary>
	public bool Inactive;
	/// <summary>
	/// Internal is set separately from Inactive and NoAccess.
	/// </summary>
	public bool Internal;
	/// <summary>
	/// Leader identifier.
	/// </summary>
	public int LeaderId;
	/// <summary>
	/// Identifier of the sales rep's main group.
	/// </summary>
	public int MainGroupId;
	/// <summary>
	/// Current sales rep's name.
	/// </summary>
	public string Name;
	/// <summary>
	/// Indicates that the sales rep has no access rights.
	/// </summary>
	public bool NoAccess;
	/// <summary>
	/// Current sales rep's tenant number.
	/// </summary>
	public int TenantId;
	/// <summary>
	/// The sales rep's type.
	/// </summary>
	public SalesRepType Type;
}
