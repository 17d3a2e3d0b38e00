using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

/// <summary>
/// Sequential layout and a fixed four-byte size keep managed pointers matching the native
/// value's memory.
/// </summary>
[NativeCppClass]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(64)]
internal struct _bstr_t
{
	/// <summary>comutil's 12-byte Data_t.</summary>
	internal struct Data_t
	{
	}

	[SpecialName]
	public static unsafe void CopyFrom(_bstr_t* target, _bstr_t* source)
	{
		Module1.CopyBstr(target, source);
	}

	[SpecialName]
	public static unsafe void Release(_bstr_t* target)
	{
		Module1.ReleaseBstr(target);
	}
}
