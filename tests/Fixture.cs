/*
 * Sets up and drives the program for the report tests. UseRecords must run first: it clears report
 * state, enters the record folder and writes the settings file. Run then calls Main in-process
 * with scripted input and captured output, while RunProcess starts the built executable with the
 * same script. Open, Attach and Send create dialogs and controls and message them directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using static Module1;

// Runs the program on events over res/files or res/db: status 0-4 on 2020-01-10, one 3-400 days before.
internal static unsafe class Fixture
{
	/// <summary>Events, with "text ID TEXT" (no notification) and "hide ID".</summary>
	private sealed class Events : StringReader
	{
		public Events(string events) : base(events)
		{
		}

		public override string ReadLine()
		{
			// At end of input both line and words are null, so null is returned; each handled line
			// recurses so that the next unhandled line is returned.
			string line = base.ReadLine();
			string[] words = line?.Split(' ');
			if (words?[0] != "text" && words?[0] != "hide")
			{
				return line;
			}
			// The newest window with the id wins, and hide keeps the text and only clears
			// visibility.
			Window window = Windows.FindLast(w => w?.Id == int.Parse(words[1]));
			window.Text = words[0] == "text" ? words[2] : window.Text;
			window.Visible = words[0] == "text";
			return ReadLine();
		}
	}

	internal static void UseRecords(string folder, string database = "")
	{
		CleanupReport(null);
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory + "/res/" + folder);
		File.WriteAllText("ReportView.ini", "[Settings]\nDatabase=" + database + "\n");
	}

	internal static string Run(string events)
	{
		TextWriter standardOutput = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new Events(events));
		Console.SetOut(output);
		Main();
		// Output is restored after Main so that later writes reach the console again.
		Console.SetOut(standardOutput);
		return output.ToString();
	}

	internal static string RunProcess(string events, out int exitCode)
	{
		// The command is REPORTVIEW_MONO followed by the executable path, split at the first space
		// into program and arguments.
		string[] mono = (Environment.GetEnvironmentVariable("REPORTVIEW_MONO") + " " + AppDomain.CurrentDomain.BaseDirectory + "/ReportView.exe").Split(new[] { ' ' }, 2);
		Process process = Process.Start(new ProcessStartInfo(mono[0], mono[1]) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
		process.StandardInput.Write(events);
		// Closing input gives the program end of input, and output is read to its end before
		// waiting so that a full pipe cannot stall the child.
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		exitCode = process.ExitCode;
		return output;
	}

	internal static byte* Open(void* dialog)
	{
		// The dialog's template id is the uint 88 bytes into the object.
		CreateDialog((CDialog*)dialog, *(uint*)((byte*)dialog + 88), null);
		return (byte*)dialog;
	}

	// Gives the dialog, or a new plain one, a control of that id and style.
	internal static byte* Attach(int id, uint style, void* control, void* dialog = null)
	{
		dialog = dialog != null ? dialog : Open(@new(116u));
		NewWindow(Hwnd(dialog), id, style);
		// DDX_Control binds the control object to the new child window with that id.
		CDataExchange dx = new CDataExchange { m_pDlgWnd = (CWnd*)dialog };
		DDX_Control(&dx, id, (CWnd*)control);
		return (byte*)control;
	}

	internal static int Send(void* control, uint message, uint wParam, int lParam = 0)
	{
		return SendMessageA(Hwnd(control), message, wParam, lParam);
	}
}
