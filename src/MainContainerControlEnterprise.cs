#region Using Directives

using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraBars;

using Quest.LogReader.SqlServer.PL;
using Quest.LogReader.SqlServer.Utility;
using Quest.LogReader.SqlServer.UI;
using Quest.LogReader.SqlServer.UI.Dialogs;

#endregion

namespace Quest.LogReader.SqlServer.Enterprise
{
	/// <summary>
	/// The main window's content: on the left the menu panel listing the modes, with the favorites
	/// under it; on the right the filter and grouping panels over the current mode's list.
	/// </summary>
	public class MainContainerControlEnterprise : System.Windows.Forms.UserControl
	{

		#region Members

		private const string c_visionFile = "vision.txt";

		private System.Windows.Forms.Panel m_panelMenu;
		private System.Windows.Forms.ListBox m_lstModes;
		private System.Windows.Forms.Label m_lblFavorites;
		private System.Windows.Forms.ListBox m_lstFavorites;
		private System.Windows.Forms.Splitter m_splitter;
		private System.Windows.Forms.Panel m_panelMain;
		private System.Windows.Forms.Panel m_panelFilter;
		private System.Windows.Forms.Label m_lblFilter;
		private System.Windows.Forms.TextBox m_txtFilter;
		private System.Windows.Forms.Panel m_panelGrouping;
		private System.Windows.Forms.Label m_lblGrouping;
		private System.Windows.Forms.ComboBox m_cmbGrouping;
		private RecordsView m_logView;
		private RecordsView m_tableView;
		private System.Windows.Forms.Timer m_traceTimer;

		private IModeHandler m_realMode;
		private PL.LogReader m_logReader;
		private bool m_showMenu = true;
		private bool m_showFavorites = true;
		private bool m_showFilter;
		private bool m_showGrouping;
		private ExportFormat m_exportFormat = ExportFormat.Text;

		public event EventHandler InternalResize;
		public event EventHandler ModeChanged;
		public event EventHandler ProjectChanged;
		public event EventHandler ActionsChanged;

		#endregion

		#region Constructors

