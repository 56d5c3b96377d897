/*
 * Bit flags for communication options; the two set values are distinct powers of two, so they
 * combine.
 */
using System;

namespace update.Crm.Core.Contracts;
[Flags]
public enum CommunicationFlags
{
	None = 0x0000,

	WriteRecTmp = 0x0001,

	DonNotCheckD3 = 0x0002
}
