// Stand-in: the Win32, MFC, ATL, comutil and MSXML types the program uses.

/// <summary>Win32's HWND.</summary>
internal struct HWND__
{
}

/// <summary>Win32's HDC.</summary>
internal struct HDC__
{
}

/// <summary>Win32's HBRUSH.</summary>
internal struct HBRUSH__
{
}

/// <summary>Win32's HICON.</summary>
internal struct HICON__
{
}

/// <summary>Win32's HBITMAP.</summary>
internal struct HBITMAP__
{
}

/// <summary>Win32's HRGN.</summary>
internal struct HRGN__
{
}

/// <summary>Win32's NMHDR.</summary>
internal unsafe struct tagNMHDR
{
	public HWND__* hwndFrom;
	public uint idFrom;
	public int code;
}

/// <summary>Win32's MSG.</summary>
internal unsafe struct tagMSG
{
	public HWND__* hwnd;
	public uint message, wParam;
	public int lParam;
}

/// <summary>Win32's BITMAP.</summary>
internal unsafe struct tagBITMAP
{
	public int bmType, bmWidth, bmHeight, bmWidthBytes;
	public ushort bmPlanes, bmBitsPixel;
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

/// <summary>OLE's VARIANT.</summary>
internal struct tagVARIANT
{
}

/// <summary>comutil's _variant_t.</summary>
internal struct _variant_t
{
}

/// <summary>comutil's _com_error.</summary>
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

/// <summary>MFC's message map.</summary>
internal struct AFX_MSGMAP
{
}

/// <summary>MFC's CDataExchange.</summary>
internal unsafe struct CDataExchange
{
	public int m_bSaveAndValidate;
	public CWnd* m_pDlgWnd;
}

/// <summary>MFC's CWnd.</summary>
internal struct CWnd
{
}

/// <summary>MFC's CDialog.</summary>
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

/// <summary>MFC's CDC.</summary>
internal struct CDC
{
}

/// <summary>MFC's CGdiObject.</summary>
internal struct CGdiObject
{
}

/// <summary>MFC's CBitmap.</summary>
internal struct CBitmap
{
}

/// <summary>MFC's CStringArray.</summary>
internal struct CStringArray
{
}

/// <summary>comutil's IXMLDOMNodePtr.</summary>
internal struct MsxmlNodeHolder
{
}

/// <summary>comutil's IXMLDOMNodeListPtr.</summary>
internal struct NodeListHolder
{
}

/// <summary>comutil's IXMLDOMNamedNodeMapPtr.</summary>
internal struct AttrMapHolder
{
}

/// <summary>comutil's IXMLDOMElementPtr.</summary>
internal struct ElementHolder
{
}

/// <summary>comutil's IXMLDOMDocument2Ptr.</summary>
internal struct DocumentHolder
{
}

namespace ATL
{
	/// <summary>ATL's CTime.</summary>
	internal struct CTime
	{
		public long m_time;
	}

	/// <summary>ATL's CSimpleStringT.</summary>
	internal struct CSimpleStringT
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
