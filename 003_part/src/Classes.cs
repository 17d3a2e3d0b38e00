using System.Runtime.InteropServices;

/// <summary>The application.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CReportViewApp
{
}

/// <summary>The main dialog.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1412)]
internal struct CReportViewDlg
{
}

/// <summary>The enterprise report dialog.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1036)]
internal struct EnterpriseRpt
{
}

/// <summary>The message dialog.</summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
internal struct MessageDlg
{
}

/// <summary>A button drawn from bitmaps.</summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
internal struct CxSkinButton
{
}

/// <summary>The enterprise report's report control.</summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct CMiroria1
{
}

/// <summary>The main dialog's web browser control.</summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct CWebBrowser2
{
}
