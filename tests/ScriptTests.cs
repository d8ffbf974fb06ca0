/*
 * Checks the undo and redo scripts, the restore script for a dropped table, and the table view
 * built from the log. Its own log adds a name with an apostrophe, a DELETE, a second table without
 * a CREATE TABLE, and a DROP TABLE for each table. pick answers the dialog that asks for a table
 * name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quest.LogReader.SqlServer.Enterprise;
using Xunit;

public class ScriptTests
{
	private const string Log =
		"0001\t10:00\tT1\tCREATE TABLE\tdbo.T\tId=int;Name=nvarchar(20)\n" +
		"0002\t10:01\tT2\tINSERT\tdbo.T\tId=1;Name=Ann\n" +
		"0003\t10:02\tT3\tINSERT\tdbo.T\tId=2;Name=O'Bo\n" +
		"0004\t10:03\tT4\tUPDATE\tdbo.T\tId=2;Name=Bob\tId=2;Name=O'Bo\n" +
		"0005\t10:04\tT5\tDELETE\tdbo.T\tId=1;Name=Ann\n" +
		"0006\t10:05\tT6\tINSERT\tdbo.U\tId=7\n" +
		"0007\t10:06\tT7\tDROP TABLE\tdbo.T\t\n" +
		"0008\t10:07\tT8\tDROP TABLE\tdbo.U\t\n";

	private static Action<Form> pick(string value)
	{
		return dialog =>
		{
			Ui.Find<ComboBox>(dialog, "m_cmbValue").SelectedItem = value;
			Ui.Find<Button>(dialog, "btnOK").PerformClick();
		};
	}

	[Fact]
	public void ExportWritesTheUndoOrRedoScriptOfTheRecords()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(Log, out container))
		{
			string undo = Path.Combine(container.LogReader.Server, "undo.sql");
			// File type 0 gives undo. Each record is reversed, and the lines run from the newest
			// record to the oldest; the CREATE and DROP records give no line. Apostrophes are
			// doubled, as in 'O''Bo'.
			Ui.Answer(() => Ui.Click(form, "Tools", "Export"), Ui.FileDialog(undo, 0));
			Assert.Equal(new[] {
				"DELETE FROM [dbo].[U] WHERE [Id] = '7';",
				"INSERT INTO [dbo].[T] ([Id], [Name]) VALUES ('1', 'Ann');",
				"UPDATE [dbo].[T] SET [Id] = '2', [Name] = 'O''Bo' WHERE [Id] = '2' AND [Name] = 'Bob';",
				"DELETE FROM [dbo].[T] WHERE [Id] = '2' AND [Name] = 'O''Bo';",
				"DELETE FROM [dbo].[T] WHERE [Id] = '1' AND [Name] = 'Ann';" }, File.ReadAllLines(undo));

			ListView list = ProjectTests.LogList(container);
			for(int i = 2; i <= 4; i++)
				list.Items[i].Selected = true;
			string redo = Path.Combine(container.LogReader.Server, "redo.sql");
			// File type 1 gives redo, for the selected records 0003 to 0005 only, in log order.
			Ui.Answer(() => Ui.Click(form, "Export"), Ui.FileDialog(redo, 1));
			Assert.Equal(new[] {
				"INSERT INTO [dbo].[T] ([Id], [Name]) VALUES ('2', 'O''Bo');",
				"UPDATE [dbo].[T] SET [Id] = '2', [Name] = 'Bob' WHERE [Id] = '2' AND [Name] = 'O''Bo';",
				"DELETE FROM [dbo].[T] WHERE [Id] = '1' AND [Name] = 'Ann';" }, File.ReadAllLines(redo));
		}
	}

	[Fact]
	public void RestoreTableScriptsTheRowsTheDroppedTableHeld()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(Log, out container))
		{
			string script = Path.Combine(container.LogReader.Server, "restore.sql");
			Assert.True(Ui.Item(form, "Tools", "Restore Table").Enabled);
			// dbo.T is rebuilt from its CREATE TABLE columns plus the one row still held before
			// the drop: Ann was deleted and Bo was updated to Bob.
			Ui.Answer(() => Ui.Click(form, "Tools", "Restore Table"), pick("dbo.T"), Ui.FileDialog(script));
			Assert.Equal(new[] {
				"CREATE TABLE [dbo].[T] ([Id] int, [Name] nvarchar(20));",
				"INSERT INTO [dbo].[T] ([Id], [Name]) VALUES ('2', 'Bob');" }, File.ReadAllLines(script));

			// Since dbo.U has no CREATE TABLE, a message appears and no file dialog follows;
			// Answer fails if an answer is left unused.
			Ui.Answer(() => Ui.Click(form, "Restore Table"), pick("dbo.U"), message =>
			{
				Assert.Equal("The log holds no CREATE TABLE of dbo.U, so it cannot be restored.", Ui.Text(message));
				message.Close();
			});
		}
	}

	[Fact]
	public void CreateTableViewReplaysTheTableIntoTheTableViewMode()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(Log, out container))
		{
			Ui.Answer(() => Ui.Click(form, "Tools", "Create Table View"), pick("dbo.T"));
			Assert.Same(container.Modes[1], container.RealMode);
			Assert.True(((ToolStripMenuItem)Ui.Item(form, "View", "Table view")).Checked);
			ListView view = (ListView)container.Modes[1];
			Assert.Equal(new[] { "Id", "Name" }, view.Columns.Cast<ColumnHeader>().Select(column => column.Text));
			// The view replays the log into dbo.T's final rows, the same single row the restore
			// script writes.
			Assert.Equal(new[] { "2 Bob" }, view.Items.Cast<ListViewItem>().Select(item => item.Text + " " + item.SubItems[1].Text));

			Ui.Answer(() => Ui.Click(form, "Create Table View"), pick("dbo.U"));
			// Picking dbo.U replaces the view. Its only column, Id, comes from the row data,
			// because dbo.U has no CREATE TABLE.
			Assert.Equal("Id", view.Columns.Cast<ColumnHeader>().Single().Text);
			Assert.Equal("7", view.Items.Cast<ListViewItem>().Single().Text);
		}
	}
}
