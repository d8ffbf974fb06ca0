using System.Drawing;

namespace Quest.LogReader.SqlServer.UI.Templates
{
	/// <summary>
	/// Base of the program's dialogs: they open centred on their owner, in the program's font.
	/// </summary>
	public class Form : System.Windows.Forms.Form
	{
		public Form()
		{
			SetDefaults(this);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Gives a form the program's font.
		/// </summary>
		public static void SetDefaults(System.Windows.Forms.Form form)
		{
			form.Font = new Font("Tahoma", 8.25F);
		}
	}
}
