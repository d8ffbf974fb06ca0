namespace Quest.LogReader.SqlServer.UI
{
	/// <summary>
	/// The actions that the main window asks the container to validate and execute.
	/// </summary>
	public enum ActionCode
	{
		CreateNewProject,
		RefreshData,
		ExportToFile,
		RestoreDeletedTable,
		CreateTableView,
		TraceStart,
		TraceStop,
		PrintAction,
		ExportToAction,
		InstallQuestAgent,
		ShowAboutBox
	}
}
