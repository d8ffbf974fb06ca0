/*
 * Drives the main form through its menus and dialogs, checking tracing, agent install, options,
 * feedback, About and help. Ui.Answer runs a click and hands each window it opens to the handlers
 * in turn, and Ui.FakeProgram stands in for an outside program that the form starts, giving back
 * what it was handed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Xunit;

public class HostTests
{
	[Fact]
	public void TraceAppendsNewRecordsUntilStoppedAndEndsWithTheProject()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(ProjectTests.Log, out container))
		{
			// A one-second interval lets the pumping loops below see a traced record quickly.
			Settings.TraceInterval = 1;
			string log = Path.Combine(container.LogReader.Server, "Sales.log");
			Assert.False(Ui.Item(form, "Trace Stop").Enabled);
			Ui.Click(form, "Trace Start");
			Assert.False(Ui.Item(form, "Trace Start").Enabled);
			Assert.True(Ui.Item(form, "Trace Stop").Enabled);
			File.AppendAllText(log, "0005\t10:04\tT5\tDELETE\tdbo.T\tId=1;Name=Ann\n");
			// Pumps up to 40 times, stopping early once the appended record shows as the fifth
			// list item.
			for(int i = 0; i < 40 && ProjectTests.LogList(container).Items.Count < 5; i++)
				Ui.Pump();
			Assert.Equal(5, ProjectTests.LogList(container).Items.Count);
			Assert.Equal("Trace running: 5 records", Ui.Status(form).Items[0].Text);

			Ui.Click(form, "Trace Stop");
			Assert.True(Ui.Item(form, "Trace Start").Enabled);
			File.AppendAllText(log, "0006\t10:05\tT6\tDELETE\tdbo.T\tId=2;Name=Bob\n");
			// After Stop, the record appended next must not appear however long messages are
			// pumped, so the count stays at 5.
			for(int i = 0; i < 15; i++)
				Ui.Pump();
			Assert.Equal(5, ProjectTests.LogList(container).Items.Count);
			Assert.Equal("5 records read", Ui.Status(form).Items[0].Text);

			Ui.Click(form, "Trace Start");
			// Opening a new project while a trace runs must end the trace and leave both trace
			// commands disabled.
			Ui.Answer(() => Ui.Click(form, "New Project"), ProjectTests.Fill(1, "S", "D", log));
			Assert.False(Ui.Item(form, "Trace Stop").Enabled);
			Assert.False(Ui.Item(form, "Trace Start").Enabled);
		}
	}

	[Fact]
	public void InstallAgentInstallsOnTheServerChosenOrReportsItMissing()
	{
		MainContainerControlEnterprise container;
		using(MainForm form = ProjectTests.OpenProject(ProjectTests.Log, out container))
		{
			string server = container.LogReader.Server;
			// The dialog offers the current project's server first; the message box that follows
			// confirms the install, and the agent.installed file proves it reached that folder.
			Ui.Answer(() => Ui.Click(form, "Tools", "Install Agent"), dialog =>
			{
				Assert.Equal(server, Ui.Find<ComboBox>(dialog, "m_cmbValue").Text);
				Ui.Find<Button>(dialog, "btnOK").PerformClick();
			}, message =>
			{
				Assert.Equal("The agent is installed on " + server + ".", Ui.Text(message));
				message.Close();
			});
			Assert.True(File.Exists(Path.Combine(server, "agent.installed")));

			Ui.Answer(() => Ui.Click(form, "Tools", "Install Agent"), dialog =>
			{
				// A server name that is not an existing folder must yield the not-found message
				// rather than an install.
				Ui.Find<ComboBox>(dialog, "m_cmbValue").Text = server + "-missing";
				Ui.Find<Button>(dialog, "btnOK").PerformClick();
			}, message =>
			{
				Assert.Contains("-missing was not found", Ui.Text(message));
				message.Close();
			});
		}
	}

	[Fact]
	public void OptionsAreSavedOnOkAndLeftOnCancel()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
		{
			// Builds a dialog handler that sets the trace interval and presses the named button.
			Action<Form> set(int seconds, string button)
			{
				return dialog =>
				{
					Ui.Find<NumericUpDown>(dialog, "m_numTraceInterval").Value = seconds;
					Ui.Find<Button>(dialog, button).PerformClick();
				};
			}
			// A fresh user data folder gives the default interval of 5.
			Assert.Equal(5, Settings.TraceInterval);
			Ui.Answer(() => Ui.Click(form, "Tools", "Options"), set(7, "btnOK"));
			Assert.Equal(7, Settings.TraceInterval);
			// The dialog reopens showing the saved 7; setting 9 and pressing Cancel must leave the
			// setting at 7.
			Ui.Answer(() => Ui.Click(form, "Tools", "Options"), dialog =>
			{
				Assert.Equal(7, Ui.Find<NumericUpDown>(dialog, "m_numTraceInterval").Value);
				set(9, "btnCancel")(dialog);
			});
			Assert.Equal(7, Settings.TraceInterval);
		}
	}

	[Fact]
	public void FeedbackSendsAMailtoLinkOnceAMessageIsWritten()
	{
		string bin = Ui.NewUserData();
		// Puts the fake xdg-open first on the search path so the form's mail link goes to it.
		Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
		using(MainForm form = Ui.OpenMainForm())
		{
			string link = Ui.FakeProgram(Path.Combine(bin, "xdg-open"), () => Ui.Answer(() => Ui.Click(form, "Help", "Feedback"), dialog =>
			{
				Button send = Ui.Find<Button>(dialog, "btnSend");
				// Send stays disabled with only a subject and enables once the message is written;
				// "&" and spaces must be percent-encoded in the link, as %26 and %20.
				Ui.Find<TextBox>(dialog, "m_txtSubject").Text = "Hi & bye";
				Assert.False(send.Enabled);
				Ui.Find<TextBox>(dialog, "m_txtMessage").Text = "Works well";
				Assert.True(send.Enabled);
				send.PerformClick();
			}));
			Assert.Equal("mailto:logreader-feedback@example.com?subject=Hi%20%26%20bye&body=Works%20well", link);
		}
	}

	[Fact]
	public void AboutShowsNameVersionAndLicence()
	{
		Ui.NewUserData();
		using(MainForm form = Ui.OpenMainForm())
			Ui.Answer(() => Ui.Click(form, "Help", "About"), message =>
			{
				// With no licence, the serial and site lines are empty.
				Assert.Equal(Settings.AppName + "\nVersion 1.0.0.0\n\nLicense serial: \nSite: \n", Ui.Text(message));
				message.Close();
			});
	}

	[Fact]
	public void HelpOpensTheShippedPageInTheViewer()
	{
		string bin = Ui.NewUserData();
		string viewer = Path.Combine(bin, "viewer");
		// Points the help viewer variable at a fake program, which reports the page path it was
		// given.
		Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
		using(MainForm form = Ui.OpenMainForm())
		{
			string page = Ui.FakeProgram(viewer, () => Ui.Click(form, "Help", "Help Topics"));
			Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogReader.htm"), page);
			Assert.Contains("Create Table View", File.ReadAllText(page));
		}
	}
}
