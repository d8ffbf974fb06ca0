/*
 * Shows a DataTable's rows in a details list with one text column per table column, and each row's
 * item carries its DataRow in Tag. Setting Table rebuilds the columns and empties the list, so
 * Fill must follow before any rows appear. Fill filters the rows and can also group them. Group
 * header lines have no Tag, which is how ShownRows, SelectedRows and FindNext skip them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.LogReader.SqlServer.UI
{
	/// <summary>
	/// A mode of the main container shown as a list with one column per table column.
	/// </summary>
	public class RecordsView : ListView, IModeHandler
	{
		#region Members

		private readonly string m_caption;
		private DataTable m_table;

		#endregion

		#region Constructors

		public RecordsView(string caption)
		{
			m_caption = caption;
			this.Dock = DockStyle.Fill;
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.View = System.Windows.Forms.View.Details;
		}

		#endregion

		#region IModeHandler

		public string Caption
		{
			get { return m_caption; }
		}

		public DataTable Table
		{
			get { return m_table; }
			set
			{
				m_table = value;
				Items.Clear();
				Columns.Clear();
				if(m_table != null)
					foreach(DataColumn column in m_table.Columns)
						Columns.Add(column.ColumnName, 120);
			}
		}

		public void Fill(string filter, string groupColumn)
		{
			BeginUpdate();
			Items.Clear();
			if(m_table != null)
			{
				List<DataRow> rows = new List<DataRow>();
				// An empty filter keeps every row. A null filter throws at its Length check, so
				// callers pass an empty string when they want no filter.
				foreach(DataRow row in m_table.Rows)
					if(filter.Length == 0 || holds(row.ItemArray, filter))
						rows.Add(row);
				if(groupColumn == null)
					foreach(DataRow row in rows)
						Items.Add(createItem(row));
				else
					fillGroups(rows, groupColumn);
			}
			EndUpdate();
		}

		public DataRow[] ShownRows
		{
			get { return rowsOf(Items); }
		}

		public DataRow[] SelectedRows
		{
			get { return rowsOf(SelectedItems); }
		}

		public bool FindNext(string text)
		{
			int start = SelectedIndices.Count > 0 ? SelectedIndices[0] : -1;
			// Checks each item once, starting after the selection and wrapping around. With 5
			// items and index 3 selected, it tries 4, 0, 1, 2 and finally 3. With nothing selected
			// it starts at 0, and with no items the loop never runs and the method returns false.
			for(int i = 1; i <= Items.Count; i++)
			{
				ListViewItem item = Items[(start + i) % Items.Count];
				if(item.Tag != null && holds(((DataRow)item.Tag).ItemArray, text))
				{
					SelectedItems.Clear();
					item.Selected = true;
					item.Focused = true;
					item.EnsureVisible();
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Lists the rows under a header line per value of the column, in the order the values
		/// first appear.
		/// </summary>
		private void fillGroups(List<DataRow> rows, string groupColumn)
		{
			List<string> values = new List<string>();
			Dictionary<string, List<DataRow>> groups = new Dictionary<string, List<DataRow>>();
			foreach(DataRow row in rows)
			{
				// Convert.ToString turns DBNull into an empty string, so rows without a value fall
				// into one shared group.
				string value = Convert.ToString(row[groupColumn]);
				if(!groups.ContainsKey(value))
				{
					values.Add(value);
					groups.Add(value, new List<DataRow>());
				}
				groups[value].Add(row);
			}
			foreach(string value in values)
			{
				ListViewItem header = Items.Add(Settings.GetString("Text_GroupHeader", groupColumn, value, groups[value].Count));
				// Header lines are bold on the control colour so that they stand apart from the
				// rows beneath them.
				header.Font = new Font(Font, FontStyle.Bold);
				header.BackColor = SystemColors.Control;
				foreach(DataRow row in groups[value])
					Items.Add(createItem(row));
			}
		}

		private static ListViewItem createItem(DataRow row)
		{
			string[] texts = new string[row.ItemArray.Length];
			for(int i = 0; i < texts.Length; i++)
				texts[i] = Convert.ToString(row[i]);
			ListViewItem item = new ListViewItem(texts);
			item.Tag = row;
			return item;
		}

		/// <summary>
		/// Matches when any value contains the text, ignoring case, so both filtering and searching
		/// look at every column.
		/// </summary>
		private static bool holds(object[] values, string text)
		{
			foreach(object value in values)
				if(Convert.ToString(value).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
					return true;
			return false;
		}

		private static DataRow[] rowsOf(System.Collections.IEnumerable items)
		{
			List<DataRow> rows = new List<DataRow>();
			foreach(ListViewItem item in items)
				if(item.Tag != null)
					rows.Add((DataRow)item.Tag);
			return rows.ToArray();
		}

		#endregion
	}
}
