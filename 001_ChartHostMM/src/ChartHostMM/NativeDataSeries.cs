/*
 * Describes a 12-byte native data series record for managed code. Copy and Destroy hand the raw
 * pointers to Module1.CopyDataSeries and Module1.TidyDataSeries, so both pointers must refer to
 * valid records.
 */
using System.Runtime.CompilerServices;
using ComponentArt.Charting;
using System.Runtime.ConstrainedExecution; // PrePrepareMethodAttribute
using System.Security; // SecuritySafeCriticalAttribute
using System.Runtime.InteropServices;
#pragma warning disable 0109


namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct NativeDataSeries
	{
		[SpecialName]
		public static unsafe void Copy(NativeDataSeries* destination, NativeDataSeries* source)
		{
			Module1.CopyDataSeries(destination, source);
		}

		[SpecialName]
		public static unsafe void Destroy(NativeDataSeries* target)
		{
			Module1.TidyDataSeries(target);
		}
	}
}
