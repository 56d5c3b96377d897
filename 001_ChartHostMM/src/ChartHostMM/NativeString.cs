/*
 * Describes a 24-byte native string for managed code. Copying goes through Module1.CopyString, and
 * destroying goes through Module1.ResetString with true and 0. ChartElementID.Destroy makes the
 * same call on its embedded string.
 */
using System.Runtime.CompilerServices;
using ComponentArt.Charting;
using System.Runtime.ConstrainedExecution; // PrePrepareMethodAttribute
using System.Security; // SecuritySafeCriticalAttribute
using System.Runtime.InteropServices;
#pragma warning disable 0109


namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[UnsafeValueType]
	[NativeCppClass]
	internal struct NativeString
	{
		[SpecialName]
		public static unsafe void Copy(NativeString* destination, NativeString* source)
		{
			Module1.CopyString(destination, source);
		}

		[SpecialName]
		public static unsafe void Destroy(NativeString* target)
		{
			Module1.ResetString(target, true, 0u);
		}
	}
}
