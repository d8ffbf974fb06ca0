/*
 * Drives the log list of an opened project through its menus and toolbar: filtering, grouping,
 * find, print preview and export. Each test opens ProjectTests.Log or a longer log with
 * ProjectTests.OpenProject and acts through the Ui helpers. It reads the shown rows back through
 * firstCells, which turns group headers and record rows into strings that can be compared. The
 * pages helper raises a PrintDocument's print events onto an in-memory bitmap, so the test can
 * count pages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quest.LogReader.SqlServer.Enterprise;
using Quest.LogReader.SqlServer.Utility;
using Xunit;

public class ListTests
{
	private static string[] firstCells(ListView list)
	{
		// An item with a null Tag gives its own Text; in the grouping test these are the headers
		// such as "Operation: INSERT (2)". Any other item gives sub-item 3 (Operation) and
		// sub-item 5 (Row Data) joined by a space, for example "INSERT Id=1;Name=Ann".
		return list.Items.Cast<ListViewItem>().Select(item => item.Tag == null ? item.Text : item.SubItems[3].Text + " " + item.SubItems[5].Text).ToArray();
	}

	/// <summary>Prints the document on pages of a bitmap and counts them.</summary>
	private static int pages(PrintDocument document)
	{
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		using(Bitmap page = new Bitmap(850, 1100))
		using(Graphics graphics = Graphics.FromImage(page))
		{
			// OnBeginPrint and OnPrintPage are protected, so they are reached by reflection with
			// the NonPublic and Instance flags.
			typeof(PrintDocument).GetMethod("OnBeginPrint", flags).Invoke(document, new object[] { new PrintEventArgs() });
			PrintPageEventArgs e;
			int count = 0;
			do
			{
				// Each page gets fresh event args, so HasMorePages starts false and only the
				// document's own handler can set it. The margin box is 650 by 900 inside an 850 by
				// 1100 page.
				e = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
				typeof(PrintDocument).GetMethod("OnPrintPage", flags).Invoke(document, new object[] { e });
				count++;
			}
			while(e.HasMorePages && count < 50);
			return count;
		}
	}

	[Fact]
	public void FilterKeepsRowsHoldingTheTextInAnyColumn()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(ProjectTests.Log, out container))
		{
			Assert.True(Ui.Item(form, "Filter").Enabled);
			Ui.Click(form, "View", "Filter");
			Assert.True(((ToolStripButton)Ui.Item(form, "Filter")).Checked);
			TextBox filter = Ui.Find<TextBox>(container, "m_txtFilter");
			Assert.True(filter.Visible);
			// Only the two INSERT records match, although the filter is typed in lower case.
			filter.Text = "insert";
			Assert.Equal(new[] { "INSERT Id=1;Name=Ann", "INSERT Id=2;Name=Bo" }, firstCells(ProjectTests.LogList(container)));
			filter.Text = "";
			// Clearing the filter brings back all four records.
			Assert.Equal(4, ProjectTests.LogList(container).Items.Count);
		}
	}

	[Fact]
	public void GroupingListsRowsUnderAHeaderPerValueAndFollowsTheFilter()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(ProjectTests.Log, out container))
		{
			Ui.Click(form, "Grouping");
			Assert.True(container.ShowGrouping);
			Ui.Find<ComboBox>(container, "m_cmbGrouping").SelectedItem = "Operation";
			// Each header shows the value and its row count, for example INSERT (2) for records
			// 0002 and 0003.
			Assert.Equal(new[] { "Operation: CREATE TABLE (1)", "CREATE TABLE Id=int;Name=nvarchar(20)", "Operation: INSERT (2)", "INSERT Id=1;Name=Ann", "INSERT Id=2;Name=Bo", "Operation: UPDATE (1)", "UPDATE Id=2;Name=Bob" },
				firstCells(ProjectTests.LogList(container)));
			Ui.Click(form, "Filter");
			Ui.Find<TextBox>(container, "m_txtFilter").Text = "Id=2";
			// The filter "Id=2" keeps records 0003 and 0004, and the header counts are computed
			// again from the kept rows.
			Assert.Equal(new[] { "Operation: INSERT (1)", "INSERT Id=2;Name=Bo", "Operation: UPDATE (1)", "UPDATE Id=2;Name=Bob" }, firstCells(ProjectTests.LogList(container)));
			// ShownRows counts only the two records, not the group headers.
			Assert.Equal(2, container.RealMode.ShownRows.Length);
		}
	}

	[Fact]
	public void FindSelectsTheNextRowHoldingTheTextAndWraps()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(ProjectTests.Log, out container))
		{
			ListView list = ProjectTests.LogList(container);
			ToolStripTextBox box = Ui.Item(form, "Find").Owner.Items.OfType<ToolStripTextBox>().Single();
			// The spaces around the text and its lower case still match both "Name=Bo" (index 2)
			// and "Name=Bob" (index 3).
			box.Text = "  name=bo ";
			Ui.Click(form, "Find");
			Assert.Equal(2, list.SelectedIndices[0]);
			Ui.Click(form, "Find");
			Assert.Equal(3, list.SelectedIndices[0]);
			Ui.Click(form, "Find");
			// A third Find goes past the last match and wraps back to index 2.
			Assert.Equal(2, list.SelectedIndices[0]);
			box.Text = "nowhere";
			Ui.Answer(() => Ui.Click(form, "Find"), message =>
			{
				Assert.Equal("No row holds \"nowhere\".", Ui.Text(message));
				message.Close();
			});
			// A search with no match shows a message and leaves the selection where it was.
			Assert.Equal(2, list.SelectedIndices[0]);
		}
	}

	[Fact]
	public void PrintPreviewsTheShownRowsPageAfterPage()
	{
		string log = ProjectTests.Log;
		// This adds 90 records with LSNs 0010 to 0099, giving 94 rows, which this page size splits
		// into exactly two pages.
		for(int i = 10; i < 100; i++)
			log += "00" + i + "\t10:00\tT\tINSERT\tdbo.T\tId=" + i + ";Name=N\n";
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(log, out container))
		{
			RowsPrintDocument printed = null;
			Action<Form> answer = dialog =>
			{
				// The answer keeps the preview's document before it closes the dialog, so the
				// document can still be printed afterwards.
				printed = (RowsPrintDocument)((PrintPreviewDialog)dialog).Document;
				dialog.Close();
			};
			// The test needs at least one installed printer, so it fails here first when there is
			// none.
			Assert.NotEmpty(PrinterSettings.InstalledPrinters);
			Ui.Answer(() => Ui.Click(form, "File", "Print"), answer);
			Assert.Equal("Log", printed.DocumentName);
			Assert.Equal(2, pages(printed));
		}
	}

	[Fact]
	public void ExportToWritesTheShownRowsInTheChosenFormat()
	{
		MainContainerControlEnterprise container;
		// This record's row data holds quotes, angle brackets and a comma, so both export formats
		// have to escape it.
		string log = ProjectTests.Log + "0005\t10:04\tT5\tINSERT\tdbo.T\tId=3;Name=\"<b>\", Jr\n";
		using(MainForm form = ProjectTests.OpenProject(log, out container))
		{
			string csv = Path.Combine(container.LogReader.Server, "rows.csv");
			Ui.Click(form, "Filter");
			Ui.Find<TextBox>(container, "m_txtFilter").Text = "insert";
			Ui.Answer(() => Ui.Click(form, "Export To", "CSV"), Ui.FileDialog(csv));
			Assert.Equal(new[] {
				"Current LSN,Begin Time,Transaction ID,Operation,Table,Row Data,Old Row Data",
				"0002,10:01,T2,INSERT,dbo.T,Id=1;Name=Ann,",
				"0003,10:02,T3,INSERT,dbo.T,Id=2;Name=Bo,",
				"0005,10:04,T5,INSERT,dbo.T,\"Id=3;Name=\"\"<b>\"\", Jr\"," }, File.ReadAllLines(csv));

			string html = Path.Combine(container.LogReader.Server, "rows.htm");
			Ui.Answer(() => Ui.Click(form, "Export To", "HTML"), Ui.FileDialog(html));
			// The HTML writes the same row with its quotes and brackets as entities.
			Assert.Contains("<tr><td>0005</td><td>10:04</td><td>T5</td><td>INSERT</td><td>dbo.T</td><td>Id=3;Name=&quot;&lt;b&gt;&quot;, Jr</td><td></td></tr>", File.ReadAllText(html));

			// The old file is deleted first, so the next check can only see a file written by the
			// split button's own click.
			File.Delete(html);
			Ui.Answer(() => ((ToolStripSplitButton)Ui.Item(form, "Export To")).PerformButtonClick(), Ui.FileDialog(html));
			Assert.StartsWith("<html>", File.ReadAllText(html));
		}
	}
}
