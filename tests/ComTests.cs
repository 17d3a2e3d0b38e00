/*
 * Tests Module1's COM helpers through raw pointers into structs built by hand on the stack or with
 * @new. Each test reads fields at fixed offsets to check reference-counted _bstr_t data, 16-byte
 * VARIANTs, _com_error codes, XML holders, CString copies, CString arrays and directory creation.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ATL;
using Xunit;
using static Module1;

public unsafe class ComTests
{
	/// <summary>
	/// Shared ANSI buffer holding "report"; Text + 1 points at the suffix "eport".
	/// </summary>
	private static readonly sbyte* Text = (sbyte*)Marshal.StringToHGlobalAnsi("report");

	[Fact]
	public void BstrAndVariantHoldTheirValuesAndComErrorRebasesItsCode()
	{
		_bstr_t first, second;
		sbyte* ansi = GetBstrAnsi(ConstructBstr(&first, Text));
		_bstr_t.CopyFrom(&second, &first);
		// The reference count is the int 8 bytes into the shared data block, so it reads 2 once
		// second shares first's data.
		int* count = (int*)(*(byte**)&first + 8);
		Assert.True(new string(ansi) == "report" && GetBstrAnsi(&second) == ansi && *count == 2);
		_bstr_t.Release(&first);
		// Releasing first nulls its pointer and drops the count to 1, and releasing the data
		// through second then returns 0.
		Assert.True(*(void**)&first == null && *count == 1 && ReleaseBstrData(*(_bstr_t.Data_t**)&second) == 0);
		// Eight shorts give a VARIANT's 16 bytes: v[0] is the type tag and v[4] starts the value
		// at byte 8.
		short* v = stackalloc short[8];
		AssignVariant(ConstructVariant((_variant_t*)v, true), 5);
		// 11 is VT_BOOL and -1 is VARIANT_TRUE, so the boolean variant keeps its type when it is
		// assigned 5.
		Assert.True(v[0] == 11 && v[4] == -1);
		AssignVariant(AssignVariant(ConstructVariant((_variant_t*)v, Text), 7), 9);
		Assert.True(v[0] == 2 && v[4] == 9);
		AssignVariant((_variant_t*)v, Text);
		Assert.Equal("report", Marshal.PtrToStringBSTR(*(IntPtr*)(v + 4)));
		ClearVariant((_variant_t*)v);
		// These are two _com_error images of two ints each, with the code in the second int:
		// 0x80040205 reads back as 5, and 0x80004005 reads back as 0.
		int* error = stackalloc int[] { 0, unchecked((int)0x80040205), 0, unchecked((int)0x80004005) };
		Assert.True(v[0] == 0 && *(short*)ConstructVariant((_variant_t*)(v + 1)) == 0 && GetComErrorCode((_com_error*)error) == 5 && GetComErrorCode((_com_error*)(error + 2)) == 0);
	}

	[Fact]
	public void XmlSmartPointersRaiseEPointerOnNull()
	{
		void** slot = (void**)@new(4u);
		foreach (Action call in new Action[] { () => GetNodePointer((MsxmlNodeHolder*)slot), () => GetDocumentPointer((DocumentHolder*)slot),
			() => HasNodeList((NodeListHolder*)slot, 1), () => ClearElement((ElementHolder*)slot, 1), () => ClearDocument((DocumentHolder*)slot, 1) })
		{
			Assert.Equal(-2147467261, Assert.Throws<COMException>(call).ErrorCode);
		}
		*slot = slot;
		// Pointing the slot at itself makes it non-null, so the holders return it; after
		// ClearElement with 0, the list check fails.
		Assert.True(HasNodeList((NodeListHolder*)slot, 0) && GetNodePointer((MsxmlNodeHolder*)slot) == slot && !HasNodeList((NodeListHolder*)ClearElement((ElementHolder*)slot, 0), 0));
	}

	[Fact]
	public void CStringsCompareCopyAndResetArraysBoundTheirElementsAndDirectoriesAreMadeOnce()
	{
		CStringT first, second;
		*(void**)&first = null;
		SetString(&first, "report");
		CStringT.CopyFrom(&second, &first);
		Assert.True(StringEquals(&first, &second) && StringEquals(&second, Text) && StringNotEquals(&first, Text + 1) && *(void**)&first != *(void**)&second);
		CStringT.Reset(&second);
		// This CStringArray image has data at 4096 and a count of 3, so item 2 is at 4096 + 2 * 4
		// = 4104, while indexes 3 and -1 are out of range.
		int* array = stackalloc int[] { 0, 4096, 3 };
		Assert.True(*(void**)&second == null && GetArrayCount((CStringArray*)array) == 3 && GetArrayItemAddress((CStringArray*)array, 2) == (CStringT*)4104);
		Assert.Throws<ArgumentException>(() => GetArrayItemAddress((CStringArray*)array, 3));
		Assert.Throws<ArgumentException>(() => GetArrayItemAddress((CStringArray*)array, -1));
		sbyte* path = (sbyte*)Marshal.StringToHGlobalAnsi(Path.GetTempPath() + Guid.NewGuid());
		// The temp path is new, so the first call creates it and returns 1, and the second returns
		// 0.
		Assert.True(CreateDirectory(path, null) == 1 && CreateDirectory(path, null) == 0);
	}
}
