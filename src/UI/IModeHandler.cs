using System.Data;

namespace Quest.LogReader.SqlServer.UI
{
	/// <summary>
	/// One mode of the main container: a list of rows that can be filtered, grouped and searched.
	/// </summary>
	public interface IModeHandler
	{
		string Caption { get; }

		/// <summary>
		/// The rows of the mode, listed by Fill; null when it holds none.
		/// </summary>
		DataTable Table { get; set; }

		/// <summary>
		/// Lists the rows holding the filter text, under one header line per value of the group
		/// column when one is given.
		/// </summary>
		void Fill(string filter, string groupColumn);

		/// <summary>
		/// The rows listed, in the order shown.
		/// </summary>
		DataRow[] ShownRows { get; }

		DataRow[] SelectedRows { get; }

		/// <summary>
		/// Selects the next row after the selected one that holds the text, wrapping to the top.
		/// </summary>
		bool FindNext(string text);
	}
}
