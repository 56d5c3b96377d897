using System;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Defines who or what the system shall lock.
/// </summary>
public class NewSystemLock
{
	/// <summary>
	/// The timespan (from now until...).
	/// </summary>
	public TimeSpan DueIn;
	/// <summary>
	/// The type of lock.
	/// </summary>
	public SystemLockType LockType;
	/// <summary>
	/// One or more users that shall be switched to exported state.
	/// </summary>
	/// <remarks>
	/// Should only be set if LockType is set to SystemLockType.ExportedUsers.
	/// </remarks>
	public int[] RepIds;
	/// <summary>
	/// Text explaining to the modules what to do.
	/// </summary>
	public string Text;
}
