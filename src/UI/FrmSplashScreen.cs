using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.LogReader.SqlServer.UI
{
	/// <summary>
	/// Shown on its own thread while the main window loads.
	/// </summary>
	public class FrmSplashScreen : Quest.LogReader.SqlServer.UI.Templates.Form
	{
		private System.Windows.Forms.Label m_lblName;
		private System.Windows.Forms.Label m_lblLoading;

		public FrmSplashScreen()
		{
			InitializeComponent();
			m_lblName.Text = Settings.AppName;
			m_lblLoading.Text = Settings.GetString("Text_Loading");
			// The handle exists before the form is handed out, so the main window can close it
			// through Invoke at any time.
			CreateHandle();
		}

		private void InitializeComponent()
		{
			this.m_lblName = new System.Windows.Forms.Label();
			this.m_lblLoading = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_lblName
			// 
			this.m_lblName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.m_lblName.Location = new System.Drawing.Point(20, 40);
			this.m_lblName.Name = "m_lblName";
			this.m_lblName.Size = new System.Drawing.Size(360, 60);
			this.m_lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_lblLoading
			// 
			this.m_lblLoading.Location = new System.Drawing.Point(20, 120);
			this.m_lblLoading.Name = "m_lblLoading";
			this.m_lblLoading.Size = new System.Drawing.Size(360, 20);
			this.m_lblLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FrmSplashScreen
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(400, 180);
			this.Controls.Add(this.m_lblName);
			this.Controls.Add(this.m_lblLoading);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmSplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the splash and runs its thread's messages until it is closed.
		/// </summary>
		public void ShowThis()
		{
			Application.Run(this);
		}

		/// <summary>
		/// Closes the splash; bound to an EventHandler so that another thread can invoke it.
		/// </summary>
		public void Close(object sender, EventArgs e)
		{
			Close();
		}
	}
}
