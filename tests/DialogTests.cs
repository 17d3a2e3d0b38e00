using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using static Fixture;
using static Module1;

public unsafe class DialogTests
{
	private static CDialog* MainDialog()
	{
		return OpenDialog(ConstructReportDialog((CReportViewDlg*)@new(1412u)));
	}

	private static int Send(void* control, uint message, uint wParam)
	{
		return SendMessageA(Hwnd(control), message, wParam, 0);
	}

	[Fact]
	public void MainDialogOpensOnTodaySwallowsMovesAndRightClicksAndGivesItsIcon()
	{
		CDialog* p = MainDialog();
		Assert.Equal(Day(0), Win(GetDlgItem(Hwnd(p), 1003)).Text);
		ReleaseCapture();
		Send(p, 274, 61458);
		Assert.True(GetCapture() == null);
		foreach (uint message in new uint[] { 516, 517, 513 })
		{
			tagMSG msg = new tagMSG { message = message };
			Assert.Equal(message == 513 ? 0 : 1, ReportPreTranslateMessage((CReportViewDlg*)p, &msg));
		}
		Assert.Equal(128, GdiObject((void*)Send(p, 55, 0)));
	}

	[Fact]
	public void EveryDialogGivesItsControlsTheSharedBrushWithTransparentText()
	{
		foreach (CDialog* dialog in new[] { MainDialog(), OpenDialog(ConstructEnterpriseReport((EnterpriseRpt*)@new(1036u), null)), OpenDialog(ConstructMessageDialog((MessageDlg*)@new(120u), null)) })
		{
			HDC__* dc = GetDC(null);
			Assert.Equal(0xF7F7F7u, GdiObject((void*)SendMessageA(Hwnd(dialog), 312, (uint)dc, (int)Hwnd(dialog))));
			Assert.Equal(1, ((int[])GdiObject(dc))[0]);
		}
	}

	[Fact]
	public void EnterpriseCallsTheReportControlOnlyWhileRefreshIsHiddenAndOnlyOkCloses()
	{
		CDialog* p = OpenDialog(ConstructEnterpriseReport((EnterpriseRpt*)@new(1036u), null));
		Assert.Equal("", Run("", () => Send(p, 273, 1014)));
		Win(*(HWND__**)((byte*)p + 984)).Visible = false;
		Assert.Equal("[1011] method 2\n", Run("", () => Send(p, 273, 1014)));
		int result = 0;
		Run("click 2\nclick 1\n", () => result = DoModal((CDialog*)ConstructEnterpriseReport((EnterpriseRpt*)@new(1036u), null)));
		Assert.Equal(1, result);
	}

	[Fact]
	public void SkinButtonsCheckAsPushCheckboxOrRadioAndClearTheirFlags()
	{
		CDialog* dialog = OpenDialog(@new(116u));
		byte*[] buttons = new byte*[4];
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = (byte*)Attach(i, new uint[] { 0, 9, 9, 3 }[i], ConstructSkinButton((CxSkinButton*)@new(280u)), dialog);
		}
		Assert.Equal(new[] { 0, 4, 2, 11 }, new[] { *(int*)(buttons[0] + 88), *(int*)(buttons[1] + 88), *(int*)(buttons[3] + 88), GetWindowLongA(Hwnd(buttons[3]), -16) });
		Send(buttons[0], 241, 1);
		Send(buttons[2], 241, 1);
		Send(buttons[1], 241, 1);
		Assert.Equal(new[] { 0, 1, 0 }, new[] { Send(buttons[0], 240, 0), Send(buttons[1], 240, 0), Send(buttons[2], 240, 0) });
		Send(buttons[2], 256, 32);
		Send(buttons[3], 256, 32);
		Assert.Equal(new[] { 0, 1, 1 }, new[] { Send(buttons[1], 240, 0), Send(buttons[2], 240, 0), Send(buttons[3], 240, 0) });
		Send(buttons[3], 256, 32);
		buttons[3][92] = 1;
		Send(buttons[3], 675, 0);
		Send(buttons[3], 513, 0);
		buttons[3][93] = 1;
		Send(buttons[3], 8, 0);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Send(buttons[3], 240, 0), buttons[3][92], buttons[3][93] });
		Assert.True(GetCapture() == null);
	}

	[Fact]
	public void LoadSkinBitmapsClampsItsModesAndShapesTheButtonToTheMask()
	{
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		byte* button = (byte*)Attach(1, 0, ConstructSkinButton((CxSkinButton*)@new(280u)));
		Window window = Win(Hwnd(button));
		LoadSkinBitmaps((CxSkinButton*)button, 10, 0, 0, 0, 0, 11, 7, 1, -3);
		Assert.True(*(void**)(button + 212) != null && *(void**)(button + 228) != null && *(void**)(button + 220) == null);
		Assert.Equal(new[] { 2, 0, 0, 5 }, new[] { *(short*)(button + 276), *(short*)(button + 260), window.Width, window.Region.Sum(r => (r[2] - r[0]) * (r[3] - r[1])) });
		LoadSkinBitmaps((CxSkinButton*)button, 10, 0, 0, 0, 0, 11, -1, 1, 2);
		Assert.Equal(new[] { 0, 2, 5, 2 }, new[] { *(short*)(button + 276), *(short*)(button + 260), window.Width, window.Height });
	}

	[Fact]
	public void ControlsCopyBetweenTwoDcsEnableAndCountTheirItems()
	{
		CDC* target = DcFromHandle(GetDC(null)), source = DcFromHandle(GetDC(null));
		Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { StretchCopy(target, 0, 0, 2, 2, source, 0, 0, 1, 1, 0), StretchCopy(target, 0, 0, 2, 2, null, 0, 0, 1, 1, 0),
			BlockCopy(target, 0, 0, 1, 1, source, 0, 0, 0), BlockCopy(target, 0, 0, 1, 1, null, 0, 0, 0) });
		CComboBox* combo = (CComboBox*)Attach(5, 0, @new(84u));
		DisableWindowOn((CWnd*)combo);
		Assert.False(Win(Hwnd(combo)).Enabled);
		EnableWindowOn((CWnd*)combo);
		Assert.True(Win(Hwnd(combo)).Enabled);
		SendMessageA(Hwnd(combo), 323, 0, (int)Marshal.StringToHGlobalAnsi("a"));
		SendMessageA(Hwnd(combo), 323, 0, (int)Marshal.StringToHGlobalAnsi("b"));
		Assert.Equal(2, GetComboItemCount(combo));
	}
}