		public MainContainerControlEnterprise()
		{
			InitializeComponent();

			foreach(IModeHandler mode in Modes)
				m_lstModes.Items.Add(mode.Caption);
			RealMode = m_logView;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The modes, in the order the menu panel lists them.
		/// </summary>
		public IModeHandler[] Modes
		{
			get { return new IModeHandler[] { m_logView, m_tableView }; }
		}

		public IModeHandler RealMode
		{
			get { return m_realMode; }
			set
			{
				if(value == m_realMode)
					return;
				m_realMode = value;
				m_logView.Visible = value == m_logView;
				m_tableView.Visible = value == m_tableView;
				m_lstModes.SelectedIndex = Array.IndexOf(Modes, value);
				fillGroupingColumns();
				if(ModeChanged != null)
					ModeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The reader of the open project; null when no project is open.
		/// </summary>
		public PL.LogReader LogReader
		{
			get { return m_logReader; }
		}

		public bool ShowMenu
		{
			get { return m_showMenu; }
			set
			{
				m_showMenu = value;
				m_panelMenu.Visible = value;
				m_splitter.Visible = value;
			}
		}

		public int MenuWidth
		{
			get { return m_panelMenu.Width; }
			set { m_panelMenu.Width = value; }
		}

		public bool ShowFavorites
		{
			get { return m_showFavorites; }
			set
			{
				m_showFavorites = value;
				m_lblFavorites.Visible = value;
				m_lstFavorites.Visible = value;
			}
		}

		public bool ShowFilter
		{
			get { return m_showFilter; }
			set
			{
				m_showFilter = value;
				m_panelFilter.Visible = value;
				fill();
			}
		}

		public bool ShowGrouping
		{
			get { return m_showGrouping; }
			set
			{
				m_showGrouping = value;
				m_panelGrouping.Visible = value;
				fill();
			}
		}

		/// <summary>
		/// Filter, grouping and find need the current mode to hold rows.
		/// </summary>
		public bool HasFilter
		{
			get { return m_realMode.Table != null && m_realMode.Table.Rows.Count > 0; }
		}

		public bool HasGrouping
		{
			get { return HasFilter; }
		}

		public bool CanFindText
		{
			get { return HasFilter; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Whether the action can run now: each needs what it works on.
		/// </summary>
		public bool ValidateAction(ActionCode code)
		{
			switch(code)
			{
				case ActionCode.CreateNewProject :
				case ActionCode.InstallQuestAgent :
				case ActionCode.ShowAboutBox :
					return true;
				case ActionCode.RefreshData :
					return m_logReader != null;
				case ActionCode.PrintAction :
				case ActionCode.ExportToAction :
					return HasFilter;
				case ActionCode.ExportToFile :
					return m_realMode == m_logView && HasFilter;
				case ActionCode.RestoreDeletedTable :
					return m_logReader != null && LogScripts.Tables(m_logView.Table, LogScripts.DropTable).Length > 0;
				case ActionCode.CreateTableView :
					return m_logReader != null && m_logView.Table.Rows.Count > 0;
				case ActionCode.TraceStart :
					return m_logReader != null && m_logReader.LoadParameters.LoadMode == LogLoadMode.DataBase && !m_traceTimer.Enabled;
				case ActionCode.TraceStop :
					return m_traceTimer.Enabled;
				default :
					return false;
			}
		}

		/// <summary>
		/// Runs the action when it is valid.
		/// </summary>
		public void ExecuteAction(ActionCode code)
		{
			if(!ValidateAction(code))
				return;
			switch(code)
			{
				case ActionCode.CreateNewProject :
					using(NewProjectDialog dialog = new NewProjectDialog())
						if(dialog.ShowDialog(this) == DialogResult.OK)
							openProject(dialog.Parameters);
					break;
				case ActionCode.RefreshData :
					refreshData();
					break;
				case ActionCode.PrintAction :
					print();
					break;
				case ActionCode.ExportToAction :
					exportTo();
					break;
				case ActionCode.ExportToFile :
					exportScript();
					break;
				case ActionCode.RestoreDeletedTable :
					restoreTable();
					break;
				case ActionCode.CreateTableView :
					createTableView();
					break;
				case ActionCode.TraceStart :
					m_traceTimer.Interval = Settings.TraceInterval * 1000;
					m_traceTimer.Start();
					setStatus(Settings.GetString("Text_TraceRunning", m_logView.Table.Rows.Count));
					onActionsChanged();
					break;
				case ActionCode.TraceStop :
					stopTrace();
					break;
				case ActionCode.InstallQuestAgent :
					installAgent();
					break;
				case ActionCode.ShowAboutBox :
					MessageBox.Show(this, Settings.GetString("Text_About", Settings.AppName, typeof(MainContainerControlEnterprise).Assembly.GetName().Version, Settings.LicenseKey, Settings.LicenseSite, Settings.LicenseText), Settings.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
			}
		}

		/// <summary>
		/// Lists the export formats under the button; choosing one exports in it, and the button
		/// itself repeats the last one chosen.
		/// </summary>
		public void InitializeExportToItems(BarButtonItem button, PopupMenu popup)
		{
			foreach(ExportFormat format in Enum.GetValues(typeof(ExportFormat)))
			{
				BarButtonItem item = new BarButtonItem();
				item.Caption = Settings.GetString("Text_Export" + format);
				item.Tag = format;
				item.ItemClick += new ItemClickEventHandler(this.exportFormat_ItemClick);
				popup.AddItem(item);
			}
		}

		/// <summary>
		/// Selects the next row of the current mode that holds the text.
		/// </summary>
		public void FindText(string text)
		{
			if(!m_realMode.FindNext(text))
				MessageBox.Show(this, Settings.GetString("Text_NotFound", text), Settings.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Opens the help page shipped beside the program.
		/// </summary>
		public void ShowHelp()
		{
			Help.ShowHelp(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogReader.htm"));
		}

		/// <summary>
		/// Restores the layout that SaveVision kept.
		/// </summary>
		public void LoadVision()
		{
			NameValueCollection values = ValueFile.Read(c_visionFile);
			if(values["ShowMenu"] != null)
				ShowMenu = Convert.ToBoolean(values["ShowMenu"]);
			if(values["MenuWidth"] != null)
				MenuWidth = Convert.ToInt32(values["MenuWidth"]);
			if(values["ShowFavorites"] != null)
				ShowFavorites = Convert.ToBoolean(values["ShowFavorites"]);
			foreach(string favorite in values.GetValues("Favorite") ?? new string[0])
			{
				string[] fields = favorite.Split('\t');
				m_lstFavorites.Items.Add(new LoadParameters((LogLoadMode)Enum.Parse(typeof(LogLoadMode), fields[0]), fields[1], fields[2], fields[3]));
			}
		}

		public void SaveVision()
		{
			NameValueCollection values = new NameValueCollection();
			values.Add("ShowMenu", ShowMenu.ToString());
			values.Add("MenuWidth", MenuWidth.ToString());
			values.Add("ShowFavorites", ShowFavorites.ToString());
			foreach(LoadParameters favorite in m_lstFavorites.Items)
				values.Add("Favorite", string.Join("\t", new string[] { favorite.LoadMode.ToString(), favorite.Server, favorite.Database, favorite.FileName }));
			ValueFile.Write(c_visionFile, values);
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.m_panelMenu = new System.Windows.Forms.Panel();
			this.m_lstModes = new System.Windows.Forms.ListBox();
			this.m_lblFavorites = new System.Windows.Forms.Label();
			this.m_lstFavorites = new System.Windows.Forms.ListBox();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.m_panelMain = new System.Windows.Forms.Panel();
			this.m_panelFilter = new System.Windows.Forms.Panel();
			this.m_lblFilter = new System.Windows.Forms.Label();
			this.m_txtFilter = new System.Windows.Forms.TextBox();
			this.m_panelGrouping = new System.Windows.Forms.Panel();
			this.m_lblGrouping = new System.Windows.Forms.Label();
			this.m_cmbGrouping = new System.Windows.Forms.ComboBox();
			this.m_logView = new RecordsView(Settings.GetString("Text_ModeLog"));
			this.m_tableView = new RecordsView(Settings.GetString("Text_ModeTableView"));
			this.m_traceTimer = new System.Windows.Forms.Timer();
			this.m_panelMenu.SuspendLayout();
			this.m_panelMain.SuspendLayout();
			this.m_panelFilter.SuspendLayout();
			this.m_panelGrouping.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panelMenu
			// 
			this.m_panelMenu.Controls.Add(this.m_lstFavorites);
			this.m_panelMenu.Controls.Add(this.m_lblFavorites);
			this.m_panelMenu.Controls.Add(this.m_lstModes);
			this.m_panelMenu.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_panelMenu.Name = "m_panelMenu";
			this.m_panelMenu.Width = 214;
			this.m_panelMenu.SizeChanged += new System.EventHandler(this.m_panelMenu_SizeChanged);
			// 
			// m_lstModes
			// 
			this.m_lstModes.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lstModes.IntegralHeight = false;
			this.m_lstModes.Name = "m_lstModes";
			this.m_lstModes.Height = 60;
			this.m_lstModes.SelectedIndexChanged += new System.EventHandler(this.m_lstModes_SelectedIndexChanged);
			// 
			// m_lblFavorites
			// 
			this.m_lblFavorites.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblFavorites.Name = "m_lblFavorites";
			this.m_lblFavorites.Text = Settings.GetString("Text_Favorites");
			this.m_lblFavorites.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.m_lblFavorites.Height = 24;
			// 
			// m_lstFavorites
			// 
			this.m_lstFavorites.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lstFavorites.IntegralHeight = false;
			this.m_lstFavorites.Name = "m_lstFavorites";
			this.m_lstFavorites.DoubleClick += new System.EventHandler(this.m_lstFavorites_DoubleClick);
			// 
			// m_splitter
			// 
			this.m_splitter.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_splitter.Name = "m_splitter";
			// 
			// m_panelMain
			// 
			this.m_panelMain.Controls.Add(this.m_logView);
			this.m_panelMain.Controls.Add(this.m_tableView);
			this.m_panelMain.Controls.Add(this.m_panelGrouping);
			this.m_panelMain.Controls.Add(this.m_panelFilter);
			this.m_panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panelMain.Name = "m_panelMain";
			// 
			// m_panelFilter
			// 
			this.m_panelFilter.Controls.Add(this.m_txtFilter);
			this.m_panelFilter.Controls.Add(this.m_lblFilter);
			this.m_panelFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelFilter.Height = 28;
			this.m_panelFilter.Name = "m_panelFilter";
			// 
			// m_lblFilter
			// 
			this.m_lblFilter.Location = new System.Drawing.Point(4, 6);
			this.m_lblFilter.Name = "m_lblFilter";
			this.m_lblFilter.Size = new System.Drawing.Size(80, 16);
			this.m_lblFilter.Text = Settings.GetString("Text_Filter");
			// 
			// m_txtFilter
			// 
			this.m_txtFilter.Location = new System.Drawing.Point(88, 3);
			this.m_txtFilter.Name = "m_txtFilter";
			this.m_txtFilter.Size = new System.Drawing.Size(240, 20);
			this.m_txtFilter.TextChanged += new System.EventHandler(this.m_txtFilter_TextChanged);
			// 
			// m_panelGrouping
			// 
			this.m_panelGrouping.Controls.Add(this.m_cmbGrouping);
			this.m_panelGrouping.Controls.Add(this.m_lblGrouping);
			this.m_panelGrouping.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelGrouping.Height = 28;
			this.m_panelGrouping.Name = "m_panelGrouping";
			// 
			// m_lblGrouping
			// 
			this.m_lblGrouping.Location = new System.Drawing.Point(4, 6);
			this.m_lblGrouping.Name = "m_lblGrouping";
			this.m_lblGrouping.Size = new System.Drawing.Size(80, 16);
			this.m_lblGrouping.Text = Settings.GetString("Text_GroupBy");
			// 
			// m_cmbGrouping
			// 
			this.m_cmbGrouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbGrouping.Location = new System.Drawing.Point(88, 3);
			this.m_cmbGrouping.Name = "m_cmbGrouping";
			this.m_cmbGrouping.Size = new System.Drawing.Size(240, 21);
			this.m_cmbGrouping.SelectedIndexChanged += new System.EventHandler(this.m_cmbGrouping_SelectedIndexChanged);
			// 
			// m_logView
			// 
			this.m_logView.Name = "m_logView";
			// 
			// m_tableView
			// 
			this.m_tableView.Name = "m_tableView";
			// 
			// m_traceTimer
			// 
			this.m_traceTimer.Tick += new System.EventHandler(this.m_traceTimer_Tick);
			// 
			// MainContainerControlEnterprise
			// 
			this.Controls.Add(this.m_panelMain);
			this.Controls.Add(this.m_splitter);
			this.Controls.Add(this.m_panelMenu);
			this.Name = "MainContainerControlEnterprise";
			this.m_panelMenu.ResumeLayout(false);
			this.m_panelMain.ResumeLayout(false);
			this.m_panelFilter.ResumeLayout(false);
			this.m_panelFilter.PerformLayout();
			this.m_panelGrouping.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Reads the log of the parameters into the "Log" mode and makes it the open project. A log
		/// that cannot be read is reported and leaves the open project as it was.
		/// </summary>
		private void openProject(LoadParameters parameters)
		{
			PL.LogReader reader = new PL.LogReader(parameters);
			DataTable records;
			try
			{
				records = reader.ReadLog();
			}
			catch(Exception ex)
			{
				Settings.WriteLog(ex, true);
				return;
			}
			stopTrace();
			m_logReader = reader;
			setRows(m_tableView, null);
			setRows(m_logView, records);
			bool known = false;
			foreach(LoadParameters favorite in m_lstFavorites.Items)
				known |= favorite.ToString() == parameters.ToString();
			if(!known)
				m_lstFavorites.Items.Add(parameters);
			RealMode = m_logView;
			if(ProjectChanged != null)
				ProjectChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Ends a running trace.
		/// </summary>
		private void stopTrace()
		{
			if(!m_traceTimer.Enabled)
				return;
			m_traceTimer.Stop();
			setStatus(Settings.GetString("Text_RecordsRead", m_logView.Table.Rows.Count));
			onActionsChanged();
		}

		/// <summary>
		/// Installs the agent on the server that the user names, the open project's offered.
		/// </summary>
		private void installAgent()
		{
			string server = pick(Settings.GetString("Text_InstallAgent"), m_logReader == null ? new string[0] : new string[] { m_logReader.Server }, true);
			if(server == null)
				return;
			try
			{
				new PL.LogReader(new LoadParameters(LogLoadMode.DataBase, server, string.Empty, string.Empty)).InstallAgent();
				MessageBox.Show(this, Settings.GetString("Text_AgentInstalled", server), Settings.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(Exception ex)
			{
				Settings.WriteLog(ex, true);
			}
		}

		/// <summary>
		/// Reads the open project's log again.
		/// </summary>
		private void refreshData()
		{
			try
			{
				setRows(m_logView, m_logReader.ReadLog());
			}
			catch(Exception ex)
			{
				Settings.WriteLog(ex, true);
			}
			onActionsChanged();
		}

		/// <summary>
		/// Gives a mode its rows and lists them; the status tells how many records the log holds.
		/// </summary>
		private void setRows(IModeHandler mode, DataTable rows)
		{
			mode.Table = rows;
			if(mode == m_realMode)
				fillGroupingColumns();
			if(mode == m_logView)
				setStatus(Settings.GetString("Text_RecordsRead", rows.Rows.Count));
		}

		/// <summary>
		/// Shows the print preview of the rows listed.
		/// </summary>
		private void print()
		{
			try
			{
				using(RowsPrintDocument document = new RowsPrintDocument(m_realMode.Caption, m_realMode.Table, m_realMode.ShownRows))
				using(PrintPreviewDialog preview = new PrintPreviewDialog())
				{
					preview.Document = document;
					preview.ShowDialog(this);
				}
			}
			catch(Exception ex)
			{
				Settings.WriteLog(ex, true);
			}
		}

		/// <summary>
		/// Saves the rows listed, in the last export format chosen, to a file that the user picks.
		/// </summary>
		private void exportTo()
		{
			string file = askFile(RowsExporter.Filter(m_exportFormat));
			if(file != null)
				using(StreamWriter writer = new StreamWriter(file))
					RowsExporter.Write(writer, m_exportFormat, m_realMode.Table, m_realMode.ShownRows);
		}

		/// <summary>
		/// Saves the undo or the redo script, as the user chooses, of the selected records, or of
		/// all the records listed when none is selected.
		/// </summary>
		private void exportScript()
		{
			DataRow[] records = m_logView.SelectedRows.Length > 0 ? m_logView.SelectedRows : m_logView.ShownRows;
			int type;
			string file = askFile(Settings.GetString("Text_FileTypeScripts"), out type);
			if(file != null)
				using(StreamWriter writer = new StreamWriter(file))
					if(type == 1)
						LogScripts.WriteUndo(writer, records);
					else
						LogScripts.WriteRedo(writer, records);
		}

		/// <summary>
		/// Saves the script that restores a dropped table, which the user picks.
		/// </summary>
		private void restoreTable()
		{
			string table = pick(Settings.GetString("Text_RestoreTable"), LogScripts.Tables(m_logView.Table, LogScripts.DropTable), false);
			if(table == null)
				return;
			StringWriter script = new StringWriter();
			try
			{
				LogScripts.WriteRestore(script, m_logView.Table, table);
			}
			catch(InvalidOperationException ex)
			{
				Settings.WriteLog(ex, true);
				return;
			}
			string file = askFile(Settings.GetString("Text_FileTypeSql"));
			if(file != null)
				File.WriteAllText(file, script.ToString());
		}

		/// <summary>
		/// Replays the changes of a table, which the user picks, into the "Table view" mode and
		/// shows it.
		/// </summary>
		private void createTableView()
		{
			string table = pick(Settings.GetString("Text_CreateTableView"), LogScripts.Tables(m_logView.Table, null), false);
			if(table == null)
				return;
			setRows(m_tableView, LogScripts.Replay(m_logView.Table, table));
			RealMode = m_tableView;
		}

		/// <summary>
		/// The value that the user picks in the pick dialog; null when cancelled.
		/// </summary>
		private string pick(string prompt, string[] values, bool editable)
		{
			using(PickDialog dialog = new PickDialog(Settings.AppName, prompt, values, editable))
				return dialog.ShowDialog(this) == DialogResult.OK && dialog.Value.Length > 0 ? dialog.Value : null;
		}

		private string askFile(string filter)
		{
			int type;
			return askFile(filter, out type);
		}

		/// <summary>
		/// The file that the user chooses to save to, and the number of the file type chosen;
		/// null when cancelled.
		/// </summary>
		private string askFile(string filter, out int type)
		{
			using(SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = filter;
				string file = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
				type = dialog.FilterIndex;
				return file;
			}
		}

		private void onActionsChanged()
		{
			if(ActionsChanged != null)
				ActionsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Lists the current mode's rows through the filter and grouping that are shown.
		/// </summary>
		private void fill()
		{
			m_realMode.Fill(m_showFilter ? m_txtFilter.Text : string.Empty, m_showGrouping ? (string)m_cmbGrouping.SelectedItem : null);
		}

		/// <summary>
		/// Offers the current mode's columns for grouping, keeping the chosen one when it is there.
		/// </summary>
		private void fillGroupingColumns()
		{
			string chosen = m_cmbGrouping.Text;
			m_cmbGrouping.Items.Clear();
			if(m_realMode.Table != null)
				foreach(DataColumn column in m_realMode.Table.Columns)
					m_cmbGrouping.Items.Add(column.ColumnName);
			if(m_cmbGrouping.Items.Count > 0)
				m_cmbGrouping.SelectedIndex = Math.Max(0, m_cmbGrouping.Items.IndexOf(chosen));
			fill();
		}

		/// <summary>
		/// Shows a text in the main window's status label.
		/// </summary>
		private void setStatus(string text)
		{
			MainForm form = FindForm() as MainForm;
			if(form != null)
				form.m_lblStatus.Caption = text;
		}

		#endregion

		#region Event Handlers

		private void m_panelMenu_SizeChanged(object sender, System.EventArgs e)
		{
			if(InternalResize != null)
				InternalResize(this, EventArgs.Empty);
		}

		private void m_lstModes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_lstModes.SelectedIndex >= 0)
				RealMode = Modes[m_lstModes.SelectedIndex];
		}

		/// <summary>
		/// Appends the records that the live log gained since the last read; an error ends the
		/// trace.
		/// </summary>
		private void m_traceTimer_Tick(object sender, System.EventArgs e)
		{
			try
			{
				DataTable records = m_logReader.ReadLog();
				DataTable shown = m_logView.Table;
				if(records.Rows.Count <= shown.Rows.Count)
					return;
				for(int i = shown.Rows.Count; i < records.Rows.Count; i++)
					shown.ImportRow(records.Rows[i]);
				setRows(m_logView, shown);
				setStatus(Settings.GetString("Text_TraceRunning", shown.Rows.Count));
				onActionsChanged();
			}
			catch(Exception ex)
			{
				stopTrace();
				Settings.WriteLog(ex, true);
			}
		}

		private void m_lstFavorites_DoubleClick(object sender, System.EventArgs e)
		{
			if(m_lstFavorites.SelectedItem != null)
				openProject((LoadParameters)m_lstFavorites.SelectedItem);
		}

		private void exportFormat_ItemClick(object sender, ItemClickEventArgs e)
		{
			m_exportFormat = (ExportFormat)e.Item.Tag;
			ExecuteAction(ActionCode.ExportToAction);
		}

		private void m_txtFilter_TextChanged(object sender, System.EventArgs e)
		{
			fill();
		}

		private void m_cmbGrouping_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			fill();
		}

		#endregion
	}
}
