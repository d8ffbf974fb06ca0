/*
 * Provides the shared fixtures for the other test classes and tests opening, refreshing, reopening
 * and refusing projects. MakeServer writes a log as <database>.log into a new server folder under
 * fresh user data. OpenProject opens the main window and answers the New Project dialog with Fill
 * in mode 0. LogList takes mode 0 of the container as the log ListView.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Quest.LogReader.SqlServer.UI;
using Quest.LogReader.SqlServer.UI.Dialogs;
using Xunit;

public class ProjectTests
{
	/// <summary>
	/// Each record has tab-separated fields for LSN, begin time, transaction, operation, table and
	/// row data. Only the UPDATE record has a seventh field, the old row data.
	/// </summary>
	public const string Log =
		"0001\t10:00\tT1\tCREATE TABLE\tdbo.T\tId=int;Name=nvarchar(20)\n" +
		"0002\t10:01\tT2\tINSERT\tdbo.T\tId=1;Name=Ann\n" +
		"0003\t10:02\tT3\tINSERT\tdbo.T\tId=2;Name=Bo\n" +
		"0004\t10:03\tT4\tUPDATE\tdbo.T\tId=2;Name=Bob\tId=2;Name=Bo\n";

	/// <summary>A server folder holding the database's log, as the engine reads it.</summary>
	public static string MakeServer(string database, string log)
	{
		// Each call makes a fresh user-data folder, so the server folder and the saved favorites
		// start empty.
		string server = Path.Combine(Ui.NewUserData(), "SRV");
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, database + ".log"), log);
		return server;
	}

	/// <summary>
	/// The mode is an index into m_cmbMode. Mode 2, used with a backup file, makes the status read
	/// "Backup of" followed by the server.
	/// </summary>
	public static Action<Form> Fill(int mode, string server, string database, string file)
	{
		return dialog =>
		{
			Ui.Find<ComboBox>(dialog, "m_cmbMode").SelectedIndex = mode;
			Ui.Find<TextBox>(dialog, "m_txtServer").Text = server;
			Ui.Find<TextBox>(dialog, "m_txtDatabase").Text = database;
			Ui.Find<TextBox>(dialog, "m_txtFile").Text = file;
			Ui.Find<Button>(dialog, "btnOK").PerformClick();
		};
	}

	/// <summary>The main window with the project of a server folder open.</summary>
	public static MainForm OpenProject(string log, out MainContainerControlEnterprise container)
	{
		string server = MakeServer("Sales", log);
		MainForm form = Ui.OpenMainForm();
		container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
		// Mode 0 is given no file; the log is found as Sales.log in the server folder.
		Ui.Answer(() => Ui.Click(form, "New Project"), Fill(0, server, "Sales", ""));
		return form;
	}

	public static ListView LogList(MainContainerControlEnterprise container)
	{
		return (ListView)container.Modes[0];
	}

	[Fact]
	public void NewProjectReadsTheLogAndShowsWhereItCameFrom()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = OpenProject(Log, out container))
		{
			ListView list = LogList(container);
			Assert.Equal(7, list.Columns.Count);
			Assert.Equal("Old Row Data", list.Columns[6].Text);
			Assert.Equal(4, list.Items.Count);
			// Only the UPDATE record, at index 3, fills the Old Row Data column.
			Assert.Equal("Id=2;Name=Bo", list.Items[3].SubItems[6].Text);
			string server = container.LogReader.Server;
			Assert.Equal("Server: " + server + "    Database: Sales", Ui.Status(form).Items[1].Text);
			Assert.Equal("4 records read", Ui.Status(form).Items[0].Text);
			Assert.True(Ui.Item(form, "Refresh").Enabled);

			string file = Path.Combine(server, "backup.trn");
			File.WriteAllText(file, Log);
			// A second New Project replaces the open one, and the status then names the backup's
			// server and database.
			Ui.Answer(() => Ui.Click(form, "File", "New Project"), Fill(2, "Other", "Db2", file));
			Assert.Equal("Backup of Other    Database: Db2", Ui.Status(form).Items[1].Text);
		}
	}

	[Fact]
	public void RefreshReadsRecordsAddedSince()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = OpenProject(Log, out container))
		{
			// The record is appended to the file after it has been read, so only Refresh can show
			// it.
			File.AppendAllText(Path.Combine(container.LogReader.Server, "Sales.log"), "0005\t10:04\tT5\tDELETE\tdbo.T\tId=1;Name=Ann\n");
			Ui.Click(form, "View", "Refresh");
			Assert.Equal(5, LogList(container).Items.Count);
			Assert.Equal("DELETE", LogList(container).Items[4].SubItems[3].Text);
		}
	}

	[Fact]
	public void FavoritesAreKeptAndReopenAProject()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = OpenProject(Log, out container))
			Ui.Click(form, "File", "Exit");
		using(MainForm form = Ui.OpenMainForm())
		{
			container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
			ListBox favorites = Ui.Find<ListBox>(container, "m_lstFavorites");
			Assert.Single(favorites.Items);
			Assert.Null(container.LogReader);
			favorites.SelectedIndex = 0;
			// OnDoubleClick is protected, so it is raised by reflection to open the favorite.
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(favorites, new object[] { EventArgs.Empty });
			Assert.Equal(4, LogList(container).Items.Count);
			Assert.Equal("Sales", container.LogReader.Database);
			// Reopening a favorite does not add it a second time.
			Assert.Single(favorites.Items);
		}
	}

	[Fact]
	public void EmptyFieldsMissingFilesAndMalformedLinesAreRefused()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = OpenProject(Log, out container))
		{
			string bad = Path.Combine(container.LogReader.Server, "bad.log");
			File.WriteAllText(bad, "0001\t10:00\tT1\tMERGE\tdbo.T\tId=1\n");
			bool stayed = false;
			// The answers follow the order in which windows open: this dialog first, then the
			// message for the empty File field, then the message for the missing file.
			Ui.Answer(() => Ui.Click(form, "New Project"), dialog =>
			{
				Ui.Find<ComboBox>(dialog, "m_cmbMode").SelectedIndex = 1;
				Ui.Find<TextBox>(dialog, "m_txtServer").Text = "S";
				Ui.Find<TextBox>(dialog, "m_txtDatabase").Text = "D";
				Ui.Find<Button>(dialog, "btnOK").PerformClick();
				// After the first refused OK, the dialog is still visible.
				stayed = dialog.Visible;
				Ui.Find<TextBox>(dialog, "m_txtFile").Text = bad + ".missing";
				Ui.Find<Button>(dialog, "btnOK").PerformClick();
			}, message =>
			{
				Assert.Equal("Fill in the field \"File\".", Ui.Text(message));
				message.Close();
			}, message =>
			{
				Assert.Contains("bad.log.missing", Ui.Text(message));
				message.Close();
			});
			Assert.True(stayed);
			Ui.Answer(() => Ui.Click(form, "New Project"), Fill(1, "S", "D", bad), message =>
			{
				Assert.Contains("line 1: not a log record", Ui.Text(message));
				message.Close();
			});
			// The refused project leaves the open one as it was.
			Assert.Equal("Sales", container.LogReader.Database);
			Assert.Equal(4, LogList(container).Items.Count);
			// The refusal is also written to error.log in the user-data folder.
			Assert.Contains("not a log record", File.ReadAllText(Path.Combine(Settings.UserDataDirectory, "error.log")));
		}
	}
}
