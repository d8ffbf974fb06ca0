/*
 * Shows a dialog for entering a license key and site message. Every edit of either box re-runs the
 * check on a private LicenseCheck instance and updates the OK button and the status label from the
 * result. OK saves through SetLicense, makes the shared CurrentLicense re-read the file and closes
 * with DialogResult.OK. The constructor prefills both boxes from the license file unless the
 * shared license is already expired.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quest.LogReader.SqlServer.Enterprise.License
{
    public class LicenseRequest : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.Label lblSite;
        private System.Windows.Forms.Label lblCaption;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TextBox m_txtKey;
        private System.Windows.Forms.TextBox m_txtMessage;

        /// <summary>
        /// Kept separate from CurrentLicense, so checks run while typing leave the shared state
        /// alone until OK.
        /// </summary>
        LicenseCheck lc = new LicenseCheck();
        
        #region Constructor, dispose
        public LicenseRequest()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

	        this.Load += new EventHandler(LicenseRequest_Load);
	        this.Closing += new CancelEventHandler(LicenseRequest_Closing);
	        btnOK.Click += new EventHandler(btnOK_Click);
	        // Stays disabled until the change handler finds a key that passes.
	        btnOK.Enabled = false;
	        m_txtKey.TextChanged += new EventHandler(m_txtKey_TextChanged);
	        // Both boxes share one handler, so editing the site text re-runs the check as well.
	        m_txtMessage.TextChanged += new EventHandler(m_txtKey_TextChanged);
	        // The handlers are attached before the prefill, so setting these Text values runs the
	        // check straight away. An expired license leaves both boxes empty.
	        if(LicenseCheck.CurrentLicense.IsExpired)
	        {
	        lblMessage.Text = Settings.GetString("License_Expired");
	        }
	        else
	        {
	        m_txtKey.Text = LicenseCheck.LicenseGetKeyFromFile();
            m_txtMessage.Text = LicenseCheck.LicenseGetSiteMessageFromFile();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseRequest));
			this.lblKey = new System.Windows.Forms.Label();
			this.m_txtKey = new System.Windows.Forms.TextBox();
			this.m_txtMessage = new System.Windows.Forms.TextBox();
			this.lblSite = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblCaption = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblKey
			// 
			resources.ApplyResources(this.lblKey, "lblKey");
			this.lblKey.Name = "lblKey";
			// 
			// m_txtKey
			// 
			resources.ApplyResources(this.m_txtKey, "m_txtKey");
			this.m_txtKey.Name = "m_txtKey";
			// 
			// m_txtMessage
			// 
			resources.ApplyResources(this.m_txtMessage, "m_txtMessage");
			this.m_txtMessage.Name = "m_txtMessage";
			// 
			// lblSite
			// 
			resources.ApplyResources(this.lblSite, "lblSite");
			this.lblSite.Name = "lblSite";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// lblCaption
			// 
			resources.ApplyResources(this.lblCaption, "lblCaption");
			this.lblCaption.Name = "lblCaption";
			// 
			// lblMessage
			// 
			resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Name = "lblMessage";
			// 
			// LicenseRequest
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.m_txtMessage);
			this.Controls.Add(this.m_txtKey);
			this.Controls.Add(this.lblSite);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.lblCaption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "LicenseRequest";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion


        #region Properties
        public string Key
        {
            get
            {
                return m_txtKey.Text;
            }
            set
            {
                // The setter does not put the key into the box. It appends one '*' per character
                // to the existing text with the handler detached, so no check runs, and it ignores
                // null.
                if (value != null)
                {
                    m_txtKey.TextChanged -= new EventHandler(m_txtKey_TextChanged);
                    for (int i = 0; i < value.ToCharArray().Length; i++)
                    {
                        m_txtKey.Text = m_txtKey.Text + "*";
                    }
                    m_txtKey.TextChanged += new EventHandler(m_txtKey_TextChanged);
                }
            }
        }

        public string SiteMessage
        {
            get
            {
                return m_txtMessage.Text;
            }
            set
            {
                // Detaching the handler around the assignment stops a check from running on a
                // programmatic update.
                m_txtMessage.TextChanged -= new EventHandler(m_txtKey_TextChanged);
                m_txtMessage.Text = value;
                m_txtMessage.TextChanged += new EventHandler(m_txtKey_TextChanged);
            }
        }
        #endregion


        #region Handle visual changes

        private void LicenseRequest_Load(object sender, System.EventArgs e)
        {
            // Calling the handler directly makes the label and button reflect the prefilled text
            // as soon as the form loads.
            this.Text = Settings.AppName;

            m_txtKey_TextChanged(null, null); 
        }

        /// <summary>
        /// Modified stays false when Text is only set in code, so unless the user edited the key
        /// box, closing sets DialogResult to Cancel.
        /// </summary>
        private void LicenseRequest_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_txtKey.Modified)
            {
                DialogResult = DialogResult.Cancel;
            }
        }
        /// <summary>
        /// An empty key returns early, leaving the button and label as they were.
        /// </summary>
        private void m_txtKey_TextChanged(object sender, System.EventArgs e)
        {

        	// if no key was entered, do nothing
            if (m_txtKey.Text.Length == 0) return;

            // check license...
            btnOK.Enabled = lc.CheckLicense(m_txtKey.Text, m_txtMessage.Text);

            // Simplify things, admins only have to enter a trial license
            // and they're set
            bool isTrial = lc.IsTrial || lc.IsTrialOverride || lc.IsTrialSysDate;

            // For any trial kind the site box is disabled and filled with standard text. That
            // assignment fires this handler once more, nested; the nested run sets the same text,
            // so it raises no further event.
            m_txtMessage.Enabled = !isTrial;
            if (isTrial) 
                { m_txtMessage.Text = Settings.GetString("License_TrialSiteMessage"); }

            // ...and process message to output to UI.
            if (lc.IsTrialSysDate)
            {
            	// getSysDatePeriod can set lc's returnCode to BAD_DATE as a side effect, so
            	// IsExpired may change after this call.
            	uint t = lc.getSysDatePeriod();
                if ( t == 0 )
            	{
            		lblMessage.Text = Settings.GetString("License_Expired");
            		btnOK.Enabled = false;
            	}
            	else
            	{
                	lblMessage.Text = Settings.GetString("License_DaysLeft", t);
                	btnOK.Enabled = true;
                }
			}
			else if(lc.IsTrial && !lc.IsExpired)
			{	
                // Here Period comes from the native expiry minus the current day.
                if (lc.Period > 0)
                {
                    lblMessage.Text = Settings.GetString("License_DaysLeft", lc.Period);
                    btnOK.Enabled = true;
                }
                else
                {
                    lblMessage.Text = Settings.GetString("License_Expired");
                    btnOK.Enabled = false;
                }
            }			
            else if (m_txtMessage.Text.Length > 0)
            {
                lblMessage.Text = lc.ErrorMessage;
            }
            else
            {
                lblMessage.Text = (lc.IsExpired) ? lc.ErrorMessage : "";
            }
            
            // For an accepted key with no trial bits set, this final step replaces any earlier
            // label text with the commercial or term message.
            if ( btnOK.Enabled && !lc.IsTrial && !lc.IsTrialOverride && !lc.IsTrialSysDate && !lc.IsTrialTERM )
            {
                lblMessage.Text = Settings.GetString("License_Commercial");
            }
            else if ( btnOK.Enabled && !lc.IsTrial && !lc.IsTrialOverride && !lc.IsTrialSysDate && lc.IsTrialTERM )
            {
            	lblMessage.Text = Settings.GetString("License_Term", lc.Period);
            }
        }

        /// <summary>
        /// SetLicense writes the file only when the key passes, and CurrentLicense then reloads
        /// from that file. A write exception is shown in a message box and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                lc.SetLicense(Key, SiteMessage);
                LicenseCheck.CurrentLicense.ReadFromFile();
                DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.Message, this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
