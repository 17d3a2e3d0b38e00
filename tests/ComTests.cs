using System;
using System.IO;
using System.Runtime.InteropServices;
using ATL;
using NativeInterop;
using Xunit;
using static Module1;

public unsafe class ComTests
{
	private static readonly sbyte* Text = (sbyte*)Marshal.StringToHGlobalAnsi("report");

	[Fact]
	public void BstrCachesItsAnsiCopyAndSharesItsBlockUntilTheLastRelease()
	{
		NativeValue first, second;
		ConstructBstr(&first, Text);
		Assert.True(GetBstrAnsi(&first) == GetBstrAnsi(&first) && new string(GetBstrAnsi(&first)) == "report");
		NativeValue.CopyFrom(&second, &first);
		int* count = (int*)(*(byte**)&second + 8);
		Assert.True(*(void**)&first == *(void**)&second && *count == 2);
		NativeValue.Release(&first);
		Assert.True(*(void**)&first == null && *count == 1);
		Assert.Equal(0u, ReleaseBstrData(*(NativeValue.Data_t**)&second));
	}

	[Fact]
	public void VariantHoldsTextBoolOrShortAndComErrorRebasesItsCode()
	{
		_variant_t v;
		short* type = (short*)&v, value = type + 4;
		ConstructVariant(&v, true);
		AssignVariant(&v, 5);
		Assert.Equal(new short[] { 11, -1 }, new[] { *type, *value });
		ConstructVariant(&v, Text);
		Assert.Equal("report", Marshal.PtrToStringBSTR(*(IntPtr*)value));
		AssignVariant(&v, 7);
		AssignVariant(&v, 9);
		Assert.Equal(new short[] { 2, 9 }, new[] { *type, *value });
		AssignVariant(&v, Text);
		ClearVariant(&v);
		ConstructVariant(&v);
		Assert.Equal(0, *type);
		int* error = stackalloc int[] { 0, unchecked((int)0x80040205), 0, 0 };
		Assert.Equal(5, GetComErrorCode((_com_error*)error));
		error[1] = unchecked((int)0x80004005);
		Assert.Equal(0, GetComErrorCode((_com_error*)error));
	}

	[Fact]
	public void XmlSmartPointersRaiseEPointerOnNull()
	{
		void** slot = (void**)@new(4u);
		foreach (Action call in new Action[] { () => GetNodePointer((MsxmlNodeHolder*)slot), () => GetNodeListPointer((NodeListHolder*)slot), () => GetAttrMapPointer((AttrMapHolder*)slot),
			() => GetElementPointer((ElementHolder*)slot), () => GetDocumentPointer((DocumentHolder*)slot), () => HasNodeList((NodeListHolder*)slot, 1),
			() => ClearElement((ElementHolder*)slot, 1), () => ClearDocument((DocumentHolder*)slot, 1) })
		{
			Assert.Equal(unchecked((int)0x80004003), Assert.Throws<COMException>(call).ErrorCode);
		}
		*slot = slot;
		Assert.True(HasNodeList((NodeListHolder*)slot, 0) && GetNodePointer((MsxmlNodeHolder*)slot) == slot);
		ClearElement((ElementHolder*)slot, 0);
		Assert.False(HasNodeList((NodeListHolder*)slot, 0));
	}

	[Fact]
	public void CStringAndCStringArrayCompareCopyResetAndBoundTheirElements()
	{
		NativeSlot first, second;
		*(void**)&first = null;
		SetString(&first, "report");
		NativeSlot.CopyFrom(&second, &first);
		Assert.True(StringEquals(&first, &second) && StringEquals(&second, Text) && *(void**)&first != *(void**)&second);
		Assert.True(StringNotEquals(&first, (sbyte*)Marshal.StringToHGlobalAnsi("other")));
		NativeSlot.Reset(&second);
		Assert.True(*(void**)&second == null);
		int* array = stackalloc int[] { 0, 4096, 3 };
		Assert.True(GetArrayCount((CStringArray*)array) == 3 && GetArrayItemAddress((CStringArray*)array, 2) == (NativeSlot*)4104);
		Assert.Throws<ArgumentException>(() => GetArrayItemAddress((CStringArray*)array, 3));
		Assert.Throws<ArgumentException>(() => GetArrayItemAddress((CStringArray*)array, -1));
	}

	[Fact]
	public void CreateDirectoryMakesTheDirectoryOnce()
	{
		string path = Path.GetTempPath() + Guid.NewGuid();
		sbyte* name = (sbyte*)Marshal.StringToHGlobalAnsi(path);
		Assert.Equal(new[] { 1, 0 }, new[] { CreateDirectory(name, null), CreateDirectory(name, null) });
		Assert.True(Directory.Exists(path));
	}
}
