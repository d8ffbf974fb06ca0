namespace Quest.LogReader.SqlServer.PL
{
	/// <summary>
	/// Where a project's log is read from.
	/// </summary>
	public enum LogLoadMode
	{
		/// <summary>The live log of an online database.</summary>
		DataBase,
		/// <summary>A detached log file.</summary>
		OfflineLog,
		/// <summary>A log backup.</summary>
		BackupLog
	}

	/// <summary>
	/// What a project reads: the load mode, the server and database, and for an offline log or a
	/// backup the file.
	/// </summary>
	public class LoadParameters
	{
		private readonly LogLoadMode m_loadMode;
		private readonly string m_server;
		private readonly string m_database;
		private readonly string m_fileName;

		public LoadParameters(LogLoadMode loadMode, string server, string database, string fileName)
		{
			m_loadMode = loadMode;
			m_server = server;
			m_database = database;
			m_fileName = loadMode == LogLoadMode.DataBase ? string.Empty : fileName;
		}

		public LogLoadMode LoadMode
		{
			get { return m_loadMode; }
		}

		public string Server
		{
			get { return m_server; }
		}

		public string Database
		{
			get { return m_database; }
		}

		public string FileName
		{
			get { return m_fileName; }
		}

		/// <summary>
		/// "server.database", followed by the file in brackets when one is read.
		/// </summary>
		public override string ToString()
		{
			string text = m_server + "." + m_database;
			return m_fileName.Length == 0 ? text : text + " (" + m_fileName + ")";
		}
	}
}
