using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace NativeInterop
{
	/// <summary>
	/// Sequential layout and a fixed four-byte size keep managed pointers matching the native
	/// value's memory.
	/// </summary>
	[NativeCppClass]
	[DebugInfoInPDB]
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[MiscellaneousBits(64)]
	internal struct NativeValue
	{
		/// <summary>comutil's 12-byte Data_t.</summary>
		internal struct Data_t
		{
		}

		[SpecialName]
		public static unsafe void CopyFrom(NativeValue* target, NativeValue* source)
		{
			Module1.CopyBstr(target, source);
		}

		[SpecialName]
		public static unsafe void Release(NativeValue* target)
		{
			Module1.ReleaseBstr(target);
		}
	}
}
