using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the program's windows as a user would: menus by caption, dialogs as they open.</summary>
static class Ui
{
	/// <summary>A fresh folder for the user's data, so each test starts with no saved layout.</summary>
	public static string NewUserData()
	{
		Settings.UserDataDirectory = Path.Combine(Path.GetTempPath(), "lr-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Settings.UserDataDirectory);
		return Settings.UserDataDirectory;
	}

	/// <summary>Starts the main window as Main does behind the licence gate: the splash on its own thread first.</summary>
	public static MainForm OpenMainForm()
	{
		FieldInfo splash = typeof(MainForm).GetField("s_splash", BindingFlags.NonPublic | BindingFlags.Static);
		splash.SetValue(null, null);
		MethodInfo show = typeof(MainForm).GetMethod("showSplashScreen", BindingFlags.NonPublic | BindingFlags.Static);
		new Thread(() => show.Invoke(null, null)).Start();
		while(splash.GetValue(null) == null)
			Thread.Sleep(10);
		MainForm form = new MainForm();
		form.Show();
		Pump();
		return form;
	}

	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	public static void Pump()
	{
		for(int i = 0; i < 5; i++)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	public static string Plain(string caption)
	{
		return caption.Replace("&", "").Replace("...", "");
	}

	/// <summary>The strip item reached through the captions, from a strip of the form down its menus.</summary>
	public static ToolStripItem Item(Control form, params string[] path)
	{
		foreach(Control control in form.Controls)
			if(control is ToolStrip)
			{
				ToolStripItemCollection items = ((ToolStrip)control).Items;
				for(int i = 0; ; i++)
				{
					ToolStripItem found = null;
					foreach(ToolStripItem item in items)
						if(Plain(item.Text ?? "") == path[i])
							found = item;
					if(found == null)
						break;
					if(i == path.Length - 1)
						return found;
					items = ((ToolStripDropDownItem)found).DropDownItems;
				}
			}
		throw new ArgumentException("no item " + string.Join(" > ", path));
	}

	public static void Click(Control form, params string[] path)
	{
		Item(form, path).PerformClick();
		Pump();
	}

	/// <summary>Answers a save or open file dialog with a file, and a file type when given.</summary>
	public static Action<Form> FileDialog(string file, int type = -1)
	{
		return dialog =>
		{
			foreach(Control control in dialog.Controls)
				if(control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
					control.Text = file;
				else if(control.GetType() == typeof(ComboBox) && type >= 0)
					((ComboBox)control).SelectedIndex = type;
			foreach(Control control in dialog.Controls)
				if(control is Button && (control.Text == "Save" || control.Text == "Open"))
					((Button)control).PerformClick();
		};
	}

	/// <summary>
	/// Writes a program that records its arguments in a file, for the program to start in place
	/// of a host's viewer; returns the file, once the program has written it or after 10 s.
	/// </summary>
	public static string FakeProgram(string path, Action run)
	{
		string output = path + ".args";
		File.WriteAllText(path, "#!/bin/sh\necho \"$@\" > \"" + output + "\"\n");
		Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
		run();
		for(int i = 0; i < 100 && !File.Exists(output); i++)
			Thread.Sleep(100);
		Thread.Sleep(200);
		return File.ReadAllText(output).Trim();
	}

	/// <summary>The text of a message box.</summary>
	public static string Text(Form message)
	{
		return (string)message.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(message);
	}

	public static StatusStrip Status(Form form)
	{
		foreach(Control control in form.Controls)
			if(control is StatusStrip)
				return (StatusStrip)control;
		return null;
	}

	public static T Find<T>(Control owner, string name) where T : Control
	{
		return (T)owner.Controls.Find(name, true)[0];
	}

	/// <summary>
	/// Runs an action that opens modal windows, and hands each window, as it opens, to the next
	/// answer, which must close it. Fails when a window is left unanswered or an answer unused.
	/// </summary>
	public static void Answer(Action action, params Action<Form>[] answers)
	{
		Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
		HashSet<Form> seen = new HashSet<Form>();
		List<Form> opened = new List<Form>();
		foreach(Form open in Application.OpenForms)
			seen.Add(open);
		DateTime deadline = DateTime.Now.AddSeconds(30);
		Exception failure = null;
		using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
		{
			timer.Interval = 100;
			timer.Tick += delegate
			{
				if(DateTime.Now > deadline)
				{
					failure = failure ?? new TimeoutException("a window was left open");
					opened.ForEach(window => window.Close());
				}
				foreach(Form open in Application.OpenForms)
					if(!seen.Contains(open) && open.Visible)
					{
						Form window = open;
						seen.Add(window);
						opened.Add(window);
						// Answered from the window's own messages, not from this tick, so that the
						// timer goes on ticking for the windows that the answer opens in turn.
						window.BeginInvoke((MethodInvoker)delegate
						{
							try
							{
								if(queue.Count == 0)
									throw new InvalidOperationException("unexpected window " + window.Text);
								queue.Dequeue()(window);
							}
							catch(Exception ex)
							{
								failure = failure ?? ex;
								window.Close();
							}
						});
						break;
					}
			};
			timer.Start();
			action();
		}
		if(failure != null)
			throw new Exception("answer failed", failure);
		Assert.Empty(queue);
	}
}
