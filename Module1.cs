internal unsafe partial class Module1
{
	/// <summary>
	/// CWnd keeps its HWND at this byte offset. The window-handle reads below use it, together with
	/// the literal offset 32 in SetPressedState's parent lookup.
	/// </summary>
	private const int WindowHandleOffset = 32;
	/// <summary>
	/// CDC keeps its output HDC at this byte offset. StretchCopy and BlockCopy read both the target
	/// and source handles from here.
	/// </summary>
	private const int DcHandleOffset = 4;
	private const uint BackgroundColor = 16250871u;
	private const int InvalidPointerError = -2147467261;
	private const int OutOfMemoryError = -2147024882;

	/// <summary>
	/// Created on first use and then shared by all three CtlColor handlers, so every dialog paints
	/// with the same brush object.
	/// </summary>
	private static HBRUSH__* backgroundBrush;

	private static HBRUSH__* GetBackgroundBrush()
	{
		if (backgroundBrush == null)
		{
			backgroundBrush = CreateSolidBrush(BackgroundColor);
		}
		return backgroundBrush;
	}

	/// <summary>
	/// Allocates a 12-byte block: the wide string at offset 0, a cached ANSI copy at 4 (starting
	/// null) and a reference count at 8 (starting at 1). If the conversion throws, the block is
	/// freed before rethrowing. If the allocation fails, the holder is still set to null, and then
	/// an out-of-memory COM error is raised.
	/// </summary>
	internal static _bstr_t* ConstructBstr(_bstr_t* p, sbyte* s)
	{
		_bstr_t.Data_t* data = (_bstr_t.Data_t*)@new(12u);
		if (data != null)
		{
			try
			{
				*(sbyte**)((byte*)data + 4) = null;
				*(int*)((byte*)data + 8) = 1;
				*(char**)data = ConvertToBstr(s);
			}
			catch
			{
				delete(data);
				throw;
			}
		}
		*(_bstr_t.Data_t**)p = data;
		if (data == null)
		{
			_com_issue_error(OutOfMemoryError);
		}
		return p;
	}

	/// <summary>
	/// Drops this holder's reference through ReleaseBstrData. It then nulls the holder, so calling
	/// this a second time does nothing.
	/// </summary>
	internal static void ReleaseBstr(_bstr_t* p)
	{
		_bstr_t.Data_t* data = *(_bstr_t.Data_t**)p;
		if (data != null)
		{
			ReleaseBstrData(data);
			*(_bstr_t.Data_t**)p = null;
		}
	}

	/// <summary>
	/// Builds the ANSI form only on the first request and caches it at offset 4. Later calls return
	/// the same buffer, which ReleaseBstrData frees.
	/// </summary>
	internal static sbyte* GetBstrAnsi(_bstr_t* p)
	{
		_bstr_t.Data_t* data = *(_bstr_t.Data_t**)p;
		if (data == null)
		{
			return null;
		}
		sbyte** ansi = (sbyte**)((byte*)data + 4);
		if (*ansi == null)
		{
			*ansi = ConvertToAnsi(*(char**)data);
		}
		return *ansi;
	}

	/// <summary>
	/// Decrements the count at offset 8 atomically. When it reaches zero, this frees the wide
	/// string with SysFreeString, the cached ANSI copy with DeleteArray, and then the block. The
	/// returned count lets callers tell whether the data is gone.
	/// </summary>
	internal static uint ReleaseBstrData(_bstr_t.Data_t* p)
	{
		uint count = (uint)InterlockedDecrement((int*)((byte*)p + 8));
		if (count == 0u && p != null)
		{
			char* wide = *(char**)p;
			if (wide != null)
			{
				SysFreeString(wide);
			}
			sbyte* ansi = *(sbyte**)((byte*)p + 4);
			if (ansi != null)
			{
				DeleteArray(ansi);
			}
			delete(p);
		}
		return count;
	}

	/// <summary>
	/// Writes VT_BSTR (8) as the type and stores the converted string in the value slot at offset
	/// 8.
	/// </summary>
	internal static _variant_t* ConstructVariant(_variant_t* p, sbyte* pSrc)
	{
		*(short*)p = 8;
		*(char**)((byte*)p + 8) = ConvertToBstr(pSrc);
		return p;
	}

	/// <summary>
	/// Writes VT_BOOL (11) and stores VARIANT_TRUE (-1) or VARIANT_FALSE (0), as VARIANT booleans
	/// require.
	/// </summary>
	internal static _variant_t* ConstructVariant(_variant_t* p, bool boolSrc)
	{
		*(short*)p = 11;
		*(short*)((byte*)p + 8) = (short)(boolSrc ? -1 : 0);
		return p;
	}

	/// <summary>
	/// If the variant is already VT_I2 (2) or VT_BOOL (11), the value is overwritten in place and
	/// the type is kept. For example, assigning 5 to a VT_BOOL variant leaves it VT_BOOL holding
	/// -1. Any other type is cleared first and then becomes VT_I2.
	/// </summary>
	internal static _variant_t* AssignVariant(_variant_t* p, short sSrc)
	{
		ushort type = *(ushort*)p;
		if (type == 2)
		{
			*(short*)((byte*)p + 8) = sSrc;
		}
		else if (type == 11)
		{
			*(short*)((byte*)p + 8) = (short)(sSrc != 0 ? -1 : 0);
		}
		else
		{
			// Clearing releases whatever the old value owned, such as a BSTR, before the slot is
			// reused. A failing HRESULT is raised as a COM error.
			int hr = VariantClear((tagVARIANT*)p);
			if (hr < 0)
			{
				_com_issue_error(hr);
			}
			*(short*)p = 2;
			*(short*)((byte*)p + 8) = sSrc;
		}
		return p;
	}

	internal static void ClearVariant(_variant_t* p)
	{
		VariantClear((tagVARIANT*)p);
	}

	internal static CRuntimeClass* GetReportControlBaseClass()
	{
		return GetControlClass();
	}

	internal static void DestroyReportControl(CMiroria1* p)
	{
		DestroyWndObject((CWnd*)p);
	}

	internal static void EnterpriseDoDataExchange(EnterpriseRpt* p, CDataExchange* pDX)
	{
		// Binds each dialog control ID to the member object at the given byte offset. The control
		// at 136 is the one ShowDialogIfHidden later drives.
		DDX_DateTimeCtrl(pDX, 1003, (ATL.CTime*)((byte*)p + 128));
		DDX_Control(pDX, 1011, (CWnd*)((byte*)p + 136));
		DDX_Control(pDX, 1012, (CWnd*)((byte*)p + 224));
		DDX_Control(pDX, 1008, (CWnd*)((byte*)p + 504));
		DDX_Control(pDX, 1013, (CWnd*)((byte*)p + 784));
		DDX_Control(pDX, 1004, (CWnd*)((byte*)p + 868));
		DDX_Control(pDX, 1015, (CWnd*)((byte*)p + 952));
	}

	internal static AFX_MSGMAP* EnterpriseGetMessageMap(EnterpriseRpt* p)
	{
		return EnterpriseMessageMap();
	}

	internal static void EnterpriseEmptyHandler(EnterpriseRpt* p)
	{
	}

	internal static void CloseDialog(EnterpriseRpt* p)
	{
		DialogOnOk((CDialog*)p);
	}

	/// <summary>
	/// Offset 220 holds a day offset: 0 here, with -6, -29 and -364 in the other range buttons.
	/// After storing it, each button refreshes from the database when IsDBEnabled is nonzero and
	/// from files otherwise.
	/// </summary>
	internal static void ShowToday(EnterpriseRpt* p)
	{
		*(int*)((byte*)p + 220) = 0;
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
	}

	internal static void ShowLastWeek(EnterpriseRpt* p)
	{
		*(int*)((byte*)p + 220) = -6;
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
	}

	internal static void ShowLastMonth(EnterpriseRpt* p)
	{
		*(int*)((byte*)p + 220) = -29;
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
	}

	internal static void ShowLastYear(EnterpriseRpt* p)
	{
		*(int*)((byte*)p + 220) = -364;
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
	}

	/// <summary>
	/// Only refreshes and leaves offset 220 alone, so the range last picked by a Show button stays
	/// in effect for the new date.
	/// </summary>
	internal static void OnEnterpriseDateChanged(EnterpriseRpt* p, tagNMHDR* pNMHDR, int* pResult)
	{
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
		*pResult = 0;
	}

	internal static void OnEnterpriseDateClosed(EnterpriseRpt* p, tagNMHDR* pNMHDR, int* pResult)
	{
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
		*pResult = 0;
	}

	internal static HBRUSH__* EnterpriseCtlColor(EnterpriseRpt* p, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		// The base handler runs, but its brush is discarded. Setting background mode 1
		// (TRANSPARENT) lets text draw over the shared brush that is returned.
		WndOnCtlColor((CWnd*)p, pDC, pWnd, nCtlColor);
		HBRUSH__* brush = GetBackgroundBrush();
		SetDcBackgroundMode(pDC, 1);
		return brush;
	}

	internal static void EnterpriseRefresh(EnterpriseRpt* p)
	{
		if (IsDBEnabled() != 0)
		{
			RefreshFromDatabase(p);
		}
		else
		{
			RefreshFromFiles(p);
		}
	}

	internal static void ShowDialogIfHidden(EnterpriseRpt* p)
	{
		// The HWND at offset 984 is tested for visibility. The control at 136 is called only while
		// that window is hidden.
		if (IsWindowVisible(*(HWND__**)((byte*)p + 984)) == 0)
		{
			CallReportControl((CWnd*)((byte*)p + 136), 2, 1, 0, 0, 0);
		}
	}

	internal static bool StringEquals(ATL.CStringT* str1, sbyte* psz2)
	{
		return CompareText(str1, psz2) == 0;
	}

	internal static bool StringNotEquals(ATL.CStringT* str1, sbyte* psz2)
	{
		return CompareText(str1, psz2) != 0;
	}

	internal static bool StringEquals(ATL.CStringT* str1, ATL.CStringT* str2)
	{
		return CompareText(str1, GetTextBuffer((ATL.CSimpleStringT*)str2)) == 0;
	}

	/// <summary>
	/// Each Get*Pointer accessor raises E_POINTER through _com_issue_error when its holder is
	/// empty, instead of returning null.
	/// </summary>
	internal static MSXML2.IXMLDOMNode* GetNodePointer(MsxmlNodeHolder* p)
	{
		if (*(MSXML2.IXMLDOMNode**)p == null)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(MSXML2.IXMLDOMNode**)p;
	}

	internal static NodeListHolder* ClearNodeList(NodeListHolder* p)
	{
		*(void**)p = null;
		return p;
	}

	internal static MSXML2.IXMLDOMNodeList* GetNodeListPointer(NodeListHolder* p)
	{
		if (*(MSXML2.IXMLDOMNodeList**)p == null)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(MSXML2.IXMLDOMNodeList**)p;
	}

	/// <summary>
	/// A nonzero nullValue raises E_POINTER. The result only reports whether the holder currently
	/// holds a list.
	/// </summary>
	internal static bool HasNodeList(NodeListHolder* p, int nullValue)
	{
		if (nullValue != 0)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(void**)p != null;
	}

	internal static MSXML2.IXMLDOMNamedNodeMap* GetAttrMapPointer(AttrMapHolder* p)
	{
		if (*(MSXML2.IXMLDOMNamedNodeMap**)p == null)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(MSXML2.IXMLDOMNamedNodeMap**)p;
	}

	/// <summary>
	/// The holder is nulled before the nullValue check, so it is already empty if the error is
	/// raised.
	/// </summary>
	internal static ElementHolder* ClearElement(ElementHolder* p, int nullValue)
	{
		*(void**)p = null;
		if (nullValue != 0)
		{
			_com_issue_error(InvalidPointerError);
		}
		return p;
	}

	internal static MSXML2.IXMLDOMElement* GetElementPointer(ElementHolder* p)
	{
		if (*(MSXML2.IXMLDOMElement**)p == null)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(MSXML2.IXMLDOMElement**)p;
	}

	internal static DocumentHolder* ClearDocument(DocumentHolder* p, int nullValue)
	{
		*(void**)p = null;
		if (nullValue != 0)
		{
			_com_issue_error(InvalidPointerError);
		}
		return p;
	}

	internal static MSXML2.IXMLDOMDocument2* GetDocumentPointer(DocumentHolder* p)
	{
		if (*(MSXML2.IXMLDOMDocument2**)p == null)
		{
			_com_issue_error(InvalidPointerError);
		}
		return *(MSXML2.IXMLDOMDocument2**)p;
	}

	internal static int CreateDialog(CDialog* p, uint nIDTemplate, CWnd* pParentWnd)
	{
		// Casting the template ID through ushort packs it into a pointer in the MAKEINTRESOURCE
		// form, so the string-template overload loads it by number.
		return CreateDialog(p, (sbyte*)(ushort)nIDTemplate, pParentWnd);
	}

	internal static void EnableWindowOn(CWnd* p)
	{
		EnableWindow(*(HWND__**)((byte*)p + WindowHandleOffset), 1);
	}

	internal static void DisableWindowOn(CWnd* p)
	{
		EnableWindow(*(HWND__**)((byte*)p + WindowHandleOffset), 0);
	}

	internal static void DumpObject(CObject* p, CDumpContext* dc)
	{
	}

	internal static void AssertObjectValid(CObject* p)
	{
	}

	internal static void SerializeObject(CObject* p, CArchive* ar)
	{
	}

	internal static ATL.CStringT* GetArrayItemAddress(CStringArray* p, int nIndex)
	{
		// The count is read from offset 8 and the element storage from the pointer at offset 4,
		// with 4 bytes per element. For example, index 2 returns storage + 8. A negative index, or
		// one that is at least the count, throws.
		if (nIndex >= 0 && nIndex < *(int*)((byte*)p + 8))
		{
			return (ATL.CStringT*)(*(byte**)((byte*)p + 4) + nIndex * 4);
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal static int GetArrayCount(CStringArray* p)
	{
		return *(int*)((byte*)p + 8);
	}

	internal static int GetComboItemCount(CComboBox* p)
	{
		// Message 326 is CB_GETCOUNT, which returns the number of items in the combo box.
		return SendMessageA(*(HWND__**)((byte*)p + WindowHandleOffset), 326u, 0u, 0);
	}

	internal static void WndDoDataExchange(CWnd* p, CDataExchange* pDX)
	{
	}

	internal static void FreeMemory(void* p)
	{
		delete(p);
	}

	internal static CRuntimeClass* GetBrowserBaseClass()
	{
		return GetWindowClass();
	}

	internal static void DestroyBrowser(CWebBrowser2* p)
	{
		DestroyWndObject((CWnd*)p);
	}

	/// <summary>
	/// DDX_Text copies between edit control 1009 and the string at offset 116, in whichever
	/// direction pDX specifies.
	/// </summary>
	internal static void MessageDoDataExchange(MessageDlg* p, CDataExchange* pDX)
	{
		DDX_Text(pDX, 1009, (ATL.CStringT*)((byte*)p + 116));
	}

	internal static AFX_MSGMAP* MessageGetMessageMap(MessageDlg* p)
	{
		return MessageMessageMap();
	}

	internal static HBRUSH__* MessageCtlColor(MessageDlg* p, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		WndOnCtlColor((CWnd*)p, pDC, pWnd, nCtlColor);
		HBRUSH__* brush = GetBackgroundBrush();
		SetDcBackgroundMode(pDC, 1);
		return brush;
	}

	internal static AFX_MSGMAP* AppGetMessageMap(CReportViewApp* p)
	{
		return AppMessageMap();
	}

	internal static void DestroyApp(CReportViewApp* p)
	{
		DestroyWinApp((CWinApp*)p);
	}

	internal static _bstr_t* ConstructBstr(_bstr_t* p)
	{
		*(_bstr_t.Data_t**)p = null;
		return p;
	}

	internal static _variant_t* ConstructVariant(_variant_t* p)
	{
		VariantInit((tagVARIANT*)p);
		return p;
	}

	internal static _variant_t* AssignVariant(_variant_t* p, sbyte* pSrc)
	{
		int hr = VariantClear((tagVARIANT*)p);
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
		*(short*)p = 8;
		*(char**)((byte*)p + 8) = ConvertToBstr(pSrc);
		return p;
	}

	/// <summary>
	/// Subtracting 0x80040200 (by adding its wraparound) maps HRESULTs in the 0x80040200–0x8004FFFF
	/// range onto 0–65023. For example, hr 0x80040205 (-2147220987) gives 5. Any other HRESULT
	/// wraps past 65023, and 0 is returned.
	/// </summary>
	internal static ushort GetComErrorCode(_com_error* p)
	{
		int hr = *(int*)((byte*)p + 4);
		uint code = unchecked((uint)(hr + 2147220992));
		if (code <= 65023u)
		{
			return (ushort)code;
		}
		return 0;
	}

	/// <summary>
	/// Binds the report dialog's control IDs to member objects by byte offset. Date control 1003 is
	/// exchanged with the CTime at offset 1400.
	/// </summary>
	internal static void ReportDoDataExchange(CReportViewDlg* p, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1008, (CWnd*)((byte*)p + 392));
		DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 672));
		DDX_Control(pDX, 1000, (CWnd*)((byte*)p + 952));
		DDX_Control(pDX, 1004, (CWnd*)((byte*)p + 1232));
		DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 1316));
		DDX_DateTimeCtrl(pDX, 1003, (ATL.CTime*)((byte*)p + 1400));
	}

	internal static AFX_MSGMAP* ReportGetMessageMap(CReportViewDlg* p)
	{
		return ReportMessageMap();
	}

	internal static void OnSysCommand(CReportViewDlg* p, uint nID, int lParam)
	{
		// Masking with 65520 drops the low 4 bits that Windows reserves in nID. Value 61456 is
		// SC_MOVE, so move requests are swallowed and every other system command gets default
		// handling.
		if ((nID & 65520u) != 61456u)
		{
			CallDefaultProc((CWnd*)p);
		}
	}

	/// <summary>
	/// Returns the icon stored at offset 1408 for Windows to show while the minimized window is
	/// dragged.
	/// </summary>
	internal static HICON__* QueryDragIcon(CReportViewDlg* p)
	{
		return *(HICON__**)((byte*)p + 1408);
	}

	/// <summary>
	/// Each SetStatus handler writes its number, 1 to 4, into offset 388 before RefreshReport, so
	/// the refresh runs with the new value.
	/// </summary>
	internal static void SetStatusOne(CReportViewDlg* p)
	{
		*(int*)((byte*)p + 388) = 1;
		RefreshReport(p);
	}

	internal static void SetStatusThree(CReportViewDlg* p)
	{
		*(int*)((byte*)p + 388) = 3;
		RefreshReport(p);
	}

	internal static void SetStatusTwo(CReportViewDlg* p)
	{
		*(int*)((byte*)p + 388) = 2;
		RefreshReport(p);
	}

	internal static void SetStatusFour(CReportViewDlg* p)
	{
		*(int*)((byte*)p + 388) = 4;
		RefreshReport(p);
	}

	internal static HBRUSH__* ReportCtlColor(CReportViewDlg* p, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		WndOnCtlColor((CWnd*)p, pDC, pWnd, nCtlColor);
		HBRUSH__* brush = GetBackgroundBrush();
		SetDcBackgroundMode(pDC, 1);
		return brush;
	}

	/// <summary>
	/// ExitProcess does not return. Nothing after CleanupReport runs, and the process ends without
	/// normal dialog teardown.
	/// </summary>
	internal static void ExitAfterCleanup(CReportViewDlg* p)
	{
		CleanupReport(p);
		ExitProcess(0u);
	}

	internal static void OnReportDateChanged(CReportViewDlg* p, tagNMHDR* pNMHDR, int* pResult)
	{
		RefreshReport(p);
		*pResult = 0;
	}

	internal static void OnReportDateClosed(CReportViewDlg* p, tagNMHDR* pNMHDR, int* pResult)
	{
		RefreshReport(p);
		*pResult = 0;
	}

	internal static void ExitAfterCleanupAlt(CReportViewDlg* p)
	{
		CleanupReport(p);
		ExitProcess(0u);
	}

	internal static int ReportPreTranslateMessage(CReportViewDlg* p, tagMSG* pMsg)
	{
		// The message field follows the HWND in MSG. Returning 1 for 516 (WM_RBUTTONDOWN) and 517
		// (WM_RBUTTONUP) marks them handled, so right-clicks are never dispatched. All other
		// messages go to the default dialog translation.
		uint message = *(uint*)((byte*)pMsg + 4);
		switch (message)
		{
		case 516:
		case 517:
			return 1;
		}
		return DialogPreTranslateMessage((CDialog*)p, pMsg);
	}

	internal static DocumentHolder* ClearDocument(DocumentHolder* p)
	{
		*(void**)p = null;
		return p;
	}

	internal static int CreateDirectory(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
	{
		return CreateDirectoryA(lpPathName, lpSecurityAttributes);
	}

	internal static void VelbevelOutputDbgView(ATL.CStringT* str)
	{
		DestroyString(str);
	}

	internal static CRuntimeClass* GetSkinButtonBaseClass()
	{
		return GetWindowClass();
	}

	internal static AFX_MSGMAP* SkinButtonGetMessageMap(CxSkinButton* p)
	{
		return SkinButtonMessageMap();
	}

	internal static void InitSkinButtonState(CxSkinButton* p)
	{
		// -16 is GWL_STYLE, and the low byte of a button's style holds its type. Offset 88 ends up
		// as 2 when style bits 0 and 1 are both set (for example 3), 4 when bits 0 and 3 are set
		// (for example 9), and 0 otherwise, such as for a push button.
		uint style = (uint)(GetWindowLongA(*(HWND__**)((byte*)p + WindowHandleOffset), -16) & 255);
		*(int*)((byte*)p + 88) = (int)style;
		if ((style & 3u) == 3u)
		{
			*(int*)((byte*)p + 88) = 2;
		}
		else
		{
			*(int*)((byte*)p + 88) = (style & 9u) == 9u ? 4 : 0;
		}
		BasePreSubclassWindow((CWnd*)p);
		// Adding style 11 (BS_OWNERDRAW) makes Windows ask the button to paint itself rather than
		// drawing it natively.
		ModifyWindowStyle((CWnd*)p, 0u, 11u, 0u);
	}

	internal static int SkinEraseBackground(CxSkinButton* p, CDC* pDC)
	{
		// Returning nonzero tells Windows the background is already erased, so no default erase
		// paints under the skin.
		return 1;
	}

	internal static void LoadSkinBitmaps(CxSkinButton* p, uint normal, uint down, uint over, uint disabled, uint focus, uint mask, short drawmode, short border, short margin)
	{
		// Each bitmap slot is emptied first, so that LoadBitmapResource can attach a fresh handle
		// when the skin is loaded again.
		DeleteGdiObject((CGdiObject*)((byte*)p + 208));
		DeleteGdiObject((CGdiObject*)((byte*)p + 216));
		DeleteGdiObject((CGdiObject*)((byte*)p + 240));
		DeleteGdiObject((CGdiObject*)((byte*)p + 224));
		DeleteGdiObject((CGdiObject*)((byte*)p + 232));
		DeleteGdiObject((CGdiObject*)((byte*)p + 248));
		LoadBitmapResource(*(CBitmap**)((byte*)p + 256), normal);
		if (normal > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 208), normal);
		}
		if (down > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 216), down);
		}
		if (over > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 240), over);
		}
		if (focus > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 248), focus);
		}
		// With no disabled bitmap given, the normal bitmap is reused for the disabled state.
		if (disabled > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 224), disabled);
		}
		else if (normal > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 224), normal);
		}
		short mode;
		// The draw mode is clamped to 0–2 (for example 5 becomes 2 and -1 becomes 0), and a
		// negative margin becomes 0.
		if (drawmode < 2)
		{
			mode = drawmode < 0 ? (short)0 : drawmode;
		}
		else
		{
			mode = 2;
		}
		*(short*)((byte*)p + 276) = mode;
		*(int*)((byte*)p + 272) = border;
		*(short*)((byte*)p + 260) = margin < 0 ? (short)0 : margin;
		if (mask > 0u)
		{
			LoadBitmapResource((CBitmap*)((byte*)p + 232), mask);
			// Any region left from an earlier mask is deleted before offset 268 receives the new
			// one.
			void* oldRegion = *(void**)((byte*)p + 268);
			if (oldRegion != null)
			{
				DeleteObject(oldRegion);
			}
			CBitmap* maskBitmap = (CBitmap*)((byte*)p + 232);
			HBITMAP__* maskHandle = maskBitmap == null ? null : *(HBITMAP__**)((byte*)maskBitmap + 4);
			HRGN__* region = CreateRegionFromMask(p, maskHandle, 16777215u);
			*(HRGN__**)((byte*)p + 268) = region;
			if (region != null)
			{
				HWND__* hwnd = *(HWND__**)((byte*)p + WindowHandleOffset);
				// The window is clipped to the region built from the mask, with a redraw request.
				SetWindowRgn(hwnd, region, 1);
				SelectClipRgn((HDC__*)DcFromHandle(GetDC(hwnd)), region);
			}
			if (*(short*)((byte*)p + 276) == 0)
			{
				// In draw mode 0 the window is resized to the mask bitmap's size. Flags 6
				// (SWP_NOMOVE | SWP_NOZORDER) keep its position and Z order.
				SetWindowPosition((CWnd*)p, null, 0, 0, GetBitmapWidth(p, maskHandle), GetBitmapHeight(p, maskHandle), 6u);
			}
		}
	}

	/// <summary>
	/// Clears the flag at offset 92 and forces a full repaint, so the skin redraws in its non-hover
	/// look.
	/// </summary>
	internal static int OnMouseLeaveSkin(CxSkinButton* p, uint wParam, int lParam)
	{
		*(sbyte*)((byte*)p + 92) = 0;
		InvalidateRect(*(HWND__**)((byte*)p + WindowHandleOffset), null, 1);
		return 0;
	}

	internal static void OnKillFocusSkin(CxSkinButton* p, CWnd* pNewWnd)
	{
		// Capture is released only if this button holds it, and then the flag at offset 93 is
		// reset.
		if (GetCapture() == *(HWND__**)((byte*)p + WindowHandleOffset))
		{
			ReleaseCapture();
			*(sbyte*)((byte*)p + 93) = 0;
		}
		CallDefaultProc((CWnd*)p);
	}

	/// <summary>
	/// Offset 84 is the checked flag that SetPressedState maintains. A repaint happens only when
	/// the flag actually changes from set to clear.
	/// </summary>
	internal static int ClearHoverState(CxSkinButton* p, uint wParam, int lParam)
	{
		if (*(byte*)((byte*)p + 84) != 0)
		{
			*(sbyte*)((byte*)p + 84) = 0;
			InvalidateRect(*(HWND__**)((byte*)p + WindowHandleOffset), null, 1);
		}
		return 0;
	}

	internal static void OnKeyDownSkin(CxSkinButton* p, uint nChar, uint nRepCnt, uint nFlags)
	{
		uint buttonType = *(uint*)((byte*)p + 88);
		// Space (32) is acted on only for the check-type (2) and radio-type (4) buttons. A check
		// type sends 241 (BM_SETCHECK) with the flipped state, and a radio type is always set
		// checked. Default processing follows in every case.
		if (buttonType != 0u && nChar == 32u)
		{
			HWND__* hwnd = *(HWND__**)((byte*)p + WindowHandleOffset);
			if (buttonType == 2u)
			{
				uint newState = *(byte*)((byte*)p + 84) == 0 ? 1u : 0u;
				SendMessageA(hwnd, 241u, newState, 0);
			}
			if (*(int*)((byte*)p + 88) == 4)
			{
				SendMessageA(hwnd, 241u, 1u, 0);
			}
		}
		CallDefaultProc((CWnd*)p);
	}

	/// <summary>
	/// Any nonzero wParam counts as checked. A push-type button (type 0) always ends up unchecked.
	/// </summary>
	internal static int SetPressedState(CxSkinButton* p, uint wParam, int lParam)
	{
		byte isChecked = (byte)(wParam == 0u ? 0 : 1);
		*(byte*)((byte*)p + 84) = isChecked;
		uint buttonType = *(uint*)((byte*)p + 88);
		if (buttonType != 0u)
		{
			if (buttonType == 4u && isChecked != 0)
			{
				CWnd* parent = WindowFromHandle(GetParent(*(HWND__**)((byte*)p + WindowHandleOffset)));
				HWND__* parentHandle = parent == null ? null : *(HWND__**)((byte*)parent + WindowHandleOffset);
				HWND__* self = *(HWND__**)((byte*)p + WindowHandleOffset);
				if (self != null && parentHandle != null)
				{
					// Walks the dialog group forward from this button, posting message 1280 to
					// each sibling until the walk wraps back to itself or returns null. In a group
					// A, B, C, checking B posts to C and then A.
					HWND__* sibling = GetNextDlgGroupItem(parentHandle, self, 0);
					while (sibling != self && sibling != null)
					{
						PostMessageA(sibling, 1280u, 0u, 0);
						sibling = GetNextDlgGroupItem(parentHandle, sibling, 0);
					}
				}
			}
		}
		else
		{
			*(sbyte*)((byte*)p + 84) = 0;
		}
		InvalidateRect(*(HWND__**)((byte*)p + WindowHandleOffset), null, 1);
		return 0;
	}

	internal static int GetPressedState(CxSkinButton* p, uint wParam, int lParam)
	{
		return *(byte*)((byte*)p + 84);
	}

	/// <summary>
	/// Returning 0 lets window creation continue.
	/// </summary>
	internal static int OnCreateSkin(CxSkinButton* p, tagCREATESTRUCTA* lp)
	{
		return 0;
	}

	internal static int LoadBitmapResource(CBitmap* p, uint nIDResource)
	{
		ushort id = (ushort)nIDResource;
		// The ID is passed in MAKEINTRESOURCE form. Resource type 2 (RT_BITMAP) selects the module
		// that holds the bitmap, and the loaded handle is attached to the CBitmap.
		return AttachGdiObject((CGdiObject*)p, LoadBitmapA(AfxFindResourceHandle((sbyte*)id, (sbyte*)2), (sbyte*)id));
	}

	internal static int StretchCopy(CDC* p, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight, uint dwRop)
	{
		// A null source CDC becomes a null HDC, which raster operations that don't read a source
		// accept.
		HDC__* source = pSrcDC == null ? null : *(HDC__**)((byte*)pSrcDC + DcHandleOffset);
		return StretchBlt(*(HDC__**)((byte*)p + DcHandleOffset), x, y, nWidth, nHeight, source, xSrc, ySrc, nSrcWidth, nSrcHeight, dwRop);
	}

	internal static int BlockCopy(CDC* p, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, uint dwRop)
	{
		HDC__* source = pSrcDC == null ? null : *(HDC__**)((byte*)pSrcDC + DcHandleOffset);
		return BitBlt(*(HDC__**)((byte*)p + DcHandleOffset), x, y, nWidth, nHeight, source, xSrc, ySrc, dwRop);
	}
}
