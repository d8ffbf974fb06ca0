namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	public class OptionsForm : Quest.LogReader.SqlServer.UI.Templates.Form
	{
	}
}
