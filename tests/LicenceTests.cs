/*
 * Exercises the licence check: trial days derived from an install date stored in the registry,
 * keys split into key and serial but refused, the licence file and its dialog, the Help menu entry
 * and the TEA string encryption. Settings changed here are put back in finally blocks so other
 * tests see the defaults.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.Enterprise;
using Quest.LogReader.SqlServer.Enterprise.License;
using Xunit;

public class LicenceTests
{
	private static readonly string s_licenseFile = Path.Combine(Settings.CommonAppDataDirectory, "license.key");

	/// <summary>Stores an install date in the registry as the installer encodes it.</summary>
	private static void setInstallDate(string value)
	{
		using(RegistryKey key = Registry.LocalMachine.CreateSubKey(LicenseCheck.RegistryLicenseKey))
			key.SetValue(LicenseCheck.RegistryInstallDateValue, value);
	}

	/// <summary>
	/// With a two-digit year y, month m and day d, the result is "7.{2y}.3.{m+y}.9.{d+m+y}".
	/// </summary>
	private static string encode(DateTime date)
	{
		int year = date.Year % 100;
		return string.Format("7.{0}.3.{1}.9.{2}", year * 2, date.Month + year, date.Day + date.Month + year);
	}

	[Fact]
	public void TrialDaysCountFromTheInstallDate()
	{
		int days = -1;
		// Ten days after install the check must still answer LICENSE_OK with 20 days left; forty
		// days after, and for an unreadable value, it answers LICENSE_OK with 0.
		setInstallDate(encode(DateTime.Today.AddDays(-10)));
		Assert.Equal(LicenceReturnCode.LICENSE_OK, LicenseCheck.GetLicenseStatus(ref days));
		Assert.Equal(20, days);

		setInstallDate(encode(DateTime.Today.AddDays(-40)));
		Assert.Equal(LicenceReturnCode.LICENSE_OK, LicenseCheck.GetLicenseStatus(ref days));
		Assert.Equal(0, days);

		days = -1;
		setInstallDate("not a date");
		Assert.Equal(LicenceReturnCode.LICENSE_OK, LicenseCheck.GetLicenseStatus(ref days));
		Assert.Equal(0, days);
	}

	[Fact]
	public void KeysAreRefusedWithoutTheLicenceLibrary()
	{
		LicenseCheck check = new LicenseCheck();
		// "AAA-123-XYZ" must split into key AAA and serial 123, yet be refused as corrupted with
		// the check marked unavailable.
		Assert.False(check.CheckLicense("AAA-123-XYZ", "Site"));
		Assert.Equal("123", check.Serial);
		Assert.Equal("AAA", check.Key);
		Assert.Equal(Settings.GetString("License_Corrupted"), check.ErrorMessage);
		Assert.True(check.Unavailable);
		Assert.Equal(string.Empty, check.RegistrationLineText);

		// Keys that do not split into key, serial and a third part, here "AAA-123" and "-AAA-1-X",
		// must leave Serial null and Key the whole string.
		check.CheckLicense("AAA-123", "Site");
		Assert.Null(check.Serial);
		Assert.Equal("AAA-123", check.Key);
		check.CheckLicense("-AAA-1-X", "Site");
		Assert.Null(check.Serial);
		Assert.Equal("-AAA-1-X", check.Key);
	}

	[Fact]
	public void LicenceFileIsReadButItsKeyRefused()
	{
		LicenseCheck check = new LicenseCheck();
		// With no file present, ReadFromFile must fail before the cases below.
		if(File.Exists(s_licenseFile))
			File.Delete(s_licenseFile);
		Assert.False(check.ReadFromFile());
		Directory.CreateDirectory(Settings.CommonAppDataDirectory);
		try
		{
			// An empty key line is refused, yet the site on the second line is still read.
			File.WriteAllText(s_licenseFile, "\nSite\n");
			Assert.False(check.ReadFromFile());
			Assert.Equal("Site", check.Site);

			File.WriteAllText(s_licenseFile, "KEY-42-X\nAcme\n");
			Assert.False(check.ReadFromFile());
			Assert.Equal("42", check.Serial);
			Assert.Equal(Settings.GetString("License_Corrupted"), check.ErrorMessage);
			// A new LicenseRequest dialog must show the stored key and site and keep OK disabled.
			using(LicenseRequest dialog = new LicenseRequest())
			{
				Assert.Equal("KEY-42-X", Ui.Find<TextBox>(dialog, "m_txtKey").Text);
				Assert.Equal("Acme", Ui.Find<TextBox>(dialog, "m_txtMessage").Text);
				Assert.False(Ui.Find<Button>(dialog, "btnOK").Enabled);
			}
		}
		finally
		{
			File.Delete(s_licenseFile);
		}
	}

	[Fact]
	public void LicenceDialogOpensFromTheHelpMenuWhenAllowed()
	{
		Ui.NewUserData();
		// Lets the Help menu offer the licence command; the finally block turns it off again.
		Settings.AllowCheckLicense = true;
		try
		{
			using(MainForm form = Ui.OpenMainForm())
			{
				Settings.LicenseKey = "old";
				Ui.Answer(() => Ui.Click(form, "Help", "License"), dialog =>
				{
					Assert.IsType<LicenseRequest>(dialog);
					Ui.Find<Button>(dialog, "btnCancel").PerformClick();
				});
				// Cancelling the dialog must clear the stored key.
				Assert.Null(Settings.LicenseKey);
			}
		}
		finally
		{
			Settings.AllowCheckLicense = false;
		}
	}

	[Fact]
	public void TeaEncryptionRoundTripsAndRejectsBadHex()
	{
		TeaEncryption tea = new TeaEncryption();
		string encrypted = null, decrypted = null;
		Assert.True(tea.Encrypt("secret text", "key", ref encrypted));
		Assert.NotEqual("secret text", encrypted);
		Assert.True(tea.Decrypt(encrypted, "key", ref decrypted));
		Assert.Equal("secret text", decrypted);
		// "zz11" is not hex, so Decrypt must throw with the decrypt error text.
		TeaEncryptionException ex = Assert.Throws<TeaEncryptionException>(() => tea.Decrypt("zz11", "key", ref decrypted));
		Assert.Equal(Settings.GetString("Error_DecryptError"), ex.Message);
	}
}
