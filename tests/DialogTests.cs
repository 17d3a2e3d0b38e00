/*
 * Drives the dialogs and skin buttons by sending Win32 messages through the fixture's simulated
 * windows. The tests check handled results, window state and raw object bytes. Controls are
 * allocated with @new and constructed, then Attach binds them to a child window of a dialog so
 * that Send reaches them.
 */
using System.Linq;
using Xunit;
using static Fixture;
using static Module1;

public unsafe class DialogTests
{
	private static byte* SkinButton(int id, uint style, void* dialog = null)
	{
		return Attach(id, style, ConstructSkinButton((CxSkinButton*)@new(280u)), dialog);
	}

	[Fact]
	public void DialogsOpenOnTodaySwallowMovesAndRightClicksAndGiveTheIconAndTheSharedBrush()
	{
		CReportViewDlg* p = (CReportViewDlg*)Open(ConstructReportDialog((CReportViewDlg*)@new(1412u)));
		ReleaseCapture();
		// 274 is WM_SYSCOMMAND with a move command; capture was released first, so finding it
		// still null below shows the move was swallowed.
		Send(p, 274, 61458);
		tagMSG* msg = stackalloc[] { new tagMSG { message = 516 }, new tagMSG { message = 517 }, new tagMSG { message = 513 } };
		// Right-button down and up (516, 517) return 1 as handled, while left-button down (513)
		// returns 0.
		Assert.True(ReportPreTranslateMessage(p, msg) + ReportPreTranslateMessage(p, msg + 1) == 2 && ReportPreTranslateMessage(p, msg + 2) == 0);
		Assert.True(GetCapture() == null && Win(GetDlgItem(Hwnd(p), 1003)).Text == System.DateTime.Today.ToString("yyyy-MM-dd") && (int)GdiObject((void*)Send(p, 55, 0)) == 128);
		foreach (byte* dialog in new[] { (byte*)p, Open(ConstructEnterpriseReport((EnterpriseRpt*)@new(1036u), null)), Open(ConstructMessageDialog((MessageDlg*)@new(120u), null)) })
		{
			HDC__* dc = GetDC(null);
			// WM_CTLCOLORSTATIC (312) must return the shared 0xF7F7F7 brush in each of the three
			// dialogs.
			Assert.True((uint)GdiObject((void*)Send(dialog, 312, (uint)dc, (int)Hwnd(dialog))) == 0xF7F7F7u && ((int[])GdiObject(dc))[0] == 1);
		}
	}

	[Fact]
	public void SkinButtonsCheckAsPushCheckboxOrRadioAndClearTheirFlags()
	{
		// The push button and both radios share one dialog, and the checkbox gets its own.
		byte* dialog = Open(@new(116u)), push = SkinButton(1, 0, dialog), radio = SkinButton(2, 9, dialog), other = SkinButton(3, 9, dialog), check = SkinButton(4, 3);
		Send(push, 241, 1);
		Send(other, 241, 1);
		Send(radio, 241, 1);
		Send(check, 256, 32);
		// Byte 88 holds each button's kind and the checkbox's style reads 11. BM_GETCHECK (240)
		// shows that the push ignores checking and that checking radio cleared other.
		Assert.Equal(new[] { 0, 4, 2, 11, 0, 1, 0, 1 }, new[] { push[88], radio[88], check[88], GetWindowLongA(Hwnd(check), -16), Send(push, 240, 0), Send(radio, 240, 0), Send(other, 240, 0), Send(check, 240, 0) });
		// Space keydowns select other, which unchecks radio, and toggle the checkbox back off.
		Send(other, 256, 32);
		Send(check, 256, 32);
		// Bytes 92 and 93 are set by hand so that WM_MOUSELEAVE (675) and WM_KILLFOCUS (8) can be
		// seen clearing them, with capture released at the end.
		check[92] = 1;
		Send(check, 675, 0);
		Send(check, 513, 0);
		check[93] = 1;
		Send(check, 8, 0);
		Assert.Equal(new[] { 0, 1, 0, 0, 0, 1 }, new[] { Send(radio, 240, 0), Send(other, 240, 0), Send(check, 240, 0), check[92], check[93], GetCapture() == null ? 1 : 0 });
	}

	[Fact]
	public void SkinBitmapsShapeTheButtonAndControlsCopyEnableAndCount()
	{
		byte* button = SkinButton(1, 0);
		Window window = Win(Hwnd(button));
		LoadSkinBitmaps((CxSkinButton*)button, 10, 0, 0, 0, 0, 11, 7, 1, -3);
		Assert.True(*(int*)(button + 212) != 0 && *(int*)(button + 228) != 0 && *(int*)(button + 220) == 0);
		// After the first load the window width is 0, while its region covers 5 pixels in total.
		Assert.Equal(new[] { 2, 0, 0, 5 }, new[] { button[276], button[260], window.Width, window.Region.Sum(r => (r[2] - r[0]) * (r[3] - r[1])) });
		// Reloading with -1 and 2 in place of 7 and -3 leaves byte 276 at 0, byte 260 at 2 and the
		// window 5 by 2.
		LoadSkinBitmaps((CxSkinButton*)button, 10, 0, 0, 0, 0, 11, -1, 1, 2);
		CDC* target = DcFromHandle(GetDC(null)), source = DcFromHandle(GetDC(null));
		DisableWindowOn((CWnd*)button);
		bool disabled = !window.Enabled;
		EnableWindowOn((CWnd*)button);
		Send(button, 323, 0);
		// Two CB_ADDSTRING (323) messages bring the item count to 2.
		Send(button, 323, 0);
		Assert.Equal(new[] { 0, 2, 5, 2, 1, 1, 1, 2 }, new[] { button[276], button[260], window.Width, window.Height, StretchCopy(target, 0, 0, 2, 2, source, 0, 0, 1, 1, 0),
			BlockCopy(target, 0, 0, 1, 1, source, 0, 0, 0), disabled && window.Enabled ? 1 : 0, GetComboItemCount((CComboBox*)button) });
	}
}
