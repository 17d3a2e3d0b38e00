using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Fixture;

public unsafe class ReportTests
{
	private static string Today(string prefix)
	{
		return prefix + Day(0) + " 0 zero\n" + Day(0) + " 1 one\n" + Day(0) + " 2 two\n" + Day(0) + " 3 three\n" + Day(0) + " 4 four\n[";
	}

	[Theory, InlineData(false), InlineData(true)]
	public void MainDialogShowsThePickedDaysRecordsOfTheStatus(bool database)
	{
		MakeRecords(database);
		AssertInOrder(Run("notify 1003 -753\nclick 1000\nclick 1001\nclick 1008\nclick 1004\ndate 1003 " + Day(-3) + "\n"), "] " + Day(0) + " 0 zero\n[",
			"] " + Day(0) + " 1 one\n[", "] " + Day(0) + " 2 two\n[", "] " + Day(0) + " 3 three\n[", "] " + Day(0) + " 4 four\n[", "[1002] " + Day(-3) + " 4 week\n");
	}

	[Theory, InlineData(false), InlineData(true)]
	public void EnterpriseReportShowsEveryStatusOfItsDaysInDayOrder(bool database)
	{
		MakeRecords(database);
		string week = Day(-3) + " 4 week\n", month = Day(-20) + " 2 month\n" + week;
		AssertInOrder(Run("click 1005\nclick 1015\nclick 1008\nclick 1013\nclick 1004\nclick 1012\ndate 1003 " + Day(-3) + "\nclick 1\nclick 1005\nnotify 1003 -753\nclick 1\nclick 1005\nnotify 1003 -759\n"),
			Today("[1011] "), Today("[1011] " + week), Today("[1011] " + month), Today("[1011] " + Day(-300) + " 3 year\n" + month), Today("[1011] "), "[1011] " + week + "[", Today("[1011] "), Today("[1011] "));
	}

	[Fact]
	public void BrokenDatabaseShowsItsErrorInTheMessageDialogWhoseOkClosesIt()
	{
		MakeRecords(false);
		File.WriteAllText("ReportView.ini", "[Settings]\nDatabase=ReportView.ini\n");
		Assert.Equal(2, Regex.Matches(Run("click 1000\nclick 1\nclick 1001\n"), @"\[1009\] \S").Count);
	}

	[Fact]
	public void OkAndCancelCloseTheDatabaseAndEndTheProcess()
	{
		MakeRecords(true);
		Run("click 1000\n");
		Module1.CleanupReport(null);
		Assert.Null(Module1.reportConnection);
		foreach (string exit in new[] { "click 1", "send 0 274 61536 0" })
		{
			string output = RunProcess("click 1000\n" + exit + "\nclick 1001\n", out int exitCode);
			Assert.True(exitCode == 0 && output.Contains(" 1 one") && !output.Contains(" 2 two"), output);
		}
	}
}
