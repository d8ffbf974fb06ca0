// Stand-in for the log-reading engine. Reading SQL Server's transaction log (live, detached files,
// backups) and decoding its rows is what no served package does, and SQL Server does not run here.
// This reads records from text files instead: DataBase mode reads <Server>/<Database>.log (the
// server is a folder), OfflineLog and BackupLog read LoadParameters.FileName. One record a line,
// tab-separated: Current LSN, Begin Time, Transaction ID, Operation, Table, Row Data, Old Row Data.
using System;
using System.Data;
using System.IO;

namespace Quest.LogReader.SqlServer.PL
{
	public class LogReader
	{
		private static readonly string[] s_columns = { "Current LSN", "Begin Time", "Transaction ID", "Operation", "Table", "Row Data", "Old Row Data" };
		private static readonly string[] s_operations = { "INSERT", "UPDATE", "DELETE", "CREATE TABLE", "DROP TABLE" };

		private readonly LoadParameters m_loadParameters;

		public LogReader(LoadParameters loadParameters)
		{
			m_loadParameters = loadParameters;
		}

		public LoadParameters LoadParameters
		{
			get { return m_loadParameters; }
		}

		public string Server
		{
			get { return m_loadParameters.Server; }
		}

		public string Database
		{
			get { return m_loadParameters.Database; }
		}

		/// <summary>
		/// Reads every record of the log; a line that is not a record is an error.
		/// </summary>
		public DataTable ReadLog()
		{
			string file = m_loadParameters.LoadMode == LogLoadMode.DataBase ? Path.Combine(Server, Database + ".log") : m_loadParameters.FileName;
			DataTable records = new DataTable("Log");
			foreach(string column in s_columns)
				records.Columns.Add(column);
			string[] lines = File.ReadAllLines(file);
			for(int i = 0; i < lines.Length; i++)
			{
				if(lines[i].Trim().Length == 0)
					continue;
				string[] fields = lines[i].Split('\t');
				if(fields.Length < s_columns.Length - 1 || fields.Length > s_columns.Length || Array.IndexOf(s_operations, fields[3]) < 0)
					throw new FormatException(string.Format("{0}, line {1}: not a log record.", file, i + 1));
				records.Rows.Add(fields);
			}
			return records;
		}

		/// <summary>
		/// Installs the agent that reads the live log on the server.
		/// </summary>
		public void InstallAgent()
		{
			if(!Directory.Exists(Server))
				throw new DirectoryNotFoundException(string.Format("Server {0} was not found.", Server));
			File.WriteAllText(Path.Combine(Server, "agent.installed"), DateTime.Now.ToString());
		}
	}
}
