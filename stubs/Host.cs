// Stand-in for the CRT heap, OLE's BSTR and VARIANT, comutil's errors, ATL's CString and Win32's process
// and directory calls.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
	internal static void* @new(uint size)
	{
		IntPtr p = Marshal.AllocHGlobal((int)size);
		Marshal.Copy(new byte[size], 0, p, (int)size);
		return (void*)p;
	}

	internal static void delete(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	internal static void DeleteArray(sbyte* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	internal static char* ConvertToBstr(sbyte* s)
	{
		return s == null ? null : (char*)Marshal.StringToBSTR(new string(s));
	}

	internal static sbyte* ConvertToAnsi(char* s)
	{
		return s == null ? null : (sbyte*)Marshal.StringToHGlobalAnsi(new string(s));
	}

	internal static void SysFreeString(char* s)
	{
		Marshal.FreeBSTR((IntPtr)s);
	}

	internal static int InterlockedDecrement(int* p)
	{
		return Interlocked.Decrement(ref *p);
	}

	internal static int InterlockedIncrement(int* p)
	{
		return Interlocked.Increment(ref *p);
	}

	internal static void VariantInit(tagVARIANT* p)
	{
		*(short*)p = 0;
	}

	internal static int VariantClear(tagVARIANT* p)
	{
		if (*(short*)p == 8)
		{
			SysFreeString(*(char**)((byte*)p + 8));
		}
		*(short*)p = 0;
		return 0;
	}

	internal static void _com_issue_error(int hr)
	{
		throw new COMException(null, hr);
	}

	internal static void AfxThrowInvalidArgException()
	{
		throw new ArgumentException();
	}

	internal static string GetString(ATL.NativeSlot* p)
	{
		return new string(*(sbyte**)p);
	}

	internal static void SetString(ATL.NativeSlot* p, string text)
	{
		DestroyString(p);
		*(sbyte**)p = (sbyte*)Marshal.StringToHGlobalAnsi(text);
	}

	internal static void CopyString(ATL.NativeSlot* target, ATL.NativeSlot* source)
	{
		*(sbyte**)target = null;
		SetString(target, GetString(source));
	}

	internal static void DestroyString(ATL.NativeSlot* p)
	{
		Marshal.FreeHGlobal(*(IntPtr*)p);
		*(sbyte**)p = null;
	}

	internal static sbyte* GetTextBuffer(ATL.TextSource* p)
	{
		return *(sbyte**)p;
	}

	internal static int CompareText(ATL.NativeSlot* p, sbyte* s)
	{
		return string.CompareOrdinal(GetString(p), new string(s));
	}

	internal static int CreateDirectoryA(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
	{
		string path = new string(lpPathName);
		if (Directory.Exists(path))
		{
			return 0;
		}
		Directory.CreateDirectory(path);
		return 1;
	}

	internal static void ExitProcess(uint uExitCode)
	{
		Console.Out.Flush();
		Environment.Exit((int)uExitCode);
	}
}
