/*
 * Bit flags choosing which rights to check; CheckAllRights 0x0F equals view, update, delete and
 * new combined.
 */
using System;

namespace update.Crm.Core.Contracts;
[Flags]
public enum CheckRightsFlags
{
	None = 0x0000,
	CheckViewRight = 0x0001,
	CheckUpdateRight = 0x0002,
	CheckDeleteRight = 0x0004,
	CheckNewRight = 0x0008,
	CheckAllRights = 0x0F
}
