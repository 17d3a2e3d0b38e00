// Headless stand-in for Win32, GDI, MFC, ATL's CString, OLE's BSTR and VARIANT, comutil and the CRT heap.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal unsafe partial class Module1
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

	/// <summary>A window of the stand-in's table.</summary>
	internal sealed class Window
	{
		public int Id, Result, Check, Items, Width, Height;
		public uint Style;
		public bool Visible = true, Enabled = true;
		public string Text = "";
		public List<int[]> Region;
		public HWND__* Parent;
		public CWnd* Object;
	}

	/// <summary>MFC's message-map entry.</summary>
	internal struct AFX_MSGMAP_ENTRY
	{
		public uint nMessage, nID;
		public int nCode;
		public MethodInfo pfn;
	}

	internal static readonly List<Window> Windows = new List<Window>();
	// A brush is its colour, a DC its background mode, a region its rectangles, a bitmap a BITMAP.
	internal static readonly List<object> GdiObjects = new List<object>();
	internal static readonly List<AFX_MSGMAP_ENTRY[]> MessageMaps = new List<AFX_MSGMAP_ENTRY[]>();
	// GetMessageMap, DoDataExchange, PreSubclassWindow, PreTranslateMessage; 0 is CWnd's.
	internal static readonly List<MethodInfo[]> ClassTables = new List<MethodInfo[]> { new MethodInfo[4] };
	private static tagMSG currentMessage;
	private static HWND__* capture;
	private static CWinApp* application;
	private static readonly CRuntimeClass* windowClass = (CRuntimeClass*)@new(24u), controlClass = (CRuntimeClass*)@new(24u);

	internal static Window Win(HWND__* h)
	{
		return h == null ? null : Windows[(int)h - 1];
	}

	internal static HWND__* Hwnd(void* p)
	{
		return *(HWND__**)((byte*)p + WindowHandleOffset);
	}

	private static MethodInfo Virtual(void* p, int slot)
	{
		return p == null ? null : ClassTables[*(int*)p][slot];
	}

	private static int Call(MethodInfo method, void* p, params long[] values)
	{
		ParameterInfo[] parameters = method?.GetParameters() ?? new ParameterInfo[0];
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++)
		{
			Type type = parameters[i].ParameterType;
			long value = i == 0 ? (uint)p : values[i - 1];
			args[i] = type.IsPointer ? new IntPtr((void*)(uint)value) : Convert.ChangeType(value, type);
		}
		object result = method?.Invoke(null, args);
		return result is Pointer ? (int)Pointer.Unbox(result) : Convert.ToInt32(result);
	}

	internal static void SetClassTable(void* p, Delegate getMessageMap, Delegate doDataExchange, Delegate preSubclassWindow, Delegate preTranslateMessage)
	{
		ClassTables.Add(Array.ConvertAll(new[] { getMessageMap, doDataExchange, preSubclassWindow, preTranslateMessage }, function => function?.Method));
		*(int*)p = ClassTables.Count - 1;
	}

	internal static AFX_MSGMAP* DeclareMessageMap(ref AFX_MSGMAP* map, params AFX_MSGMAP_ENTRY[] entries)
	{
		if (map == null)
		{
			MessageMaps.Add(entries);
			map = (AFX_MSGMAP*)MessageMaps.Count;
		}
		return map;
	}

	internal static AFX_MSGMAP_ENTRY ON_MESSAGE(uint message, Delegate handler, uint id = 0u, int code = 0)
	{
		return new AFX_MSGMAP_ENTRY { nMessage = message, nID = id, nCode = code, pfn = handler.Method };
	}

	// Calls the object's handler of the message; null when it has none.
	private static int? Dispatch(void* p, uint message, uint wParam, int lParam)
	{
		int map = Call(Virtual(p, 0), p);
		// WM_CTLCOLORMSGBOX (306) to WM_CTLCOLORSTATIC (312) are WM_CTLCOLOR (25).
		uint ctlColor = message - 306u;
		message = ctlColor <= 6u ? 25u : message;
		tagNMHDR* notify = (tagNMHDR*)lParam;
		foreach (AFX_MSGMAP_ENTRY entry in map == 0 ? new AFX_MSGMAP_ENTRY[0] : MessageMaps[map - 1])
		{
			if (entry.nMessage == message && (message != 273u || entry.nID == (wParam & 65535u) && entry.nCode == wParam >> 16)
				&& (message != 78u || entry.nID == notify->idFrom && entry.nCode == notify->code))
			{
				int notifyResult = 0;
				int result = Call(entry.pfn, p, message switch
				{
					78u => new long[] { lParam, (uint)&notifyResult },
					25u => new long[] { (uint)DcFromHandle((HDC__*)wParam), (uint)WindowFromHandle((HWND__*)lParam), ctlColor },
					20u => new long[] { (uint)DcFromHandle((HDC__*)wParam) },
					8u => new long[] { (uint)WindowFromHandle((HWND__*)wParam) },
					256u => new long[] { wParam, lParam & 65535, (uint)lParam >> 16 },
					_ => new long[] { wParam, lParam },
				});
				return message == 78u ? notifyResult : result;
			}
		}
		return null;
	}

	internal static int SendMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam)
	{
		tagMSG outer = currentMessage;
		currentMessage = new tagMSG { hwnd = hWnd, message = Msg, wParam = wParam, lParam = lParam };
		try
		{
			// A command (273) the window leaves goes to the application's message map.
			return Dispatch(Win(hWnd).Object, Msg, wParam, lParam) ?? (Msg == 273u ? Dispatch(application, Msg, wParam, lParam) : null) ?? CallDefaultProc(Win(hWnd).Object);
		}
		finally
		{
			currentMessage = outer;
		}
	}

	/// <summary>
	/// Handles the message at once and always returns 1, unlike Win32, which queues it and returns
	/// before it is handled.
	/// </summary>
	internal static int PostMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam)
	{
		SendMessageA(hWnd, Msg, wParam, lParam);
		return 1;
	}

	internal static int CallDefaultProc(CWnd* p)
	{
		HWND__* h = currentMessage.hwnd;
		Window window = Win(h);
		uint wParam = currentMessage.wParam;
		switch (currentMessage.message)
		{
		case 240u: // BM_GETCHECK
			return window.Check;
		case 241u: // BM_SETCHECK
			window.Check = (int)wParam;
			break;
		case 323u: // CB_ADDSTRING
			return window.Items++;
		case 326u: // CB_GETCOUNT
			return window.Items;
		case 513u: // WM_LBUTTONDOWN
			capture = h;
			break;
		case 274u: // WM_SYSCOMMAND: SC_MOVE starts with the window taking the mouse, SC_CLOSE is a Cancel.
			capture = (wParam & 65520u) == 61456u ? h : capture;
			return (wParam & 65520u) == 61536u ? SendMessageA(h, 273u, 2u, 0) : 0;
		case 273u: // WM_COMMAND: IDOK and IDCANCEL end a dialog.
			if (wParam == 1u)
			{
				DialogOnOk((CDialog*)p);
			}
			else if (wParam == 2u)
			{
				EndDialog(h, 2);
			}
			break;
		}
		return 0;
	}

	internal static HWND__* NewWindow(HWND__* parent, int id, uint style)
	{
		Windows.Add(new Window { Parent = parent, Id = id, Style = style });
		return (HWND__*)Windows.Count;
	}

	internal static void DestroyWindow(HWND__* h)
	{
		for (int i = 0; i < Windows.Count; i++)
		{
			if (Windows[i] != null && (Windows[i].Parent == h || i == (int)h - 1))
			{
				if (Windows[i].Object != null)
				{
					*(HWND__**)((byte*)Windows[i].Object + WindowHandleOffset) = null;
				}
				Windows[i] = null;
			}
		}
	}

	internal static HWND__* GetDlgItem(HWND__* hDlg, int nIDDlgItem)
	{
		return (HWND__*)(1 + Windows.FindIndex(window => window != null && window.Parent == hDlg && window.Id == nIDDlgItem));
	}

	internal static HWND__* GetParent(HWND__* hWnd)
	{
		return Win(hWnd).Parent;
	}

	/// <summary>
	/// bPrevious and group styles are ignored: this stub gives the dialog's next child in table
	/// order, wrapping to the first, while Win32 walks the group in either direction.
	/// </summary>
	internal static HWND__* GetNextDlgGroupItem(HWND__* hDlg, HWND__* hCtl, int bPrevious)
	{
		// The next sibling, after the last the first.
		Predicate<Window> sibling = window => window != null && window.Parent == hDlg;
		int next = Windows.FindIndex((int)hCtl, sibling);
		return (HWND__*)(1 + (next >= 0 ? next : Windows.FindIndex(sibling)));
	}

	internal static CWnd* WindowFromHandle(HWND__* hWnd)
	{
		if (hWnd != null && Win(hWnd).Object == null)
		{
			AttachWindow(hWnd, @new(84u));
		}
		return hWnd == null ? null : Win(hWnd).Object;
	}

	private static void AttachWindow(HWND__* hWnd, void* p)
	{
		Win(hWnd).Object = (CWnd*)p;
		*(HWND__**)((byte*)p + WindowHandleOffset) = hWnd;
	}

	/// <summary>
	/// Only GWL_STYLE (-16) is answered; any other index gives 0 here, where Win32 returns the
	/// stored value.
	/// </summary>
	internal static int GetWindowLongA(HWND__* hWnd, int nIndex)
	{
		return nIndex == -16 ? (int)Win(hWnd).Style : 0;
	}

	/// <summary>
	/// nFlags is ignored, while MFC also calls SetWindowPos when it is nonzero.
	/// </summary>
	internal static int ModifyWindowStyle(CWnd* p, uint dwRemove, uint dwAdd, uint nFlags)
	{
		Win(Hwnd(p)).Style = Win(Hwnd(p)).Style & ~dwRemove | dwAdd;
		return 1;
	}

	internal static int EnableWindow(HWND__* hWnd, int bEnable)
	{
		int wasDisabled = Win(hWnd).Enabled ? 0 : 1;
		Win(hWnd).Enabled = bEnable != 0;
		return wasDisabled;
	}

	internal static int IsWindowVisible(HWND__* hWnd)
	{
		return Win(hWnd).Visible ? 1 : 0;
	}

	/// <summary>
	/// Marks nothing and always succeeds; Win32 adds the area to the update region.
	/// </summary>
	internal static int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase)
	{
		return 1;
	}

	internal static HWND__* GetCapture()
	{
		return capture;
	}

	internal static int ReleaseCapture()
	{
		capture = null;
		return 1;
	}

	internal static int SetWindowRgn(HWND__* hWnd, HRGN__* hRgn, int bRedraw)
	{
		Win(hWnd).Region = (List<int[]>)GdiObject(hRgn);
		return 1;
	}

	/// <summary>
	/// Only the size is kept: position, z order and flags such as SWP_NOSIZE are ignored, unlike
	/// Win32.
	/// </summary>
	internal static int SetWindowPosition(CWnd* p, CWnd* pWndInsertAfter, int x, int y, int cx, int cy, uint nFlags)
	{
		Win(Hwnd(p)).Width = cx;
		Win(Hwnd(p)).Height = cy;
		return 1;
	}

	internal static int SetWindowTextA(HWND__* hWnd, string lpString)
	{
		Win(hWnd).Text = lpString;
		return 1;
	}

	internal static void BasePreSubclassWindow(CWnd* p)
	{
	}

	internal static HBRUSH__* WndOnCtlColor(CWnd* p, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		return (HBRUSH__*)CallDefaultProc(p);
	}

	internal static void DestroyWndObject(CWnd* p)
	{
		if (Hwnd(p) != null)
		{
			DestroyWindow(Hwnd(p));
		}
	}

	internal static CRuntimeClass* GetWindowClass()
	{
		return windowClass;
	}

	internal static CRuntimeClass* GetControlClass()
	{
		return controlClass;
	}

	internal static void ConstructWinApp(CWinApp* p)
	{
		application = p;
	}

	internal static void DestroyWinApp(CWinApp* p)
	{
		application = null;
	}

	internal static void ConstructDialog(CDialog* p, uint nIDTemplate, CWnd* pParentWnd)
	{
		*(uint*)((byte*)p + 88) = nIDTemplate;
		*(CWnd**)((byte*)p + 104) = pParentWnd;
	}

	internal static int CreateDialog(CDialog* p, sbyte* lpszTemplateName, CWnd* pParentWnd)
	{
		AttachWindow(NewWindow(pParentWnd == null ? null : Hwnd(pParentWnd), (int)lpszTemplateName, 0u), p);
		return UpdateData((CWnd*)p, 0);
	}

	internal static int UpdateData(CWnd* p, int bSaveAndValidate)
	{
		CDataExchange dx = new CDataExchange { m_bSaveAndValidate = bSaveAndValidate, m_pDlgWnd = p };
		Call(Virtual(p, 1), p, (uint)&dx);
		return 1;
	}

	// The dialog's control of that id, made if missing; a new control object is attached and subclassed.
	private static Window GetControl(CDataExchange* pDX, int nIDC, CWnd* pControl)
	{
		HWND__* dialog = Hwnd(pDX->m_pDlgWnd);
		HWND__* h = GetDlgItem(dialog, nIDC);
		h = h == null ? NewWindow(dialog, nIDC, 0u) : h;
		if (pControl != null && Hwnd(pControl) == null)
		{
			AttachWindow(h, pControl);
			Call(Virtual(pControl, 2), pControl);
		}
		return Win(h);
	}

	internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
	{
		GetControl(pDX, nIDC, rControl);
	}

	internal static void DDX_DateTimeCtrl(CDataExchange* pDX, int nIDC, ATL.CTime* value)
	{
		Window control = GetControl(pDX, nIDC, null);
		if (pDX->m_bSaveAndValidate != 0)
		{
			value->m_time = (long)(DateTime.ParseExact(control.Text, "yyyy-MM-dd", CultureInfo.InvariantCulture) - Epoch).TotalSeconds;
		}
		control.Text = GetDate(value).ToString("yyyy-MM-dd");
	}

	internal static void DDX_Text(CDataExchange* pDX, int nIDC, ATL.CStringT* value)
	{
		Window control = GetControl(pDX, nIDC, null);
		if (pDX->m_bSaveAndValidate != 0)
		{
			SetString(value, control.Text);
		}
		control.Text = GetString(value);
	}

	internal static long GetCurrentTime()
	{
		return (long)(DateTime.Now - Epoch).TotalSeconds;
	}

	internal static DateTime GetDate(ATL.CTime* p)
	{
		return Epoch.AddSeconds(p->m_time).Date;
	}

	/// <summary>
	/// Always 0, so every message goes on to SendMessageA; MFC's CDialog first gives dialog keys
	/// such as Tab and Enter to IsDialogMessage.
	/// </summary>
	internal static int DialogPreTranslateMessage(CDialog* p, tagMSG* pMsg)
	{
		return 0;
	}

	/// <summary>
	/// Only records the result, so a result of 0 leaves DoModal's loop running, while Win32's
	/// EndDialog ends the dialog with any result.
	/// </summary>
	internal static void EndDialog(HWND__* hDlg, int nResult)
	{
		Win(hDlg).Result = nResult;
	}

	internal static void DialogOnOk(CDialog* p)
	{
		UpdateData((CWnd*)p, 1);
		EndDialog(Hwnd(p), 1);
	}

	internal static int DoModal(CDialog* p)
	{
		CreateDialog(p, *(uint*)((byte*)p + 88), *(CWnd**)((byte*)p + 104));
		HWND__* dialog = Hwnd(p);
		Window window = Win(dialog);
		string line;
		while (PrintDialog(dialog) && (line = Console.In.ReadLine()) != null)
		{
			// click ID, date ID yyyy-MM-dd, notify ID CODE, send ID MSG WPARAM LPARAM (ID 0: the dialog).
			string[] words = line.Split(' ');
			HWND__* control = words[1] == "0" ? dialog : GetDlgItem(dialog, int.Parse(words[1]));
			tagNMHDR notify = new tagNMHDR { hwndFrom = control, idFrom = uint.Parse(words[1]), code = words[0] == "notify" ? int.Parse(words[2]) : -759 };
			tagMSG msg = words[0] == "send" ? new tagMSG { hwnd = control, message = uint.Parse(words[2]), wParam = uint.Parse(words[3]), lParam = int.Parse(words[4]) }
				: new tagMSG { hwnd = dialog, message = words[0] == "click" ? 273u : 78u, wParam = notify.idFrom, lParam = words[0] == "click" ? (int)control : (int)&notify };
			if (words[0] == "date")
			{
				Win(control).Text = words[2];
			}
			if (Call(Virtual(p, 3), p, (uint)&msg) == 0)
			{
				SendMessageA(msg.hwnd, msg.message, msg.wParam, msg.lParam);
			}
		}
		DestroyWindow(dialog);
		return window.Result != 0 ? window.Result : 2;
	}

	private static bool PrintDialog(HWND__* dialog)
	{
		foreach (Window window in Win(dialog).Result != 0 ? new List<Window>() : Windows)
		{
			if (window != null && window.Parent == dialog && window.Text != "")
			{
				Console.WriteLine("[" + window.Id + "] " + window.Text);
			}
		}
		return Win(dialog).Result == 0;
	}

	// The ActiveX controls are not here: the call is printed.
	internal static void CallReportControl(CWnd* p, int dwDispID, int wFlags, int vtRet, int pvRet, int pbParamInfo)
	{
		Console.WriteLine("[" + Win(Hwnd(p)).Id + "] method " + dwDispID);
	}

	internal static uint GetPrivateProfileStringA(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName)
	{
		// The file is taken relative to the working directory and matched case-sensitively, with
		// nSize ignored; Win32 looks for a bare file name in the Windows directory, ignores case
		// and truncates to nSize.
		Match value = Regex.Match(File.Exists(lpFileName) ? File.ReadAllText(lpFileName) : "", @"^\[" + lpAppName + @"\][^[]*?^" + lpKeyName + @"=(.*?)\r?$", RegexOptions.Multiline);
		lpReturnedString.Append(value.Success ? value.Groups[1].Value : lpDefault);
		return (uint)lpReturnedString.Length;
	}

	internal static object GdiObject(void* h)
	{
		return h == null ? null : GdiObjects[(int)h - 1];
	}

	private static void* NewGdiObject(object value)
	{
		GdiObjects.Add(value);
		return (void*)GdiObjects.Count;
	}

	internal static HBRUSH__* CreateSolidBrush(uint color)
	{
		return (HBRUSH__*)NewGdiObject(color);
	}

	internal static int DeleteObject(void* ho)
	{
		GdiObjects[(int)ho - 1] = null;
		return 1;
	}

	internal static HDC__* GetDC(HWND__* hWnd)
	{
		return (HDC__*)NewGdiObject(new int[] { 2 });
	}

	internal static CDC* DcFromHandle(HDC__* hDC)
	{
		CDC* dc = (CDC*)@new(8u);
		*(HDC__**)((byte*)dc + DcHandleOffset) = hDC;
		return dc;
	}

	internal static int SetDcBackgroundMode(CDC* p, int nBkMode)
	{
		int[] dc = (int[])GdiObject(*(HDC__**)((byte*)p + DcHandleOffset));
		int previous = dc[0];
		dc[0] = nBkMode;
		return previous;
	}

	internal static int SelectClipRgn(HDC__* hdc, HRGN__* hrgn)
	{
		// Changes no clipping, unlike Win32; it only returns the region's kind.
		return hrgn == null ? 1 : ((List<int[]>)GdiObject(hrgn)).Count > 1 ? 3 : 2;
	}

	internal static void* AfxFindResourceHandle(sbyte* lpszName, sbyte* lpszType)
	{
		// Gives a fixed handle for any name and type, unlike MFC, which searches its resource
		// modules.
		return (void*)4194304;
	}

	internal static HBITMAP__* LoadBitmapA(void* hInstance, sbyte* lpBitmapName)
	{
		// hInstance is ignored and the bitmap number names a file under res, read as 24-bit
		// pixels, where Win32 loads the module's resource.
		string path = AppDomain.CurrentDomain.BaseDirectory + "/res/" + (int)lpBitmapName + ".bmp";
		if (!File.Exists(path))
		{
			return null;
		}
		// A file's rows are bottom-up, padded to 4 bytes; a bitmap's top-down, padded to 2.
		byte[] file = File.ReadAllBytes(path);
		int width = BitConverter.ToInt32(file, 18), height = BitConverter.ToInt32(file, 22);
		tagBITMAP bitmap = new tagBITMAP { bmWidth = width, bmHeight = height, bmWidthBytes = (width * 3 + 1) & ~1, bmPlanes = 1, bmBitsPixel = 24 };
		bitmap.bmBits = @new((uint)(bitmap.bmWidthBytes * height));
		for (int y = 0; y < height; y++)
		{
			Marshal.Copy(file, BitConverter.ToInt32(file, 10) + (height - 1 - y) * ((width * 3 + 3) & ~3), (IntPtr)((byte*)bitmap.bmBits + y * bitmap.bmWidthBytes), width * 3);
		}
		return (HBITMAP__*)NewGdiObject(bitmap);
	}

	internal static HICON__* LoadIconA(void* hInstance, sbyte* lpIconName)
	{
		// Stores only the number and never fails; Win32 loads the icon and gives null when it is
		// missing.
		return (HICON__*)NewGdiObject((int)lpIconName);
	}

	internal static int GetObjectA(void* h, int c, void* pv)
	{
		*(tagBITMAP*)pv = (tagBITMAP)GdiObject(h);
		return sizeof(tagBITMAP);
	}

	internal static int GetBitmapBits(HBITMAP__* hbit, int cb, void* lpvBits)
	{
		tagBITMAP bitmap = (tagBITMAP)GdiObject(hbit);
		int count = Math.Min(cb, bitmap.bmWidthBytes * bitmap.bmHeight);
		Buffer.MemoryCopy(bitmap.bmBits, lpvBits, count, count);
		return count;
	}

	internal static HRGN__* CreateRectRgn(int x1, int y1, int x2, int y2)
	{
		return (HRGN__*)NewGdiObject(new List<int[]> { new[] { x1, y1, x2, y2 } });
	}

	/// <summary>
	/// iMode is ignored, and rectangles are only appended, never merged, so adjacent squares still
	/// count as complex (3); Win32 also supports AND, XOR, DIFF and COPY.
	/// </summary>
	internal static int CombineRgn(HRGN__* hrgnDst, HRGN__* hrgnSrc1, HRGN__* hrgnSrc2, int iMode)
	{
		// RGN_OR (2).
		List<int[]> rectangles = new List<int[]>((List<int[]>)GdiObject(hrgnSrc1));
		rectangles.AddRange((List<int[]>)GdiObject(hrgnSrc2));
		GdiObjects[(int)hrgnDst - 1] = rectangles;
		return rectangles.Count > 1 ? 3 : 2;
	}

	internal static int AttachGdiObject(CGdiObject* p, void* hObject)
	{
		*(void**)((byte*)p + 4) = hObject;
		return hObject == null ? 0 : 1;
	}

	internal static int DeleteGdiObject(CGdiObject* p)
	{
		void* h = *(void**)((byte*)p + 4);
		*(void**)((byte*)p + 4) = null;
		return h == null ? 0 : DeleteObject(h);
	}

	// Copies nothing, but needs both device contexts.
	internal static int StretchBlt(HDC__* hdcDest, int xDest, int yDest, int wDest, int hDest, HDC__* hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, uint rop)
	{
		return GdiObject(hdcDest) is int[] && GdiObject(hdcSrc) is int[] ? 1 : 0;
	}

	internal static int BitBlt(HDC__* hdc, int x, int y, int cx, int cy, HDC__* hdcSrc, int x1, int y1, uint rop)
	{
		return StretchBlt(hdc, x, y, cx, cy, hdcSrc, x1, y1, cx, cy, rop);
	}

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
		// Only BSTRs (vt 8) are freed; Win32 also releases interfaces and safe arrays.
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

	internal static string GetString(ATL.CStringT* p)
	{
		return new string(*(sbyte**)p);
	}

	internal static void SetString(ATL.CStringT* p, string text)
	{
		DestroyString(p);
		*(sbyte**)p = (sbyte*)Marshal.StringToHGlobalAnsi(text);
	}

	internal static void CopyString(ATL.CStringT* target, ATL.CStringT* source)
	{
		*(sbyte**)target = null;
		SetString(target, GetString(source));
	}

	internal static void DestroyString(ATL.CStringT* p)
	{
		Marshal.FreeHGlobal(*(IntPtr*)p);
		*(sbyte**)p = null;
	}

	internal static sbyte* GetTextBuffer(ATL.CSimpleStringT* p)
	{
		return *(sbyte**)p;
	}

	internal static int CompareText(ATL.CStringT* p, sbyte* s)
	{
		return string.CompareOrdinal(GetString(p), new string(s));
	}

	internal static int CreateDirectoryA(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
	{
		string path = new string(lpPathName);
		// Security attributes are ignored, and missing parent folders are created too, where Win32
		// fails without them.
		return Directory.Exists(path) ? 0 : Directory.CreateDirectory(path).Exists ? 1 : 0;
	}

	internal static void ExitProcess(uint uExitCode)
	{
		Console.Out.Flush();
		Environment.Exit((int)uExitCode);
	}
}
