using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using Quest.LogReader.SqlServer.Utility;

namespace Quest.LogReader.SqlServer
{
	/// <summary>
	/// The program's settings: its name, the licence it runs under, the exe's configuration, the
	/// folders it keeps its data in, and the string table behind every text it shows.
	/// </summary>
	public sealed class Settings
	{
		#region Members

		private const string c_optionsFile = "options.txt";

		private static readonly ResourceManager s_strings = new ResourceManager("Quest.LogReader.SqlServer.Enterprise.Strings", typeof(Settings).Assembly);

		/// <summary>
		/// Where the user's layout, options and error log are kept.
		/// </summary>
		public static string UserDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quest Software", "LogReader");

		public static bool AllowCheckLicense;
		public static string LicenseKey;
		public static string LicenseSite;
		public static string LicenseText;

		#endregion

		#region Public Properties

		public static string AppName
		{
			get { return GetString("Text_AppName"); }
		}

		/// <summary>
		/// Read from the exe's configuration (appSettings).
		/// </summary>
		public static bool AllowRecoverTable
		{
			get { return Convert.ToBoolean(ConfigurationManager.AppSettings["AllowRecoverTable"]); }
		}

		/// <summary>
		/// The address that feedback is mailed to, from the exe's configuration.
		/// </summary>
		public static string FeedbackAddress
		{
			get { return ConfigurationManager.AppSettings["FeedbackAddress"]; }
		}

		/// <summary>
		/// The program that opens a mailto: link, from the exe's configuration.
		/// </summary>
		public static string MailClient
		{
			get { return ConfigurationManager.AppSettings["MailClient"]; }
		}

		/// <summary>
		/// Seconds between two reads of the live log while a trace runs, kept in the user's
		/// options.
		/// </summary>
		public static int TraceInterval
		{
			get
			{
				string value = ValueFile.Read(c_optionsFile)["TraceInterval"];
				return value == null ? 5 : Convert.ToInt32(value);
			}
			set
			{
				NameValueCollection values = new NameValueCollection();
				values.Add("TraceInterval", value.ToString());
				ValueFile.Write(c_optionsFile, values);
			}
		}

		/// <summary>
		/// The folder shared by all users, where the licence file lies.
		/// </summary>
		public static string CommonAppDataDirectory
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quest Software", "LogReader"); }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The text of a key in the string table, with the arguments put into its placeholders.
		/// </summary>
		public static string GetString(string key, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, s_strings.GetString(key), args);
		}

		/// <summary>
		/// Appends the exception to the error log and, when asked, shows its message.
		/// </summary>
		public static void WriteLog(Exception ex, bool show)
		{
			try
			{
				Directory.CreateDirectory(UserDataDirectory);
				File.AppendAllText(Path.Combine(UserDataDirectory, "error.log"), DateTime.Now + " " + ex + Environment.NewLine);
			}
			catch(IOException)
			{
			}
			if(show)
				MessageBox.Show(ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion
	}
}
