/*
 * Holds arrays of active lock and process values and of active user entries.
 */
namespace update.Crm.Core.Contracts;
public class TrackingInfo
{
	public long[] ActiveLocks;
	public long[] ActiveProcesses;
	public ActiveUser[] ActiveUsers;
}
