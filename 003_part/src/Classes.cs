using System.Runtime.InteropServices;

/// <summary>The application object: its class table at offset 0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CReportViewApp
{
}

/// <summary>The main dialog: status buttons, report view, date, status at 388, icon at 1408.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1412)]
internal struct CReportViewDlg
{
}

/// <summary>The enterprise report: date at 128, report control at 136, day offset at 220.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1036)]
internal struct EnterpriseRpt
{
}

/// <summary>The message dialog: its text at 116.</summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
internal struct MessageDlg
{
}

/// <summary>A bitmap-skinned button: checked at 84, type at 88, bitmaps from 208, region at 268.</summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
internal struct CxSkinButton
{
}

/// <summary>The enterprise report's ActiveX report control.</summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct CMiroria1
{
}

/// <summary>The main dialog's web browser control.</summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct CWebBrowser2
{
}
