/*
 * Prints table rows page by page: OnBeginPrint rewinds the cursor m_next, and each OnPrintPage
 * call draws the title, the bold column names and as many rows as fit. It leaves m_next at the
 * first row of the next page, and drawLine splits the margin width evenly among the values of a
 * line.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Quest.LogReader.SqlServer.Utility
{
	/// <summary>
	/// Prints rows under a title and their column names, in columns of equal width, page after
	/// page.
	/// </summary>
	public class RowsPrintDocument : PrintDocument
	{
		private readonly DataTable m_table;
		private readonly DataRow[] m_rows;
		private readonly Font m_font = new Font("Tahoma", 8F);
		private readonly Font m_boldFont = new Font("Tahoma", 8F, FontStyle.Bold);
		private int m_next;

		public RowsPrintDocument(string title, DataTable table, DataRow[] rows)
		{
			DocumentName = title;
			m_table = table;
			m_rows = rows;
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// Without this rewind, printing the same document a second time, such as after a
			// preview, would start past the last row.
			m_next = 0;
			base.OnBeginPrint(e);
		}

		/// <summary>
		/// Prints as many rows as the page holds; more pages follow while rows are left.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			Rectangle bounds = e.MarginBounds;
			float lineHeight = m_font.GetHeight(e.Graphics) + 2;
			float y = bounds.Top;
			e.Graphics.DrawString(DocumentName, m_boldFont, Brushes.Black, bounds.Left, y);
			y += 2 * lineHeight;
			string[] names = new string[m_table.Columns.Count];
			for(int i = 0; i < names.Length; i++)
				names[i] = m_table.Columns[i].ColumnName;
			drawLine(e.Graphics, m_boldFont, names, bounds, y);
			y += lineHeight;
			// A row is drawn only if its whole line fits above the bottom margin; with lineHeight
			// 15 and 60 points left, four rows fit.
			for(; m_next < m_rows.Length && y + lineHeight <= bounds.Bottom; m_next++, y += lineHeight)
				drawLine(e.Graphics, m_font, Array.ConvertAll(m_rows[m_next].ItemArray, Convert.ToString), bounds, y);
			e.HasMorePages = m_next < m_rows.Length;
			base.OnPrintPage(e);
		}

		private static void drawLine(Graphics graphics, Font font, string[] values, Rectangle bounds, float y)
		{
			// With a margin width of 700 and 7 values, each column is 100 wide and its text box
			// 96, so neighbours keep a gap and long text ends in an ellipsis.
			float width = (float)bounds.Width / values.Length;
			using(StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				for(int i = 0; i < values.Length; i++)
					graphics.DrawString(values[i], font, Brushes.Black, new RectangleF(bounds.Left + i * width, y, width - 4, font.GetHeight(graphics)), format);
			}
		}
	}
}
