/*
 * Shows a prompt over a combo box filled with the given values, preselects the first, and closes
 * through the buttons' DialogResult without checking the choice.
 */
using System.Windows.Forms;

namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	/// <summary>
	/// Asks for one value from a list; an editable list also takes a value typed in.
	/// </summary>
	public class PickDialog : Quest.LogReader.SqlServer.UI.Templates.Form
	{
		#region Members

		private System.Windows.Forms.Label m_lblPrompt;
		private System.Windows.Forms.ComboBox m_cmbValue;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		#endregion

		#region Constructors

		public PickDialog(string title, string prompt, string[] values, bool editable)
		{
			InitializeComponent();
			this.Text = title;
			m_lblPrompt.Text = prompt;
			m_cmbValue.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			m_cmbValue.Items.AddRange(values);
			if(values.Length > 0)
				m_cmbValue.SelectedIndex = 0;
		}

		#endregion

		#region Public Properties

		public string Value
		{
			// Returns the trimmed combo text: the chosen item for a fixed list, or whatever was
			// typed for an editable one. It is empty when the list had no values and nothing was
			// typed.
			get { return m_cmbValue.Text.Trim(); }
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.m_lblPrompt = new System.Windows.Forms.Label();
			this.m_cmbValue = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblPrompt
			// 
			this.m_lblPrompt.Location = new System.Drawing.Point(12, 12);
			this.m_lblPrompt.Name = "m_lblPrompt";
			this.m_lblPrompt.Size = new System.Drawing.Size(296, 16);
			// 
			// m_cmbValue
			// 
			this.m_cmbValue.Location = new System.Drawing.Point(12, 32);
			this.m_cmbValue.Name = "m_cmbValue";
			this.m_cmbValue.Size = new System.Drawing.Size(296, 21);
			this.m_cmbValue.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(152, 68);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = Settings.GetString("Text_OK");
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(233, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = Settings.GetString("Text_Cancel");
			// 
			// PickDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(320, 103);
			this.Controls.Add(this.m_lblPrompt);
			this.Controls.Add(this.m_cmbValue);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PickDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion
	}
}
