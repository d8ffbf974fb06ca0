/*
 * Checks the main window's start-up state, the menu and favorites panels, the switch between
 * modes, and the layout saved at exit. Each test first calls Ui.NewUserData, so no layout saved by
 * an earlier test is read. It then opens the window with Ui.OpenMainForm, which starts the splash
 * on its own thread. Private fields such as s_splash and m_mainContainerControl are reached by
 * reflection.
 */
using System.Reflection;
using System.Windows.Forms;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Quest.LogReader.SqlServer.UI;
using Xunit;

public class MainFormTests
{
	[Fact]
	public void MainWindowShowsMenusBarsAndHintsAndClosesTheSplash()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
		{
			Form splash = (Form)typeof(MainForm).GetField("s_splash", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			// The splash closes on its own thread. Fifty pumps of at least 100 ms each give it
			// about five seconds.
			for(int i = 0; i < 50 && !splash.IsDisposed; i++)
				Ui.Pump();
			Assert.True(splash.IsDisposed);
			Assert.Equal(Settings.AppName, form.Text);
			foreach(string menu in new[] { "File", "View", "Tools", "Help" })
				Assert.True(Ui.Item(form, menu).Visible);
			// A top-level menu has no tooltip, while a command's tooltip describes what it does.
			Assert.Equal("", Ui.Item(form, "File").ToolTipText);
			Assert.Equal("Open the log of a database, a log file or a backup", Ui.Item(form, "New Project").ToolTipText);
			Assert.Equal("Export", Ui.Item(form, "Tools", "Export").ToolTipText);
			Assert.True(Ui.Item(form, "Restore Table").Available);
			Assert.False(Ui.Item(form, "Help", "License").Available);
			// Refresh stays disabled until a project is open.
			Assert.False(Ui.Item(form, "Refresh").Enabled);
			// The two status items hold the read count and the source of the log; ProjectTests
			// checks their text.
			Assert.Equal(2, Ui.Status(form).Items.Count);
		}
	}

	[Fact]
	public void ShowMenuAndFavoritesToggleThePanelsAndTheStatusFollowsTheMenuWidth()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
		{
			MainContainerControlEnterprise container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
			ToolStripMenuItem showMenu = (ToolStripMenuItem)Ui.Item(form, "View", "Show Menu");
			// Favorites starts shown, so a single click hides it.
			Ui.Click(form, "View", "Favorites");
			Assert.False(container.ShowFavorites);
			Assert.False(((ToolStripMenuItem)Ui.Item(form, "View", "Favorites")).Checked);
			Assert.False(Ui.Find<ListBox>(container, "m_lstFavorites").Visible);
			Ui.Click(form, "Show Menu");
			Assert.False(container.ShowMenu);
			Assert.False(showMenu.Checked);
			Assert.False(Ui.Find<Panel>(container, "m_panelMenu").Visible);
			// Hiding the menu panel also disables the Favorites button.
			Assert.False(Ui.Item(form, "Favorites").Enabled);
			Ui.Click(form, "View", "Show Menu");
			Assert.True(showMenu.Checked);
			Assert.True(Ui.Find<Panel>(container, "m_panelMenu").Visible);

			container.MenuWidth = 300;
			// The first status item follows the menu width, 14 less: 300 gives 286.
			Assert.Equal(286, Ui.Status(form).Items[0].Width);
		}
	}

	[Fact]
	public void ModeButtonsSwitchTheShownModeAndFollowIt()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
		{
			MainContainerControlEnterprise container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
			ToolStripMenuItem log = (ToolStripMenuItem)Ui.Item(form, "View", "Log");
			ToolStripMenuItem table = (ToolStripMenuItem)Ui.Item(form, "View", "Table view");
			Assert.True(log.Checked);
			Ui.Click(form, "View", "Table view");
			// Modes[1] is the table view, and RealMode is the mode now shown.
			Assert.Same(container.Modes[1], container.RealMode);
			Assert.True(((Control)container.Modes[1]).Visible);
			Assert.False(((Control)container.Modes[0]).Visible);
			Assert.True(table.Checked);
			Assert.False(log.Checked);
			Ui.Find<ListBox>(container, "m_lstModes").SelectedIndex = 0;
			// Choosing a mode in the mode list also moves the check in the View menu.
			Assert.True(log.Checked);
		}
	}

	[Fact]
	public void ExitClosesAndTheLayoutIsRestoredAtTheNextStart()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
		{
			MainContainerControlEnterprise container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
			Ui.Click(form, "Show Menu");
			Ui.Click(form, "Favorites");
			container.MenuWidth = 260;
			Ui.Click(form, "File", "Exit");
			Assert.True(form.IsDisposed);
		}
		// NewUserData is not called again, so this window reads the layout that Exit saved into
		// the same folder.
		using(MainForm form = Ui.OpenMainForm())
		{
			MainContainerControlEnterprise container = Ui.Field<MainContainerControlEnterprise>(form, "m_mainContainerControl");
			Assert.False(container.ShowMenu);
			Assert.False(container.ShowFavorites);
			Assert.Equal(260, container.MenuWidth);
			Assert.False(((ToolStripButton)Ui.Item(form, "Show Menu")).Checked);
			// The restored width of 260 gives a status width of 246, the same 14 less.
			Assert.Equal(246, Ui.Status(form).Items[0].Width);
		}
	}
}
