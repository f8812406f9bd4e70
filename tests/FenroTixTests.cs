/*
 * Runs the licensing classes against the real registry. Each test instance works under its own
 * randomly named software key, and Dispose deletes that key from both CurrentUser and
 * LocalMachine, so no test sees or leaves another's values. Manager builds a FenroTixManager over
 * a registry serial store for that key. The tests check the store's hive fallback, the trial start
 * record, the elapsed-time counter, serial validation, and the activation and license-request
 * forms.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FenroTix;
using FenroTix.UI;
using FenroTo;
using Microsoft.Win32;
using Xunit;

public class FenroTixTests : IDisposable
{
	/// <summary>
	/// The GUID makes the key unique per test instance, so repeated or parallel runs never share
	/// registry values.
	/// </summary>
	readonly string softwareKey = @"Welmetia\Tests " + Guid.NewGuid().ToString("N");

	public void Dispose()
	{
		// Passing false means a hive where the test never created the key is skipped without an
		// exception. LocalMachine is cleared as well because the fallback test writes there.
		Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + softwareKey, false);
		Registry.LocalMachine.DeleteSubKeyTree(@"Software\" + softwareKey, false);
	}

	FenroTixManager Manager()
	{
		FenroTixManager manager = new FenroTixManager(new RegistryKeyFenroTixSerialNumberStore(softwareKey));
		manager.ApplicationUniqueID = "8DD45067-52B2-4301-97E6-122035599239";
		return manager;
	}

	[Fact]
	public void SerialStoreFallsBackFromCurrentUserToLocalMachine()
	{
		RegistryKeyFenroTixSerialNumberStore store = new RegistryKeyFenroTixSerialNumberStore(softwareKey);
		// A fresh key has no serial in either hive, so the store reads null.
		Assert.Null(store.SerialNumber);
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\" + softwareKey))
			key.SetValue("serial", "MACHINE-SERIAL");
		Assert.Equal("MACHINE-SERIAL", store.SerialNumber);

		// The setter writes to CurrentUser. The read after it returns the user value even though
		// LocalMachine still holds MACHINE-SERIAL, so CurrentUser is preferred when both are
		// present.
		store.SerialNumber = "USER-SERIAL";
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + softwareKey))
			Assert.Equal("USER-SERIAL", key.GetValue("serial"));
		Assert.Equal("USER-SERIAL", store.SerialNumber);

		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + softwareKey))
			key.SetValue("previewCert", "CERT");
		// The manager reads its preview certificate through the same store, from the previewCert
		// value.
		Assert.Equal("CERT", new FenroTixManager(store).PreviewCertificate);
	}

	/// <summary>
	/// Builds a tkx value in the layout the tests expect TrialTracker to read: the start as
	/// DateTime.ToBinary (8 bytes), then the revision as a 4-byte int, Base64 encoded. The 12 bytes
	/// give 16 characters.
	/// </summary>
	static string TrialValue(DateTime start, int revision)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(start.ToBinary());
		writer.Write(revision);
		return Convert.ToBase64String(stream.ToArray());
	}

	[Fact]
	public void TrialTrackerKeepsItsStartUntilANewRevision()
	{
		// With no tkx value, the tracker takes today as the start and writes the value, which the
		// next check finds.
		Assert.Equal(DateTime.Today, new TrialTracker(softwareKey, 3).StartTime);
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + softwareKey))
			Assert.NotNull(key.GetValue("tkx"));

		DateTime started = DateTime.Today.AddDays(-10);
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + softwareKey))
			key.SetValue("tkx", TrialValue(started, 3));
		// A stored start written with the same revision, 3, is kept as it is: here, ten days ago.
		Assert.Equal(started, new TrialTracker(softwareKey, 3).StartTime);

		// A higher revision, 4, discards the ten-day-old start and reads today. A second tracker
		// with revision 4 also reads today.
		Assert.Equal(DateTime.Today, new TrialTracker(softwareKey, 4).StartTime);
		Assert.Equal(DateTime.Today, new TrialTracker(softwareKey, 4).StartTime);
	}

	[Fact]
	public void RunningTimeCounterAddsUpElapsedTime()
	{
		RunningTimeCounter counter = new RunningTimeCounter();
		// The sleeps are 60 ms but the checks only require 50 ms, which leaves room for timer
		// granularity.
		Thread.Sleep(60);
		TimeSpan first = counter.GetElapsedTime();
		Thread.Sleep(60);
		Assert.True(first >= TimeSpan.FromMilliseconds(50));
		Assert.True(counter.GetElapsedTime() >= first + TimeSpan.FromMilliseconds(50));
	}

	[Fact]
	public void EngineStandInIsInstalledButSellsAndValidatesNothing()
	{
		// With this engine, the install check passes, but purchase, validation and manual
		// activation all return false, and the serial starts out null.
		FenroTixManager manager = Manager();
		Assert.True(manager.CheckInstall());
		Assert.False(manager.Purchase());
		Assert.Null(manager.SerialNumber);

		manager.SerialNumber = "ABCD-1234";
		Assert.False(manager.Validate());
		Assert.False(manager.ManualActivate());
		manager.CheckForUpdate();
		Assert.NotNull(FenroTixManager.GetBuyNowImage());
	}

	[Fact]
	public void CustomKeyIsCheckedAgainstThisMachinesFingerprint()
	{
		// The fingerprint must be the same on every call and be uppercase letters and digits only.
		// The bare fingerprint is not accepted as a custom license for this application ID.
		string fingerprint = CustomLicense.GetMachineFingerprint();
		Assert.Equal(fingerprint, CustomLicense.GetMachineFingerprint());
		Assert.Matches("^[A-Z0-9]+$", fingerprint);
		Assert.False(CustomLicense.ValidateCustomLicense("8DD45067-52B2-4301-97E6-122035599239", fingerprint));

		FenroTixManager manager = Manager();
		// A serial made of the CSTK: prefix plus this machine's fingerprint is refused by both
		// Validate and ManualActivate. The prefix with nothing after it is refused too.
		manager.SerialNumber = "CSTK:" + fingerprint;
		Assert.False(manager.Validate());
		Assert.False(manager.ManualActivate());
		manager.SerialNumber = "CSTK:";
		Assert.False(manager.Validate());
	}

	[Fact]
	public void ManualActivationStoresTheSerialOnOkAndNothingOnCancel()
	{
		FenroTixManager manager = Manager();
		ManualActivationForm form = new ManualActivationForm();
		form.SetFenroTixManager(manager);
		// The callback types a serial padded with spaces and presses OK. The assertion below
		// expects it stored trimmed.
		Ui.Answering(() => Assert.Equal(DialogResult.OK, form.ShowDialog()), (dialog, text) =>
		{
			Ui.Field<TextBox>(dialog, "textBoxSerialNumber").Text = " MADE-UP-SERIAL ";
			Ui.Click(dialog, "buttonOK");
		});
		Assert.Equal("MADE-UP-SERIAL", manager.SerialNumber);

		form = new ManualActivationForm();
		form.SetFenroTixManager(manager);
		Ui.Answering(() => Assert.Equal(DialogResult.Cancel, form.ShowDialog()), (dialog, text) =>
		{
			// Cancel keeps the earlier serial, even though a different one was typed.
			Ui.Field<TextBox>(dialog, "textBoxSerialNumber").Text = "OTHER";
			Ui.Click(dialog, "buttonCancel");
		});
		Assert.Equal("MADE-UP-SERIAL", manager.SerialNumber);
	}

	[Fact]
	public void LicenseRequestShowsApplicationAndFingerprint()
	{
		LicenseRequestForm form = new LicenseRequestForm();
		form.SetInfo("ZZ Fare", "APP-ID");
		// The request form shows the application name, the application ID and the machine
		// fingerprint as keyed rows of one text field control.
		TextFieldEntryControl fields = Ui.Field<TextFieldEntryControl>(form, "textFieldEntryControl");
		Assert.Equal("ZZ Fare", fields.GetTextEntry("ApplicationName"));
		Assert.Equal("APP-ID", fields.GetTextEntry("ApplicationUniqueID"));
		Assert.Equal(CustomLicense.GetMachineFingerprint(), fields.GetTextEntry("MachineFingerprint"));
	}
}
