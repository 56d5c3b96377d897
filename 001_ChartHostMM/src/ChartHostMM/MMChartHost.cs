/*
 * Describes a 30-byte native ChartElementID record. Copying is handed to
 * Module1.CopyChartElementID, and Destroy only resets the NativeString that starts two bytes into
 * the record.
 */
using ComponentArt.Charting;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Runtime.InteropServices;

namespace DalviNia
{
	[StructLayout(LayoutKind.Sequential, Size = 30)]
	[UnsafeValueType]
	[NativeCppClass]
	internal struct ChartElementID
	{
		[SpecialName]
		public static unsafe void Copy(ChartElementID* destination, ChartElementID* source)
		{
			Module1.CopyChartElementID(destination, source);
		}


		[SpecialName]
		public static unsafe void Destroy(ChartElementID* target)
		{
			Module1.ResetString((std.NativeString*)(unchecked((nuint)target + 2u)), true, 0u);
		}
	}
}
