internal unsafe partial class Module1
{
	/// <summary>
	/// Each field caches one class's message map: it starts null, and the matching map method fills
	/// it on its first call, so later calls get the same map.
	/// </summary>
	private static AFX_MSGMAP* reportMessageMap, enterpriseMessageMap, messageMessageMap, skinButtonMessageMap, appMessageMap;

	internal static int Main()
	{
		// The application is built before the dialog and destroyed only after the dialog has been
		// freed.
		CReportViewApp* app = ConstructApp((CReportViewApp*)@new(4u));
		CReportViewDlg* dialog = ConstructReportDialog((CReportViewDlg*)@new(1412u));
		// DoModal blocks until the dialog ends and its result is not used, so Main always returns
		// 0; the window is destroyed before the dialog's memory is freed.
		DoModal((CDialog*)dialog);
		DestroyWndObject((CWnd*)dialog);
		FreeMemory(dialog);
		DestroyApp(app);
		FreeMemory(app);
		return 0;
	}

	internal static void CopyBstr(_bstr_t* p, _bstr_t* source)
	{
		// The copy shares the source's data block and adds one reference at offset 8.
		_bstr_t.Data_t* data = *(_bstr_t.Data_t**)source;
		*(_bstr_t.Data_t**)p = data;
		// A null data block gives a null copy and changes no count.
		if (data != null)
		{
			InterlockedIncrement((int*)((byte*)data + 8));
		}
	}

	internal static CReportViewApp* ConstructApp(CReportViewApp* p)
	{
		ConstructWinApp((CWinApp*)p);
		// Only the message-map slot is set; the application's other three class-table slots stay
		// empty.
		SetClassTable(p, AppGetMessageMap, null, null, null);
		return p;
	}

	internal static CReportViewDlg* ConstructReportDialog(CReportViewDlg* p)
	{
		// Template 102 with no parent; the three skin buttons next are embedded at offsets 392,
		// 672 and 952, 280 bytes apart, and the date at 1400 then starts at now, which
		// RefreshReport reads.
		ConstructDialog((CDialog*)p, 102u, null);
		SetClassTable(p, ReportGetMessageMap, ReportDoDataExchange, null, ReportPreTranslateMessage);
		ConstructSkinButton((CxSkinButton*)((byte*)p + 392));
		ConstructSkinButton((CxSkinButton*)((byte*)p + 672));
		ConstructSkinButton((CxSkinButton*)((byte*)p + 952));
		((ATL.CTime*)((byte*)p + 1400))->m_time = GetCurrentTime();
		*(HICON__**)((byte*)p + 1408) = LoadIconA(AfxFindResourceHandle((sbyte*)128, (sbyte*)14), (sbyte*)128);
		return p;
	}

	internal static EnterpriseRpt* ConstructEnterpriseReport(EnterpriseRpt* p, CWnd* pParent)
	{
		// Template 129 with the calling dialog as parent; the date at 128, read by both enterprise
		// refreshes, starts at now, and the buttons at 224 and 504 are again 280 bytes apart.
		ConstructDialog((CDialog*)p, 129u, pParent);
		SetClassTable(p, EnterpriseGetMessageMap, EnterpriseDoDataExchange, null, null);
		((ATL.CTime*)((byte*)p + 128))->m_time = GetCurrentTime();
		ConstructSkinButton((CxSkinButton*)((byte*)p + 224));
		ConstructSkinButton((CxSkinButton*)((byte*)p + 504));
		return p;
	}

	internal static MessageDlg* ConstructMessageDialog(MessageDlg* p, CWnd* pParent)
	{
		// Template 130; ShowMessage fills the text at offset 116 after this.
		ConstructDialog((CDialog*)p, 130u, pParent);
		SetClassTable(p, MessageGetMessageMap, MessageDoDataExchange, null, null);
		return p;
	}

	internal static CxSkinButton* ConstructSkinButton(CxSkinButton* p)
	{
		// InitSkinButtonState fills the PreSubclassWindow slot, so it runs when a window is
		// attached to the button; each button also gets its own 8-byte CBitmap at offset 256.
		SetClassTable(p, SkinButtonGetMessageMap, null, InitSkinButtonState, null);
		*(CBitmap**)((byte*)p + 256) = (CBitmap*)@new(8u);
		return p;
	}

	internal static void OpenEnterpriseReport(CReportViewDlg* p)
	{
		// The main dialog is the parent, and this call returns only after the enterprise dialog
		// has ended.
		EnterpriseRpt* report = ConstructEnterpriseReport((EnterpriseRpt*)@new(1036u), (CWnd*)p);
		DoModal((CDialog*)report);
		FreeMemory(report);
	}

	internal static void ShowMessage(string text)
	{
		// No parent; the text is stored before DoModal so it is in place while the dialog shows,
		// and it is released before the dialog's memory is freed.
		MessageDlg* dialog = ConstructMessageDialog((MessageDlg*)@new(120u), null);
		SetString((ATL.CStringT*)((byte*)dialog + 116), text);
		DoModal((CDialog*)dialog);
		ATL.CStringT.Reset((ATL.CStringT*)((byte*)dialog + 116));
		FreeMemory(dialog);
	}

