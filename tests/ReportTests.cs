/*
 * Runs whole scripted sessions over the report dialogs and checks their printed output, from files
 * and from the database, for a broken database and for exit through a child process.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Fixture;

public unsafe class ReportTests
{
	private static void AssertInOrder(string output, params string[] parts)
	{
		// Parts are escaped and joined by ".*" in single-line mode, so each must appear after the
		// previous one, with anything in between.
		Assert.Matches("(?s)" + string.Join(".*", parts.Select(Regex.Escape)), output);
	}

	/// <summary>
	/// Day ends with "[" so that a match reaches the start of the next output line, and Month holds
	/// Week after its own record.
	/// </summary>
	private const string Day = "2020-01-10 0 zero\n2020-01-10 1 one\n2020-01-10 2 two\n2020-01-10 3 three\n2020-01-10 4 four\n[";
	private const string Week = "2020-01-07 4 week\n", Month = "2019-12-21 2 month\n" + Week;

	// The enterprise report calls its report control while Refresh is hidden.
	[Theory, InlineData("files", ""), InlineData("db", "reports.db")]
	public void DialogsShowTheRecordsOfTheirDays(string folder, string database)
	{
		UseRecords(folder, database);
		string output = Run("text 1003 2020-01-10\nnotify 1003 -753\nclick 1000\nclick 1001\nclick 1008\nclick 1004\ndate 1003 2020-01-07\nclick 1005\ntext 1003 2020-01-10\nclick 1015\nclick 1014"
			+ "\nclick 2\nclick 1008\nclick 1013\nclick 1004\nclick 1012\ndate 1003 2020-01-07\nhide 1015\nclick 1014\nclick 1\nclick 1005\ntext 1003 2020-01-10\nnotify 1003 -753\n");
		AssertInOrder(output, Day.Split('\n').Take(5).Select(record => "[1002] " + record + "\n[").Concat(new[] { "[1002] " + Week, "[1011] " + Day, "[1011] " + Week + Day, "[1011] " + Month + Day, "[1011] 2019-03-16 3 year\n" + Month + Day, "[1011] " + Day,
			"[1011] " + Week + "[1011] method 2\n[1003] 2020-01-07\n[1011] " + Week + "[", "[1011] " + Day }).ToArray());
		// Exactly one "method" line may appear in the whole output.
		Assert.Single(Regex.Matches(output, "method"));
	}

	[Fact]
	public void BrokenDatabaseShowsItsErrorInTheMessageDialogWhoseOkClosesIt()
	{
		// The database path names the settings file itself, so both clicks print a nonblank line
		// for control 1009.
		UseRecords("files", "ReportView.ini");
		Assert.Equal(2, Regex.Matches(Run("click 1000\nclick 1\nclick 1001\n"), @"\[1009\] \S").Count);
	}

	[Fact]
	public void OkAndCancelCloseTheDatabaseAndEndTheProcess()
	{
		UseRecords("db", "reports.db");
		Run("date 1003 2020-01-10\n");
		// Cleanup after an in-process run must null the shared connection.
		Module1.CleanupReport(null);
		Assert.Null(Module1.reportConnection);
		foreach (string exit in new[] { "click 1", "send 0 274 61536 0" })
		{
			// Each child run must exit with status 0 after OK or a close system command (274,
			// 61536), printing record 1 but not record 2.
			string output = RunProcess("date 1003 2020-01-10\nclick 1000\n" + exit + "\nclick 1001\n", out int exitCode);
			Assert.True(exitCode == 0 && output.Contains(" 1 one") && !output.Contains(" 2 two"), output);
		}
	}
}
