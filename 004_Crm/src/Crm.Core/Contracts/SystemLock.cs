/*
 * Stored system lock: its type, due time span, text, affected rep ids and record id.
 */
using System;

namespace update.Crm.Core.Contracts;
public class SystemLock
{
	public TimeSpan DueIn;
	public SystemLockType LockType;
	public long RecordId;
	public int[] RepIds;
	public string Text;
}
