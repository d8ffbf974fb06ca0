/*
 * Sends a subject and a message through the mail client named in the exe's configuration, as a
 * mailto: link. Send is enabled only while the message holds more than white space.
 */
using System;
using System.Diagnostics;

namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	/// <summary>
	/// Takes a subject and a message and sends them as a mail through the system's mail client.
	/// </summary>
	public class FeedbackDialog : Quest.LogReader.SqlServer.UI.Templates.Form
	{
		#region Members

		private System.Windows.Forms.Label m_lblSubject;
		private System.Windows.Forms.TextBox m_txtSubject;
		private System.Windows.Forms.Label m_lblMessage;
		private System.Windows.Forms.TextBox m_txtMessage;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnCancel;

		#endregion

		#region Constructors

		public FeedbackDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.m_lblSubject = new System.Windows.Forms.Label();
			this.m_txtSubject = new System.Windows.Forms.TextBox();
			this.m_lblMessage = new System.Windows.Forms.Label();
			this.m_txtMessage = new System.Windows.Forms.TextBox();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblSubject
			// 
			this.m_lblSubject.Location = new System.Drawing.Point(12, 15);
			this.m_lblSubject.Name = "m_lblSubject";
			this.m_lblSubject.Size = new System.Drawing.Size(80, 16);
			this.m_lblSubject.Text = Settings.GetString("Text_Subject");
			// 
			// m_txtSubject
			// 
			this.m_txtSubject.Location = new System.Drawing.Point(96, 12);
			this.m_txtSubject.Name = "m_txtSubject";
			this.m_txtSubject.Size = new System.Drawing.Size(292, 20);
			this.m_txtSubject.TabIndex = 0;
			// 
			// m_lblMessage
			// 
			this.m_lblMessage.Location = new System.Drawing.Point(12, 44);
			this.m_lblMessage.Name = "m_lblMessage";
			this.m_lblMessage.Size = new System.Drawing.Size(80, 16);
			this.m_lblMessage.Text = Settings.GetString("Text_Message");
			// 
			// m_txtMessage
			// 
			this.m_txtMessage.Location = new System.Drawing.Point(96, 42);
			this.m_txtMessage.Multiline = true;
			this.m_txtMessage.Name = "m_txtMessage";
			this.m_txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_txtMessage.Size = new System.Drawing.Size(292, 120);
			this.m_txtMessage.TabIndex = 1;
			this.m_txtMessage.TextChanged += new System.EventHandler(this.m_txtMessage_TextChanged);
			// 
			// btnSend
			// 
			this.btnSend.Enabled = false;
			this.btnSend.Location = new System.Drawing.Point(232, 174);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(75, 23);
			this.btnSend.TabIndex = 2;
			this.btnSend.Text = Settings.GetString("Text_Send");
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(313, 174);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = Settings.GetString("Text_Cancel");
			// 
			// FeedbackDialog
			// 
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(400, 209);
			this.Controls.Add(this.m_lblSubject);
			this.Controls.Add(this.m_txtSubject);
			this.Controls.Add(this.m_lblMessage);
			this.Controls.Add(this.m_txtMessage);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FeedbackDialog";
			this.ShowInTaskbar = false;
			this.Text = Settings.GetString("Text_Feedback");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Event Handlers

		private void m_txtMessage_TextChanged(object sender, System.EventArgs e)
		{
			// Whitespace-only text, such as "  ", trims to nothing and keeps Send disabled.
			btnSend.Enabled = m_txtMessage.Text.Trim().Length > 0;
		}

		/// <summary>
		/// Opens a mailto: link holding the subject and the message with the mail client.
		/// </summary>
		private void btnSend_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Escaping keeps an & or ? in the texts from breaking the link's query; the quotes
				// pass the link as one argument.
				ProcessStartInfo mail = new ProcessStartInfo(Settings.MailClient, "\"mailto:" + Settings.FeedbackAddress + "?subject=" + Uri.EscapeDataString(m_txtSubject.Text) + "&body=" + Uri.EscapeDataString(m_txtMessage.Text) + "\"");
				mail.UseShellExecute = false;
				Process.Start(mail);
				// Reached only when the client started; a failure is logged and leaves the dialog
				// open.
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			catch(Exception ex)
			{
				Settings.WriteLog(ex, true);
			}
		}

		#endregion
	}
}
