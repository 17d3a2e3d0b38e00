using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;
using static Module1;

// Runs the program on events, in this process or its own, in a new working directory with records
// of status 0 to 4 today and of one status 3, 20, 300 and 400 days ago.
internal static unsafe class Fixture
{
	internal static string Day(int offset)
	{
		return DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");
	}

	internal static void MakeRecords(bool database)
	{
		CleanupReport(null);
		Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid() + "/Reports").Parent.FullName);
		var connection = new SqliteConnection("Data Source=reports.db");
		connection.Open();
		new SqliteCommand(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/Report.sql"), connection).ExecuteNonQuery();
		foreach (var (day, status, text) in new[] { (0, 0, "zero"), (0, 1, "one"), (0, 2, "two"), (0, 3, "three"), (0, 4, "four"), (-3, 4, "week"), (-20, 2, "month"), (-300, 3, "year"), (-400, 1, "old") })
		{
			var insert = new SqliteCommand("INSERT INTO Report VALUES (@day, @status, @text)", connection);
			insert.Parameters.AddWithValue("@day", Day(day));
			insert.Parameters.AddWithValue("@status", status);
			insert.Parameters.AddWithValue("@text", text);
			insert.ExecuteNonQuery();
			File.AppendAllText("Reports/" + Day(day).Replace("-", "") + ".txt", status + "\t" + text + "\n");
		}
		connection.Close();
		if (database)
		{
			Directory.Delete("Reports", true);
		}
		File.WriteAllText("ReportView.ini", "[Settings]\nDatabase=" + (database ? "reports.db" : "") + "\n");
	}

	internal static string Run(string events, Action program = null)
	{
		TextWriter standardOutput = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader(events));
		Console.SetOut(output);
		(program ?? (() => Main()))();
		Console.SetOut(standardOutput);
		return output.ToString();
	}

	internal static string RunProcess(string events, out int exitCode)
	{
		string[] mono = (Environment.GetEnvironmentVariable("REPORTVIEW_MONO") + " " + AppDomain.CurrentDomain.BaseDirectory + "/ReportView.exe").Split(new[] { ' ' }, 2);
		Process process = Process.Start(new ProcessStartInfo(mono[0], mono[1]) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
		process.StandardInput.Write(events);
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		exitCode = process.ExitCode;
		return output;
	}

	internal static void AssertInOrder(string output, params string[] parts)
	{
		Assert.Matches("(?s)" + string.Join(".*", parts.Select(Regex.Escape)), output);
	}

	internal static byte* Open(void* dialog)
	{
		CreateDialog((CDialog*)dialog, *(uint*)((byte*)dialog + 88), null);
		return (byte*)dialog;
	}

	// Gives the dialog, or a new plain one, a control of that id and style.
	internal static byte* Attach(int id, uint style, void* control, void* dialog = null)
	{
		dialog = dialog != null ? dialog : Open(@new(116u));
		NewWindow(Hwnd(dialog), id, style);
		CDataExchange dx = new CDataExchange { m_pDlgWnd = (CWnd*)dialog };
		DDX_Control(&dx, id, (CWnd*)control);
		return (byte*)control;
	}

	internal static int Send(void* control, uint message, uint wParam, int lParam = 0)
	{
		return SendMessageA(Hwnd(control), message, wParam, lParam);
	}
}