	internal static AFX_MSGMAP* ReportMessageMap()
	{
		// Commands 1000, 1001, 1008 and 1004 set four status values, IDOK (1) and IDCANCEL (2)
		// both go to exit handlers, 1005 opens the enterprise report, and control 1003's notices
		// with codes -759 and -753 go to the date handlers.
		return DeclareMessageMap(ref reportMessageMap,
			ON_MESSAGE(274, OnSysCommand),
			ON_MESSAGE(55, QueryDragIcon),
			ON_MESSAGE(25, ReportCtlColor),
			ON_MESSAGE(273, SetStatusOne, 1000),
			ON_MESSAGE(273, SetStatusTwo, 1001),
			ON_MESSAGE(273, SetStatusThree, 1008),
			ON_MESSAGE(273, SetStatusFour, 1004),
			ON_MESSAGE(273, ExitAfterCleanup, 1),
			ON_MESSAGE(273, ExitAfterCleanupAlt, 2),
			ON_MESSAGE(78, OnReportDateChanged, 1003, -759),
			ON_MESSAGE(78, OnReportDateClosed, 1003, -753),
			ON_MESSAGE(273, OpenEnterpriseReport, 1005));
	}

	internal static AFX_MSGMAP* EnterpriseMessageMap()
	{
		// Ids 1008 and 1004 also appear in the main map but mean last week and last year here,
		// since each dialog has its own map; IDOK closes, and IDCANCEL has its own handler.
		return DeclareMessageMap(ref enterpriseMessageMap,
			ON_MESSAGE(25, EnterpriseCtlColor),
			ON_MESSAGE(273, ShowToday, 1012),
			ON_MESSAGE(273, ShowLastWeek, 1008),
			ON_MESSAGE(273, ShowLastMonth, 1013),
			ON_MESSAGE(273, ShowLastYear, 1004),
			ON_MESSAGE(78, OnEnterpriseDateChanged, 1003, -759),
			ON_MESSAGE(78, OnEnterpriseDateClosed, 1003, -753),
			ON_MESSAGE(273, EnterpriseRefresh, 1015),
			ON_MESSAGE(273, ShowDialogIfHidden, 1014),
			ON_MESSAGE(273, CloseDialog, 1),
			ON_MESSAGE(273, EnterpriseEmptyHandler, 2));
	}

	internal static AFX_MSGMAP* MessageMessageMap()
	{
		return DeclareMessageMap(ref messageMessageMap, ON_MESSAGE(25, MessageCtlColor));
	}

	internal static AFX_MSGMAP* SkinButtonMessageMap()
	{
		// Messages 240 and 241 (get and set check) read and set the pressed state, so a skin
		// button's check state is its pressed state.
		return DeclareMessageMap(ref skinButtonMessageMap,
			ON_MESSAGE(20, SkinEraseBackground),
			ON_MESSAGE(1, OnCreateSkin),
			ON_MESSAGE(8, OnKillFocusSkin),
			ON_MESSAGE(256, OnKeyDownSkin),
			ON_MESSAGE(675, OnMouseLeaveSkin),
			ON_MESSAGE(1280, ClearHoverState),
			ON_MESSAGE(241, SetPressedState),
			ON_MESSAGE(240, GetPressedState));
	}

	internal static AFX_MSGMAP* AppMessageMap()
	{
		// The map has no entries.
		return DeclareMessageMap(ref appMessageMap);
	}

	internal static HRGN__* CreateRegionFromMask(CxSkinButton* p, HBITMAP__* hBitmap, uint transparentColor)
	{
		// The pixels not of the transparent colour; a pixel is blue, green, red, a COLORREF red first.
		if (hBitmap == null)
		{
			return null;
		}
		tagBITMAP bm;
		GetObjectA(hBitmap, sizeof(tagBITMAP), &bm);
		// Three bytes per pixel are assumed, and each row is bmWidthBytes long, padding included.
		byte* bits = (byte*)@new((uint)(bm.bmWidthBytes * bm.bmHeight));
		GetBitmapBits(hBitmap, bm.bmWidthBytes * bm.bmHeight, bits);
		HRGN__* region = CreateRectRgn(0, 0, 0, 0);
		// Example: width 10 and bmWidthBytes 30 put i = 23 at row 2, column 3, bytes 2*30 + 3*3 =
		// 69 to 71.
		for (int i = 0; i < bm.bmWidth * bm.bmHeight; i++)
		{
			byte* pixel = bits + i / bm.bmWidth * bm.bmWidthBytes + i % bm.bmWidth * 3;
			if ((uint)(pixel[2] | pixel[1] << 8 | pixel[0] << 16) != transparentColor)
			{
				HRGN__* dot = CreateRectRgn(i % bm.bmWidth, i / bm.bmWidth, i % bm.bmWidth + 1, i / bm.bmWidth + 1);
				// Mode 2 is RGN_OR: each opaque pixel adds a 1x1 square, and the temporary square
				// is deleted at once.
				CombineRgn(region, region, dot, 2);
				DeleteObject(dot);
			}
		}
		// An all-transparent bitmap leaves the empty starting region; the caller owns the returned
		// region.
		delete(bits);
		return region;
	}

	internal static int GetBitmapWidth(CxSkinButton* p, HBITMAP__* hBitmap)
	{
		// Only the bitmap handle is read, through its BITMAP header.
		tagBITMAP bm;
		GetObjectA(hBitmap, sizeof(tagBITMAP), &bm);
		return bm.bmWidth;
	}

	internal static int GetBitmapHeight(CxSkinButton* p, HBITMAP__* hBitmap)
	{
		tagBITMAP bm;
		GetObjectA(hBitmap, sizeof(tagBITMAP), &bm);
		return bm.bmHeight;
	}
}
