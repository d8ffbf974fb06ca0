/*
 * Shows the stored trace interval in a spinner limited to 1 through 3600 and writes it back to
 * Settings only when OK is pressed. Cancel closes through its DialogResult and leaves Settings
 * unchanged.
 */
namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	/// <summary>
	/// Edits the options that the program reads; OK saves them, Cancel leaves them as they were.
	/// </summary>
	public class OptionsForm : Quest.LogReader.SqlServer.UI.Templates.Form
	{
		#region Members

		private System.Windows.Forms.Label m_lblTraceInterval;
		private System.Windows.Forms.NumericUpDown m_numTraceInterval;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		#endregion

		#region Constructors

		public OptionsForm()
		{
			InitializeComponent();
			// If the stored interval is outside the spinner's range, this assignment throws.
			m_numTraceInterval.Value = Settings.TraceInterval;
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.m_lblTraceInterval = new System.Windows.Forms.Label();
			this.m_numTraceInterval = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_numTraceInterval)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblTraceInterval
			// 
			this.m_lblTraceInterval.Location = new System.Drawing.Point(12, 15);
			this.m_lblTraceInterval.Name = "m_lblTraceInterval";
			this.m_lblTraceInterval.Size = new System.Drawing.Size(200, 16);
			this.m_lblTraceInterval.Text = Settings.GetString("Text_TraceInterval");
			// 
			// m_numTraceInterval
			// 
			this.m_numTraceInterval.Location = new System.Drawing.Point(218, 12);
			this.m_numTraceInterval.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
			this.m_numTraceInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.m_numTraceInterval.Name = "m_numTraceInterval";
			this.m_numTraceInterval.Size = new System.Drawing.Size(90, 20);
			this.m_numTraceInterval.TabIndex = 0;
			this.m_numTraceInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(152, 48);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = Settings.GetString("Text_OK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(233, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = Settings.GetString("Text_Cancel");
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(320, 83);
			this.Controls.Add(this.m_lblTraceInterval);
			this.Controls.Add(this.m_numTraceInterval);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowInTaskbar = false;
			this.Text = Settings.GetString("Text_Options");
			((System.ComponentModel.ISupportInitialize)(this.m_numTraceInterval)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Event Handlers

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Settings.TraceInterval = (int)m_numTraceInterval.Value;
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		#endregion
	}
}
