/*
 * Whether a system lock logs users out and locks, or only logs out.
 */
namespace update.Crm.Core.Contracts
{
	public enum SystemLockType
	{
		LogoutAndLock = 0,
		Logout = 1
	}
}
