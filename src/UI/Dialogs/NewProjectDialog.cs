/*
 * Collects a load mode, a server, a database and, for the two file modes, a file path, and turns
 * them into LoadParameters once OK passes its checks. The order of the mode list must match
 * LogLoadMode, because the selected index is cast to that enum both to enable the file field and
 * to build the result. Parameters stays null unless the OK handler completes, so a caller should
 * read it only after the dialog returns OK.
 */
using System;
using System.Windows.Forms;

using Quest.LogReader.SqlServer.PL;

namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	/// <summary>
	/// Asks where a new project reads its log from: the load mode, the server and database, and
	/// for an offline log or a backup the file.
	/// </summary>
	public class NewProjectDialog : Quest.LogReader.SqlServer.UI.Templates.Form
	{
		#region Members

		private System.Windows.Forms.Label m_lblMode;
		private System.Windows.Forms.ComboBox m_cmbMode;
		private System.Windows.Forms.Label m_lblServer;
		private System.Windows.Forms.TextBox m_txtServer;
		private System.Windows.Forms.Label m_lblDatabase;
		private System.Windows.Forms.TextBox m_txtDatabase;
		private System.Windows.Forms.Label m_lblFile;
		private System.Windows.Forms.TextBox m_txtFile;
		private System.Windows.Forms.Button m_btnBrowse;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private LoadParameters m_parameters;

		#endregion

		#region Constructors

		public NewProjectDialog()
		{
			InitializeComponent();
			m_cmbMode.Items.AddRange(new object[] {
				Settings.GetString("Text_ModeDataBase"),
				Settings.GetString("Text_ModeOffline"),
				Settings.GetString("Text_ModeBackup")});
			// InitializeComponent attaches the change handler before this line runs, so moving
			// from no selection runs it and the file field starts in the state the database mode
			// needs.
			m_cmbMode.SelectedIndex = (int)LogLoadMode.DataBase;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// What the dialog was answered with; set when it closes with OK.
		/// </summary>
		public LoadParameters Parameters
		{
			get { return m_parameters; }
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.m_lblMode = new System.Windows.Forms.Label();
			this.m_cmbMode = new System.Windows.Forms.ComboBox();
			this.m_lblServer = new System.Windows.Forms.Label();
			this.m_txtServer = new System.Windows.Forms.TextBox();
			this.m_lblDatabase = new System.Windows.Forms.Label();
			this.m_txtDatabase = new System.Windows.Forms.TextBox();
			this.m_lblFile = new System.Windows.Forms.Label();
			this.m_txtFile = new System.Windows.Forms.TextBox();
			this.m_btnBrowse = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblMode
			// 
			this.m_lblMode.Location = new System.Drawing.Point(12, 15);
			this.m_lblMode.Name = "m_lblMode";
			this.m_lblMode.Size = new System.Drawing.Size(80, 16);
			this.m_lblMode.Text = Settings.GetString("Text_LoadMode");
			// 
			// m_cmbMode
			// 
			this.m_cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbMode.Location = new System.Drawing.Point(96, 12);
			this.m_cmbMode.Name = "m_cmbMode";
			this.m_cmbMode.Size = new System.Drawing.Size(292, 21);
			this.m_cmbMode.TabIndex = 0;
			this.m_cmbMode.SelectedIndexChanged += new System.EventHandler(this.m_cmbMode_SelectedIndexChanged);
			// 
			// m_lblServer
			// 
			this.m_lblServer.Location = new System.Drawing.Point(12, 45);
			this.m_lblServer.Name = "m_lblServer";
			this.m_lblServer.Size = new System.Drawing.Size(80, 16);
			this.m_lblServer.Text = Settings.GetString("Text_Server");
			// 
			// m_txtServer
			// 
			this.m_txtServer.Location = new System.Drawing.Point(96, 42);
			this.m_txtServer.Name = "m_txtServer";
			this.m_txtServer.Size = new System.Drawing.Size(292, 20);
			this.m_txtServer.TabIndex = 1;
			// 
			// m_lblDatabase
			// 
			this.m_lblDatabase.Location = new System.Drawing.Point(12, 75);
			this.m_lblDatabase.Name = "m_lblDatabase";
			this.m_lblDatabase.Size = new System.Drawing.Size(80, 16);
			this.m_lblDatabase.Text = Settings.GetString("Text_Database");
			// 
			// m_txtDatabase
			// 
			this.m_txtDatabase.Location = new System.Drawing.Point(96, 72);
			this.m_txtDatabase.Name = "m_txtDatabase";
			this.m_txtDatabase.Size = new System.Drawing.Size(292, 20);
			this.m_txtDatabase.TabIndex = 2;
			// 
			// m_lblFile
			// 
			this.m_lblFile.Location = new System.Drawing.Point(12, 105);
			this.m_lblFile.Name = "m_lblFile";
			this.m_lblFile.Size = new System.Drawing.Size(80, 16);
			this.m_lblFile.Text = Settings.GetString("Text_File");
			// 
			// m_txtFile
			// 
			this.m_txtFile.Location = new System.Drawing.Point(96, 102);
			this.m_txtFile.Name = "m_txtFile";
			this.m_txtFile.Size = new System.Drawing.Size(260, 20);
			this.m_txtFile.TabIndex = 3;
			// 
			// m_btnBrowse
			// 
			this.m_btnBrowse.Location = new System.Drawing.Point(362, 101);
			this.m_btnBrowse.Name = "m_btnBrowse";
			this.m_btnBrowse.Size = new System.Drawing.Size(26, 22);
			this.m_btnBrowse.TabIndex = 4;
			this.m_btnBrowse.Text = "...";
			this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(232, 140);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = Settings.GetString("Text_OK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(313, 140);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = Settings.GetString("Text_Cancel");
			// 
			// NewProjectDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(400, 175);
			this.Controls.Add(this.m_lblMode);
			this.Controls.Add(this.m_cmbMode);
			this.Controls.Add(this.m_lblServer);
			this.Controls.Add(this.m_txtServer);
			this.Controls.Add(this.m_lblDatabase);
			this.Controls.Add(this.m_txtDatabase);
			this.Controls.Add(this.m_lblFile);
			this.Controls.Add(this.m_txtFile);
			this.Controls.Add(this.m_btnBrowse);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectDialog";
			this.ShowInTaskbar = false;
			this.Text = Settings.GetString("Text_NewProject");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Refuses an empty field with a message and leaves the focus in it.
		/// </summary>
		private bool isFilled(Label label, TextBox field)
		{
			if(field.Text.Trim().Length > 0)
				return true;
			// The label's text, with its trailing colon removed, names the empty field in the
			// warning.
			MessageBox.Show(this, Settings.GetString("Error_FieldEmpty", label.Text.TrimEnd(':')), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			field.Focus();
			return false;
		}

		#endregion

		#region Event Handlers

		private void m_cmbMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every mode other than DataBase reads from a file, so only those modes enable the
			// path box and its browse button.
			bool fromFile = m_cmbMode.SelectedIndex != (int)LogLoadMode.DataBase;
			m_txtFile.Enabled = fromFile;
			m_btnBrowse.Enabled = fromFile;
		}

		private void m_btnBrowse_Click(object sender, System.EventArgs e)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.FileName = m_txtFile.Text;
				if(dialog.ShowDialog(this) == DialogResult.OK)
					m_txtFile.Text = dialog.FileName;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Short-circuiting reports only the first empty field. The file is required only while
			// it is enabled. Leaving DialogResult unset keeps the dialog open for another try.
			if(!isFilled(m_lblServer, m_txtServer) || !isFilled(m_lblDatabase, m_txtDatabase) || (m_txtFile.Enabled && !isFilled(m_lblFile, m_txtFile)))
				return;
			m_parameters = new LoadParameters((LogLoadMode)m_cmbMode.SelectedIndex, m_txtServer.Text.Trim(), m_txtDatabase.Text.Trim(), m_txtFile.Text.Trim());
			DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
