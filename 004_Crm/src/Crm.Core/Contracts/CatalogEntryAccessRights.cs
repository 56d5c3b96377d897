/*
 * Bit flags for catalog entry restrictions; None is zero, the other values combine with OR.
 */
using System;

namespace update.Crm.Core.Contracts;
[Flags]
public enum CatalogEntryAccessRights
{
	None = 0,
	Lock = 1,
	NotValid = 2,
	TenantLock = 4
}
