using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace Quest.LogReader.SqlServer
{
	/// <summary>
	/// The program's settings: its name, the licence it runs under, the exe's configuration, the
	/// folders it keeps its data in, and the string table behind every text it shows.
	/// </summary>
	public sealed class Settings
	{
		#region Members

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
