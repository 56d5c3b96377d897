/*
 * Bit flags; the low four bits name a right kind, and values from 0x1000 up mark further reasons.
 */
using System;

namespace update.Crm.Core.Contracts;
[Flags]
public enum ConditionalRightReason
{
	None = 0x0000,
	ViewRight = 0x0001,
	UpdateRight = 0x0002,
	DeleteRight = 0x0004,
	NewRight = 0x0008,
	BottomUpRight = 0x1000,
	TopDownRight = 0x2000,
	ConditionalRight = 0x4000,
	MustRight = 0x8000,
	DenyRight = 0x10000
}
