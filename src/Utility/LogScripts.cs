using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Quest.LogReader.SqlServer.Utility
{
	/// <summary>
	/// What the log's records mean for their tables: undo and redo scripts, the rows a table held
	/// and the script that restores a dropped table.
	/// </summary>
	public static class LogScripts
	{
		#region Log columns

		public const string Operation = "Operation";
		public const string Table = "Table";
		public const string RowData = "Row Data";
		public const string OldRowData = "Old Row Data";
		public const string CreateTable = "CREATE TABLE";
		public const string DropTable = "DROP TABLE";

		#endregion

		#region Public Methods

		/// <summary>
		/// Statements that take the records back, the last first: an insert is deleted, a delete
		/// inserted again, an update set back.
		/// </summary>
		public static void WriteUndo(TextWriter writer, DataRow[] records)
		{
			for(int i = records.Length - 1; i >= 0; i--)
				write(writer, records[i], true);
		}

		/// <summary>
		/// Statements that do the records again, in log order.
		/// </summary>
		public static void WriteRedo(TextWriter writer, DataRow[] records)
		{
			foreach(DataRow record in records)
				write(writer, record, false);
		}

		/// <summary>
		/// The distinct tables of the records that have the operation, or of all records when it
		/// is null.
		/// </summary>
		public static string[] Tables(DataTable log, string operation)
		{
			List<string> tables = new List<string>();
			foreach(DataRow record in log.Rows)
				if((operation == null || (string)record[Operation] == operation) && !tables.Contains((string)record[Table]))
					tables.Add((string)record[Table]);
			return tables.ToArray();
		}

		/// <summary>
		/// The rows of the table after the log's inserts, updates and deletes, with a column per
		/// table column. A CREATE TABLE record starts the table afresh with its columns.
		/// </summary>
		public static DataTable Replay(DataTable log, string table)
		{
			return replay(log, table, log.Rows.Count);
		}

		/// <summary>
		/// The script that creates the table as its last drop left it: its CREATE TABLE, then an
		/// insert for each row it held.
		/// </summary>
		public static void WriteRestore(TextWriter writer, DataTable log, string table)
		{
			int drop = -1, create = -1;
			for(int i = 0; i < log.Rows.Count; i++)
				if((string)log.Rows[i][Table] == table && (string)log.Rows[i][Operation] == DropTable)
					drop = i;
			for(int i = 0; i < drop; i++)
				if((string)log.Rows[i][Table] == table && (string)log.Rows[i][Operation] == CreateTable)
					create = i;
			if(create < 0)
				throw new InvalidOperationException(Settings.GetString("Error_NoCreateTable", table));
			List<string> columns = new List<string>();
			foreach(string[] column in pairs(log.Rows[create][RowData]))
				columns.Add(bracket(column[0]) + " " + column[1]);
			writer.WriteLine("CREATE TABLE " + tableName(table) + " (" + string.Join(", ", columns.ToArray()) + ");");
			DataTable rows = replay(log, table, drop);
			foreach(DataRow row in rows.Rows)
			{
				List<string[]> values = new List<string[]>();
				foreach(DataColumn column in rows.Columns)
					values.Add(new string[] { column.ColumnName, Convert.ToString(row[column]) });
				writer.WriteLine(insert(table, values));
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Writes the statement that takes a change of rows back, or does it again.
		/// </summary>
		private static void write(TextWriter writer, DataRow record, bool undo)
		{
			switch((string)record[Operation])
			{
				case "INSERT" :
					writer.WriteLine(undo ? delete(record, RowData) : insert((string)record[Table], pairs(record[RowData])));
					break;
				case "DELETE" :
					writer.WriteLine(undo ? insert((string)record[Table], pairs(record[RowData])) : delete(record, RowData));
					break;
				case "UPDATE" :
					writer.WriteLine(undo ? update(record, OldRowData, RowData) : update(record, RowData, OldRowData));
					break;
			}
		}

		private static DataTable replay(DataTable log, string table, int end)
		{
			DataTable rows = new DataTable(table);
			for(int i = 0; i < end; i++)
			{
				DataRow record = log.Rows[i];
				if((string)record[Table] != table)
					continue;
				switch((string)record[Operation])
				{
					case CreateTable :
						rows = new DataTable(table);
						foreach(string[] column in pairs(record[RowData]))
							rows.Columns.Add(column[0]);
						break;
					case "INSERT" :
						DataRow row = rows.NewRow();
						set(row, pairs(record[RowData]));
						rows.Rows.Add(row);
						break;
					case "DELETE" :
						DataRow deleted = find(rows, pairs(record[RowData]));
						if(deleted != null)
							rows.Rows.Remove(deleted);
						break;
					case "UPDATE" :
						DataRow updated = find(rows, pairs(record[OldRowData]));
						if(updated != null)
							set(updated, pairs(record[RowData]));
						break;
				}
			}
			return rows;
		}

		/// <summary>
		/// Sets the row's values, adding the columns that it lacks.
		/// </summary>
		private static void set(DataRow row, List<string[]> values)
		{
			foreach(string[] value in values)
			{
				if(!row.Table.Columns.Contains(value[0]))
					row.Table.Columns.Add(value[0]);
				row[value[0]] = value[1];
			}
		}

		/// <summary>
		/// The first row that holds all the values.
		/// </summary>
		private static DataRow find(DataTable rows, List<string[]> values)
		{
			foreach(DataRow row in rows.Rows)
			{
				bool match = true;
				foreach(string[] value in values)
					match &= rows.Columns.Contains(value[0]) && Convert.ToString(row[value[0]]) == value[1];
				if(match)
					return row;
			}
			return null;
		}

		/// <summary>
		/// The "column=value" pairs of row data joined by ";".
		/// </summary>
		private static List<string[]> pairs(object rowData)
		{
			List<string[]> values = new List<string[]>();
			foreach(string pair in Convert.ToString(rowData).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int index = pair.IndexOf('=');
				values.Add(new string[] { pair.Substring(0, index), pair.Substring(index + 1) });
			}
			return values;
		}

		private static string insert(string table, List<string[]> values)
		{
			string[] columns = new string[values.Count], literals = new string[values.Count];
			for(int i = 0; i < values.Count; i++)
			{
				columns[i] = bracket(values[i][0]);
				literals[i] = literal(values[i][1]);
			}
			return "INSERT INTO " + tableName(table) + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", literals) + ");";
		}

		private static string delete(DataRow record, string rowData)
		{
			return "DELETE FROM " + tableName((string)record[Table]) + " WHERE " + join(pairs(record[rowData]), " AND ") + ";";
		}

		/// <summary>
		/// Sets the row from one row data where it holds the other.
		/// </summary>
		private static string update(DataRow record, string setData, string whereData)
		{
			return "UPDATE " + tableName((string)record[Table]) + " SET " + join(pairs(record[setData]), ", ") + " WHERE " + join(pairs(record[whereData]), " AND ") + ";";
		}

		private static string join(List<string[]> values, string separator)
		{
			string[] parts = new string[values.Count];
			for(int i = 0; i < parts.Length; i++)
				parts[i] = bracket(values[i][0]) + " = " + literal(values[i][1]);
			return string.Join(separator, parts);
		}

		private static string bracket(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Brackets each part of a table's name: "dbo.T" becomes "[dbo].[T]".
		/// </summary>
		private static string tableName(string table)
		{
			return string.Join(".", Array.ConvertAll(table.Split('.'), bracket));
		}

		private static string literal(string value)
		{
			return "'" + value.Replace("'", "''") + "'";
		}

		#endregion
	}
}
