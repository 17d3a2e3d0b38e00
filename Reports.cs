/*
 * Fills a dialog's text control with report records for a span of days, read from daily
 * tab-separated files under Reports or from the Report table of an SQLite file named in
 * ReportView.ini. ShowReport saves the dialog's controls, takes the end date from a CTime field
 * and picks the source, and the database is chosen only while its file exists. The connection
 * opens on first use, is shared through reportConnection and is closed by CleanupReport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

internal unsafe partial class Module1
{
	internal static SqliteConnection reportConnection;

	private static string GetDatabasePath()
	{
		StringBuilder path = new StringBuilder();
		// A missing key gives an empty path, which File.Exists rejects, so the files are used.
		GetPrivateProfileStringA("Settings", "Database", "", path, 260u, "ReportView.ini");
		return path.ToString();
	}

	internal static int IsDBEnabled()
	{
		return File.Exists(GetDatabasePath()) ? 1 : 0;
	}

	// The records of from..to: lines "status<TAB>text" in Reports/yyyyMMdd.txt; status -1 takes all.
	private static List<string> ReadReportFiles(DateTime from, DateTime to, int status)
	{
		List<string> records = new List<string>();
		// Both ends are inclusive: an offset of -6 reads seven days, and 0 reads only the end day.
		for (DateTime day = from; day <= to; day = day.AddDays(1))
		{
			string path = Path.Combine("Reports", day.ToString("yyyyMMdd") + ".txt");
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				// Only the first tab splits, so the text keeps any later tabs.
				string[] fields = line.Split(new[] { '\t' }, 2);
				if (status < 0 || int.Parse(fields[0]) == status)
				{
					records.Add(day.ToString("yyyy-MM-dd") + " " + fields[0] + " " + fields[1]);
				}
			}
		}
		return records;
	}

	// The same from the Report table; the connection stays open until CleanupReport.
	private static List<string> ReadReportDatabase(DateTime from, DateTime to, int status)
	{
		if (reportConnection == null)
		{
			SqliteConnection connection = new SqliteConnection("Data Source=" + GetDatabasePath());
			connection.Open();
			reportConnection = connection;
		}
		List<string> records = new List<string>();
		// yyyy-MM-dd text sorts as dates do, so BETWEEN works on strings; a negative status skips
		// the filter.
		SqliteCommand command = new SqliteCommand("SELECT Day, Status, Text FROM Report WHERE Day BETWEEN @from AND @to AND (@status < 0 OR Status = @status) ORDER BY Day", reportConnection);
		command.Parameters.AddWithValue("@from", from.ToString("yyyy-MM-dd"));
		command.Parameters.AddWithValue("@to", to.ToString("yyyy-MM-dd"));
		command.Parameters.AddWithValue("@status", status);
		SqliteDataReader reader = command.ExecuteReader();
		while (reader.Read())
		{
			records.Add(reader.GetString(0) + " " + reader.GetInt32(1) + " " + reader.GetString(2));
		}
		reader.Close();
		return records;
	}

	// Shows in p's view a line a record of p's date and the days back to the offset.
	private static void ShowReport(void* p, int date, int dayOffset, int status, int view, bool database)
	{
		// Saves the controls into the dialog first, so the date read next is the one on screen.
		UpdateData((CWnd*)p, 1);
		DateTime to = GetDate((ATL.CTime*)((byte*)p + date));
		try
		{
			List<string> records = database ? ReadReportDatabase(to.AddDays(dayOffset), to, status) : ReadReportFiles(to.AddDays(dayOffset), to, status);
			SetWindowTextA(Hwnd((byte*)p + view), string.Join("\n", records));
		}
		catch (SqliteException e)
		{
			ShowMessage(e.Message);
		}
	}

	internal static void RefreshFromFiles(EnterpriseRpt* p)
	{
		// Status -1 takes all records; the offset at 220 and the date at 128 are read at call
		// time.
		ShowReport(p, 128, *(int*)((byte*)p + 220), -1, 136, false);
	}

	internal static void RefreshFromDatabase(EnterpriseRpt* p)
	{
		ShowReport(p, 128, *(int*)((byte*)p + 220), -1, 136, true);
	}

	internal static void RefreshReport(CReportViewDlg* p)
	{
		// The source is chosen anew on each refresh, and offset 0 limits the report to the date at
		// 1400.
		ShowReport(p, 1400, 0, *(int*)((byte*)p + 388), 1316, IsDBEnabled() != 0);
	}

	internal static void CleanupReport(CReportViewDlg* p)
	{
		if (reportConnection != null)
		{
			reportConnection.Close();
			reportConnection = null;
		}
	}
}
