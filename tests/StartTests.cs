/*
 * Runs the private static Main with fresh user data and checks that the licence request comes
 * first. The typed key leaves OK disabled, and Cancel ends the program without opening a main
 * window.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Quest.LogReader.SqlServer.Enterprise.License;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsLicenceDialogThatRefusesKeysAndCancelEnds()
	{
		Ui.NewUserData();
		bool okEnabled = true;
		MethodInfo main = typeof(MainForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		Ui.Answer(() => main.Invoke(null, null), dialog =>
		{
			Assert.IsType<LicenseRequest>(dialog);
			Ui.Find<TextBox>(dialog, "m_txtKey").Text = "ABCD-1234-EFGH";
			okEnabled = Ui.Find<Button>(dialog, "btnOK").Enabled;
			Ui.Find<Button>(dialog, "btnCancel").PerformClick();
		});
		Assert.False(okEnabled);
		foreach(Form open in Application.OpenForms)
			Assert.IsNotType<MainForm>(open);
	}
}
