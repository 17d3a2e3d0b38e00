/// <summary>The application.</summary>
internal struct CReportViewApp
{
}

/// <summary>The main dialog.</summary>
internal struct CReportViewDlg
{
}

/// <summary>The enterprise report dialog.</summary>
internal struct EnterpriseRpt
{
}

/// <summary>The message dialog.</summary>
internal struct MessageDlg
{
}

/// <summary>A button drawn from bitmaps.</summary>
internal struct CxSkinButton
{
}

/// <summary>The report control.</summary>
internal struct CMiroria1
{
}

/// <summary>The web browser control.</summary>
internal struct CWebBrowser2
{
}
