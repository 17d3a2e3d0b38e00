// Stand-in for the Win32, MFC, ATL, comutil and MSXML types the program uses, in their 32-bit layouts.
using System.Runtime.InteropServices;

/// <summary>Win32's window handle.</summary>
internal struct HWND__
{
}

/// <summary>Win32's device-context handle.</summary>
internal struct HDC__
{
}

/// <summary>Win32's brush handle.</summary>
internal struct HBRUSH__
{
}

/// <summary>Win32's icon handle.</summary>
internal struct HICON__
{
}

/// <summary>Win32's bitmap handle.</summary>
internal struct HBITMAP__
{
}

/// <summary>Win32's region handle.</summary>
internal struct HRGN__
{
}

/// <summary>Win32's module handle.</summary>
internal struct HINSTANCE__
{
}

/// <summary>Win32's notification header: sender, its id and the code.</summary>
internal unsafe struct tagNMHDR
{
	public HWND__* hwndFrom;
	public uint idFrom;
	public int code;
}

/// <summary>Win32's queued message.</summary>
internal unsafe struct tagMSG
{
	public HWND__* hwnd;
	public uint message;
	public uint wParam;
	public int lParam;
}

/// <summary>Win32's BITMAP, as GetObjectA fills it.</summary>
internal unsafe struct tagBITMAP
{
	public int bmType;
	public int bmWidth;
	public int bmHeight;
	public int bmWidthBytes;
	public ushort bmPlanes;
	public ushort bmBitsPixel;
	public void* bmBits;
}

/// <summary>Win32's CREATESTRUCTA.</summary>
internal struct tagCREATESTRUCTA
{
}

/// <summary>Win32's SECURITY_ATTRIBUTES.</summary>
internal struct _SECURITY_ATTRIBUTES
{
}

/// <summary>OLE's VARIANT: the type at offset 0, the value at 8.</summary>
internal struct tagVARIANT
{
}

/// <summary>comutil's _variant_t, a VARIANT.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _variant_t
{
}

/// <summary>comutil's _com_error: its HRESULT at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _com_error
{
}

/// <summary>MFC's CObject.</summary>
internal struct CObject
{
}

/// <summary>MFC's CDumpContext.</summary>
internal struct CDumpContext
{
}

/// <summary>MFC's CArchive.</summary>
internal struct CArchive
{
}

/// <summary>MFC's CRuntimeClass.</summary>
internal struct CRuntimeClass
{
}

/// <summary>MFC's message map: an index into the stand-in's table of maps.</summary>
internal struct AFX_MSGMAP
{
}

/// <summary>MFC's CDataExchange: the direction and the dialog.</summary>
internal unsafe struct CDataExchange
{
	public int m_bSaveAndValidate;
	public CWnd* m_pDlgWnd;
}

/// <summary>MFC's CWnd: the class table at offset 0, the window handle at 32.</summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct CWnd
{
}

/// <summary>MFC's CDialog: its template id at offset 88, its parent at 104.</summary>
internal struct CDialog
{
}

/// <summary>MFC's CComboBox.</summary>
internal struct CComboBox
{
}

/// <summary>MFC's CWinApp.</summary>
internal struct CWinApp
{
}

/// <summary>MFC's CDC: the device context at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CDC
{
}

/// <summary>MFC's CGdiObject: the handle at offset 4.</summary>
internal struct CGdiObject
{
}

/// <summary>MFC's CBitmap, a CGdiObject.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CBitmap
{
}

/// <summary>MFC's CStringArray: the buffer at offset 4, the count at 8.</summary>
internal struct CStringArray
{
}

/// <summary>comutil's smart pointer to an IXMLDOMNode.</summary>
internal struct MsxmlNodeHolder
{
}

/// <summary>comutil's smart pointer to an IXMLDOMNodeList.</summary>
internal struct NodeListHolder
{
}

/// <summary>comutil's smart pointer to an IXMLDOMNamedNodeMap.</summary>
internal struct AttrMapHolder
{
}

/// <summary>comutil's smart pointer to an IXMLDOMElement.</summary>
internal struct ElementHolder
{
}

/// <summary>comutil's smart pointer to an IXMLDOMDocument2.</summary>
internal struct DocumentHolder
{
}

namespace ATL
{
	/// <summary>ATL's CTime: seconds since 1970.</summary>
	internal struct CTime
	{
		public long m_time;
	}

	/// <summary>ATL's CSimpleStringT, the base of CString: a pointer to its characters.</summary>
		internal struct TextSource
	{
	}
}

namespace MSXML2
{
	/// <summary>MSXML's IXMLDOMNode.</summary>
	internal struct IXMLDOMNode
	{
	}

	/// <summary>MSXML's IXMLDOMNodeList.</summary>
	internal struct IXMLDOMNodeList
	{
	}

	/// <summary>MSXML's IXMLDOMNamedNodeMap.</summary>
	internal struct IXMLDOMNamedNodeMap
	{
	}

	/// <summary>MSXML's IXMLDOMElement.</summary>
	internal struct IXMLDOMElement
	{
	}

	/// <summary>MSXML's IXMLDOMDocument2.</summary>
	internal struct IXMLDOMDocument2
	{
	}
}
