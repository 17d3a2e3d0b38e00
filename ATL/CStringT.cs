/*
 * Represents a four-byte native string whose copying and teardown are both handed to Module1
 * through raw pointers.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct CStringT
	{
		[SpecialName]
		public static unsafe void CopyFrom(CStringT* target, CStringT* source)
		{
			Module1.CopyString(target, source);
		}

		[SpecialName]
		public static unsafe void Reset(CStringT* target)
		{
			// Teardown happens in Module1, because the struct itself exposes no fields.
			Module1.DestroyString(target);
		}
	}
}
