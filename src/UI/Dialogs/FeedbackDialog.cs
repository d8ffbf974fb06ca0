namespace Quest.LogReader.SqlServer.UI.Dialogs
{
	public class FeedbackDialog : Quest.LogReader.SqlServer.UI.Templates.Form
	{
	}
}
