using System;
using System.Data;
using System.IO;
using System.Net;

namespace Quest.LogReader.SqlServer.Utility
{
	/// <summary>
	/// The formats that rows can be exported to.
	/// </summary>
	public enum ExportFormat
	{
		Text,
		Csv,
		Html,
		Xml
	}

	/// <summary>
	/// Writes rows, with their column names, in an export format.
	/// </summary>
	public static class RowsExporter
	{
		/// <summary>
		/// The file type of each format, as a save dialog filter.
		/// </summary>
		public static string Filter(ExportFormat format)
		{
			return Settings.GetString("Text_FileType" + format);
		}

		public static void Write(TextWriter writer, ExportFormat format, DataTable table, DataRow[] rows)
		{
			switch(format)
			{
				case ExportFormat.Text :
					writeLines(writer, table, rows, "\t", delegate(string value) { return value; });
					break;
				case ExportFormat.Csv :
					writeLines(writer, table, rows, ",", csvField);
					break;
				case ExportFormat.Html :
					writer.WriteLine("<html><body><table border=\"1\">");
					writeLines(writer, table, rows, null, WebUtility.HtmlEncode);
					writer.WriteLine("</table></body></html>");
					break;
				case ExportFormat.Xml :
					DataTable shown = table.Clone();
					foreach(DataRow row in rows)
						shown.ImportRow(row);
					shown.WriteXml(writer);
					break;
			}
		}

		/// <summary>
		/// A line of column names, then a line per row, each value encoded; with no separator the
		/// lines are HTML table rows.
		/// </summary>
		private static void writeLines(TextWriter writer, DataTable table, DataRow[] rows, string separator, Converter<string, string> encode)
		{
			string[] values = new string[table.Columns.Count];
			for(int i = 0; i < values.Length; i++)
				values[i] = encode(table.Columns[i].ColumnName);
			writer.WriteLine(separator == null ? "<tr><th>" + string.Join("</th><th>", values) + "</th></tr>" : string.Join(separator, values));
			foreach(DataRow row in rows)
			{
				for(int i = 0; i < values.Length; i++)
					values[i] = encode(Convert.ToString(row[i]));
				writer.WriteLine(separator == null ? "<tr><td>" + string.Join("</td><td>", values) + "</td></tr>" : string.Join(separator, values));
			}
		}

		/// <summary>
		/// Quotes a field that holds a comma, a quote or a line break, doubling its quotes.
		/// </summary>
		private static string csvField(string value)
		{
			if(value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
				return value;
			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}
	}
}
