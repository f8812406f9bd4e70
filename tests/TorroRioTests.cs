/*
 * Drives the main fare-search window end to end. FareSiteProcess is shared by every test in the
 * class: it starts the fare site as a separate mono process on a free loopback port and sets
 * BROWSER_STANDIN_SITES to point there. Each test builds and shows a new main form. Dispose closes
 * any result and browser windows and removes a stored serial. Helpers enter trips, build dates
 * relative to a day thirty days ahead, and click the form's private buttons or menu items found by
 * field name.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using FenroTix;
using Microsoft.Win32;
using TorroRio;
using TorroRio.Data;
using TorroRio.UI;
using Xunit;

/// <summary>
/// The fare-site stand-in, started as the start command starts it: its own process beside the
/// program, with the browser stand-in pointed at it.
/// </summary>
public class FareSiteProcess : IDisposable
{
	/// <summary>
	/// The child process, killed once the class's tests are done.
	/// </summary>
	readonly System.Diagnostics.Process site;

	public FareSiteProcess()
	{
		// Binding port 0 lets the OS choose a free port. The port number is read, then released so
		// the child process can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// The assembly path is quoted so a path containing spaces stays one argument for mono.
		site = System.Diagnostics.Process.Start("mono",
			"\"" + typeof(FareSite.FareSiteServer).Assembly.Location + "\" " + port);
		// The lambda returns true once a TCP connection to the port succeeds, so the tests wait
		// until the site is listening.
		Ui.PumpUntil(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } }, 20000);
		// Maps the site host that searches use to the local port, for browser windows opened
		// afterwards in this process.
		Environment.SetEnvironmentVariable("BROWSER_STANDIN_SITES", "www.expedia.com=http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		site.Kill();
	}
}

public class TorroRioTests : IDisposable, IClassFixture<FareSiteProcess>
{
	/// <summary>
	/// Thirty days ahead keeps every trip date used below, including the relative offsets, after
	/// today.
	/// </summary>
	static readonly DateTime Day = DateTime.Today.AddDays(30);
	readonly TorroRioForm form;

	public TorroRioTests()
	{
		// Under the test host there is no entry assembly; the program's folder is this one.
		typeof(AppSettings).GetField("s_applicationPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
			.SetValue(null, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
		// Building the form records the trial start under the program's key, as the first test
		// checks.
		form = new TorroRioForm();
		form.Show();
	}

	public void Dispose()
	{
		// A test that stops early can leave search windows open, so both kinds are closed first.
		// The serial value is deleted so the one stored by the activation test does not reach
		// later tests.
		Ui.CloseAll<FareBrowserForm>();
		Ui.CloseAll<WebFlightGridForm>();
		form.Dispose();
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppSettings.RegKeySoftwareRootWithSoftwarePath))
			key.DeleteValue("serial", false);
	}

	void EnterTrip(string[] from, TimeInfo[] departures, string[] to, TimeInfo[] returns)
	{
		// Replaces the form's trip with these airports and times, under the name "trip".
		form.SetFlightInfo("trip", new FlightInfo(new AirportTimeInfo(from, departures), new AirportTimeInfo(to, returns)));
	}

	static TimeInfo On(int days, ApproximateTime time = ApproximateTime.Anytime)
	{
		return new TimeInfo(Day.AddDays(days), time);
	}

	/// <summary>
	/// Reflection fetches the form's private field by name, which may be a MenuItem or a Button,
	/// and clicks it. The tests compare the returned list with the message texts they expect.
	/// </summary>
	System.Collections.Generic.List<string> Click(string field, DialogResult answer = DialogResult.OK)
	{
		object control = typeof(TorroRioForm).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
		return Ui.Answering(() =>
		{
			if (control is MenuItem)
				((MenuItem)control).PerformClick();
			else
				((Button)control).PerformClick();
		}, answer);
	}

	[Fact]
	public void StartsAsATrialWithTheBuyNowStripAndRecordsTheTrialStart()
	{
		// A new form starts as a trial: the title is marked, the buy-now strip and trial menu
		// items are visible, the expired panel is hidden, and tkx is written under the program's
		// key.
		Assert.Equal("ZZ Fare (trial version)", form.Text);
		Assert.True(Ui.Field<FenroTix.UI.BuyNowControl>(form, "buyNowControl").Visible);
		Assert.True(Ui.Field<MenuItem>(form, "menuItemHelpBuyNow").Visible);
		Assert.True(Ui.Field<MenuItem>(form, "menuItemHelpActivateManually").Visible);
		Assert.False(Ui.Field<SolneLio.UI.TrialExpiredControl>(form, "expiredControl").Visible);
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AppSettings.RegKeySoftwareRootWithSoftwarePath))
			Assert.NotNull(key.GetValue("tkx"));
	}

	[Fact]
	public void FlightInfoControlTakesAirportsAndDatesWithTimes()
	{
		FlightInfoControl control = Ui.Field<FlightInfoControl>(form, "flightInfoControlDepartingFrom");
		FenroTo.StringListBoxEditControl airports = Ui.Field<FenroTo.StringListBoxEditControl>(control, "stringListBoxEditControlAirports");
		// The empty and repeated entries are dropped, leaving SEA and PDX in order.
		foreach (string typed in new[] { "SEA", "", "SEA", "PDX" })
			Ui.Answering(() => Ui.Click(airports, "buttonAdd"), (dialog, caption) =>
			{
				Ui.Field<TextBox>(dialog, "textBoxValue").Text = typed;
				Ui.Click(dialog, "buttonOK");
			});

		Ui.Field<DateTimePicker>(control, "dateTimePickerDate").Value = Day;
		Ui.Field<ComboBox>(control, "comboBoxApproximateTime").SelectedItem = ApproximateTime.Evening;
		// The repeated evening date is not added twice, so index 1 is the morning entry on Day.
		// Removing it leaves evening on Day and morning on the next day, since the combo box keeps
		// its last time.
		Ui.Click(control, "buttonAddDate");
		Ui.Click(control, "buttonAddDate");
		Ui.Field<ComboBox>(control, "comboBoxApproximateTime").SelectedItem = ApproximateTime.Morning;
		Ui.Click(control, "buttonAddDate");
		Ui.Field<DateTimePicker>(control, "dateTimePickerDate").Value = Day.AddDays(1);
		Ui.Click(control, "buttonAddDate");
		Ui.Field<ListBox>(control, "listBoxDates").SelectedIndex = 1;
		Ui.Click(control, "buttonRemoveDate");

		AirportTimeInfo info = control.GetAirportTimeInfo();
		Assert.Equal(new[] { "SEA", "PDX" }, info.Airports);
		Assert.Equal(new[] { Day, Day.AddDays(1) }, info.Times.Select(t => t.Date));
		Assert.Equal(new[] { ApproximateTime.Evening, ApproximateTime.Morning }, info.Times.Select(t => t.ApproximateTime).ToArray());
	}

	[Fact]
	public void OnlyReturnsLaterThanTheDepartureDayAreSearched()
	{
		// Each departure airport pairs every departure day with every return day strictly later.
		// Day 0 pairs with days 2 and 3 but not 0, and day 2 pairs only with 3. That gives three
		// searches per airport and six in all, ordered by airport, then departure day, then return
		// day. Each search carries its own times, such as Noon on the day-3 return.
		EnterTrip(new[] { "SEA", "PDX" }, new[] { On(0, ApproximateTime.Morning), On(2) }, new[] { "JFK" }, new[] { On(0), On(2), On(3, ApproximateTime.Noon) });
		// CollectSearchParameters is private, so it is called by name.
		FareSearchParameters[] searches = (FareSearchParameters[])Ui.Call(form, "CollectSearchParameters");
		Assert.Equal(new[] { "SEA 0>2", "SEA 0>3", "SEA 2>3", "PDX 0>2", "PDX 0>3", "PDX 2>3" },
			searches.Select(s => s.DepartureAirport + " " + (s.DepartureDay - Day).Days + ">" + (s.ReturnDay - Day).Days));
		Assert.Equal(ApproximateTime.Morning, searches[0].DepartureTime);
		Assert.Equal(ApproximateTime.Noon, searches[1].ReturnTime);
		Assert.Equal("JFK", searches[5].ArrivalAirport);
	}

	[Fact]
	public void GridSearchFillsOneGridFromEveryTripAndClosesTheBrowser()
	{
		EnterTrip(new[] { "SEA", "PDX" }, new[] { On(0, ApproximateTime.Morning) }, new[] { "JFK" }, new[] { On(5) });
		Assert.Empty(Click("buttonSearchForAirFares"));
		// In grid mode, the wait ends when a grid window is open and every browser window has
		// closed.
		Ui.PumpUntil(() => Ui.OpenForms().OfType<WebFlightGridForm>().Any() && !Ui.OpenForms().OfType<FareBrowserForm>().Any(), 60000);

		WebFlightGridForm grid = Ui.OpenForms().OfType<WebFlightGridForm>().Single();
		WebFlightData[] flights = grid.FlightGrid.GetAllFlightData();
		Assert.Contains(flights, f => f.DepartureAirport == "SEA");
		Assert.Contains(flights, f => f.DepartureAirport == "PDX");
		// A morning search makes the site depart between 360 and 659 minutes after midnight, so
		// hours run 6 to 10, within the asserted 6 to 11. Arrival is later than departure even
		// when the clock time wraps past midnight.
		Assert.All(flights, f =>
		{
			Assert.Equal("JFK", f.ArrivalAirport);
			Assert.Equal(Day, f.DepartureTime.Date);
			Assert.InRange(f.DepartureTime.Hour, 6, 11);
			Assert.True(f.Price > 0 && f.Duration > 0 && f.ArrivalTime > f.DepartureTime);
		});

		// Price is the first sort; a click on Duration sorts by duration.
		Assert.Equal(flights.Select(f => f.Price).OrderBy(p => p), flights.Select(f => f.Price));
		ListView list = Ui.Field<ListView>(grid.FlightGrid, "listViewFlights");
		// Column 2 is Duration. The private ColumnClick handler is called directly with that
		// index.
		Ui.Call(grid.FlightGrid, "listViewFlights_ColumnClick", list, new ColumnClickEventArgs(2));
		flights = grid.FlightGrid.GetAllFlightData();
		Assert.Equal(flights.Select(f => f.Duration).OrderBy(d => d), flights.Select(f => f.Duration));

		// Copy puts the table on the clipboard as text and in the HTML format. Its header gives
		// the fragment offsets after "StartFragment:" (14 characters) and "EndFragment:" (12),
		// each read as six digits. The slice between them must equal the text copy.
		Ui.Click(grid, "buttonCopy");
		string copied = Clipboard.GetText();
		Assert.Contains("<td>Price</td>", copied);
		Assert.Contains("<td>" + flights[0].Price + "</td>", copied);
		string html = new StreamReader((Stream)Clipboard.GetData(DataFormats.Html)).ReadToEnd();
		int startFragment = int.Parse(html.Substring(html.IndexOf("StartFragment:") + 14, 6));
		int endFragment = int.Parse(html.Substring(html.IndexOf("EndFragment:") + 12, 6));
		Assert.Equal(copied, html.Substring(startFragment, endFragment - startFragment));
	}

	[Fact]
	public void OneWindowPerTripShowsEachTripsResultsAndAsksAboveSix()
	{
		// Windows mode opens one browser window per trip. The wait lasts until both windows show a
		// results page containing the Flight1 row. The fourth word of each title is the departure
		// airport, which is sorted before comparing.
		Ui.Field<RadioButton>(Ui.Field<SearchResultsFormatControl>(form, "searchResultsFormatControl1"), "radioButtonWindows").Checked = true;
		EnterTrip(new[] { "SEA", "PDX" }, new[] { On(0) }, new[] { "JFK" }, new[] { On(4, ApproximateTime.Evening) });
		Assert.Empty(Click("buttonSearchForAirFares"));
		Ui.PumpUntil(() => Ui.OpenForms().OfType<FareBrowserForm>().Count() == 2
			&& Ui.OpenForms().OfType<FareBrowserForm>().All(w => w.Controls.OfType<Welmetia.WebBrowser.WebBrowserControl>().Single().OuterHtml.Contains("id=\"Flight1\"")), 60000);
		Assert.Equal(new[] { "PDX", "SEA" }, Ui.OpenForms().OfType<FareBrowserForm>().Select(w => w.Text.Split(' ')[3]).OrderBy(a => a));
		Ui.CloseAll<FareBrowserForm>();

		// Seven return days make seven trips and bring up the confirmation. Answering Cancel
		// leaves no browser window open.
		EnterTrip(new[] { "SEA" }, new[] { On(0) }, new[] { "JFK" }, Enumerable.Range(1, 7).Select(d => On(d)).ToArray());
		Assert.Equal(new[] { "Warning. This will open 7 browser windows, one for each trip combination.\r\n\r\nThis could take a little while.\r\n\r\nAre you sure you want to proceed?" },
			Click("buttonSearchForAirFares", DialogResult.Cancel));
		Assert.Empty(Ui.OpenForms().OfType<FareBrowserForm>());
	}

	[Fact]
	public void NothingToSearchGivesTheErrorMessage()
	{
		string message = "You must enter at least one departure airport and time and one arrival airport and time.";
		// Having no arrival airport, or no return day after the departure day, leaves nothing to
		// search, and both cases give the same message.
		EnterTrip(new[] { "SEA" }, new[] { On(0) }, new string[0], new[] { On(3) });
		Assert.Equal(new[] { message }, Click("buttonSearchForAirFares"));
		EnterTrip(new[] { "SEA" }, new[] { On(2) }, new[] { "JFK" }, new[] { On(2), On(1) });
		Assert.Equal(new[] { message }, Click("buttonSearchForAirFares"));
		Assert.Empty(Ui.OpenForms().OfType<FareBrowserForm>());
	}

	[Fact]
	public void SaveIsRefusedInTheTrial()
	{
		Assert.Equal(new[] { "The ability to save trip profiles is only available in the full version." }, Click("buttonSave"));
	}

	[Fact]
	public void SavedTripsAreListedLoadedAndDeleted()
	{
		TripListControl trips = Ui.Field<TripListControl>(form, "tripListControl1");
		ListBox names = Ui.Field<ListBox>(trips, "listBoxTripNames");
		// A random suffix keeps runs from colliding. The comma and apostrophe check that such
		// characters still give a usable file name.
		string name = "Test trip, O'Hare " + Guid.NewGuid().ToString("N").Substring(0, 8);
		string file = AppSettings.UserSpecificSettingsPath + "\\TripList\\" + name + ".tripInfo";
		FlightInfo trip = new FlightInfo(new AirportTimeInfo(new[] { "ORD" }, new[] { On(0, ApproximateTime.Noon) }), new AirportTimeInfo(new[] { "LAX", "SFO" }, new[] { On(6) }));

		trips.SaveTrip(name, trip);
		// Saving the same name twice leaves one file and one list entry.
		trips.SaveTrip(name, trip);
		Assert.True(File.Exists(file));
		Assert.Equal(1, names.Items.Cast<string>().Count(n => n == name));

		// A slash, a 51-character name and an empty name each produce exactly one message.
		Assert.Single(Ui.Answering(() => trips.SaveTrip("a/b", trip), DialogResult.OK));
		Assert.Single(Ui.Answering(() => trips.SaveTrip(new string('x', 51), trip), DialogResult.OK));
		Assert.Single(Ui.Answering(() => trips.SaveTrip("", trip), DialogResult.OK));

		// Loading fills the trip name box and both flight info controls with the airports, dates
		// and times from the file.
		names.SelectedItem = name;
		Ui.Click(trips, "buttonLoad");
		Assert.Equal(name, Ui.Field<TextBox>(form, "textBoxTripName").Text);
		AirportTimeInfo arrival = Ui.Field<FlightInfoControl>(form, "flightInfoControlArrivingAt").GetAirportTimeInfo();
		Assert.Equal(new[] { "LAX", "SFO" }, arrival.Airports);
		Assert.Equal(On(6).Date, arrival.Times.Single().Date);
		Assert.Equal(ApproximateTime.Noon, Ui.Field<FlightInfoControl>(form, "flightInfoControlDepartingFrom").GetAirportTimeInfo().Times.Single().ApproximateTime);

		// Unreadable file content produces the load error message.
		File.WriteAllText(file, "not a trip");
		Assert.Equal(new[] { "There was an error loading the trip settings." }, Ui.Answering(() => Ui.Click(trips, "buttonLoad"), DialogResult.OK));

		// Delete removes both the file and the list entry for the still-selected name.
		Ui.Click(trips, "buttonDelete");
		Assert.False(File.Exists(file));
		Assert.DoesNotContain(name, names.Items.Cast<string>());
	}

	[Fact]
	public void ResultsPagesAreReadForPriceTimesAndDuration()
	{
		string html = "<a class=\"CursorHand\">$1,234</a><tr id=\"Flight1\"><b>10:30 PM</b>x<b>1:15 AM</b><span>Duration: 07 hr 05 mn</span></tr>"
			+ "<a class=\"CursorHand\">about $9</a><tr id=\"Flight2\"><b>soon</b><b>9:00 AM</b><span>Duration: 7h</span></tr>"
			+ "<tr id=\"Flight3\"><b>8:00 AM</b><b>9:00 AM</b></tr>";
		// Traced: "$1,234" yields 1, not 1234. 10:30 PM departs on Day, and the 1:15 AM arrival is
		// earlier on the clock, so it moves to the next day. "07 hr 05 mn" gives 425 minutes. In
		// row 2, "about $9", "soon" and "7h" give -1, the year 2222 date and -1. The third row,
		// which has no duration span, yields no entry.
		WebFlightData[] flights = ExpediaDataCollector.GetFlightData(html, "SEA", "JFK", Day);

		Assert.Equal(2, flights.Length);
		Assert.Equal(1, flights[0].Price);
		Assert.Equal(Day.AddHours(22).AddMinutes(30), flights[0].DepartureTime);
		Assert.Equal(Day.AddDays(1).AddHours(1).AddMinutes(15), flights[0].ArrivalTime);
		Assert.Equal(7 * 60 + 5, flights[0].Duration);
		Assert.Equal("SEA", flights[0].DepartureAirport);
		Assert.Equal(-1, flights[1].Price);
		Assert.Equal(new DateTime(2222, 1, 1), flights[1].DepartureTime);
		Assert.Equal(-1, flights[1].Duration);

		string row = "<b>8:00 AM</b><b>9:00 AM</b><span>Duration: 01 hr 00 mn</span></tr>";
		// Flight1 has no price link before its row, and Flight2's "$TBD" does not read as a
		// number, so both prices are -1.
		flights = ExpediaDataCollector.GetFlightData("<tr id=\"Flight1\">" + row + "<a class=\"CursorHand\">$TBD</a><tr id=\"Flight2\">" + row, "SEA", "JFK", Day);
		Assert.Equal(new[] { -1, -1 }, flights.Select(f => f.Price));
	}

	[Fact]
	public void GridSortsNumbersAndDatesWithUnknownValuesLast()
	{
		// Traced with the three rows. The default price sort puts -1 last: 120, 300, -1. Duration
		// (column 2) orders 90, then 600, then the unknown, giving prices -1, 120, 300. Column 5
		// orders departures 7:00, 8:00, 9:00. Column 3 orders airports A, b, c. Column 0 sorts by
		// price again.
		WebFlightGridForm window = new WebFlightGridForm();
		window.Show();
		WebFlightGridControl grid = window.FlightGrid;
		grid.AddFlightData(new WebFlightData { Price = 300, Duration = -1, DepartureTime = Day.AddHours(7), DepartureAirport = "b", ArrivalAirport = "JFK", SiteUrl = "x" });
		grid.AddFlightData(new WebFlightData { Price = -1, Duration = 90, DepartureTime = Day.AddHours(9), DepartureAirport = "c", ArrivalAirport = "JFK", SiteUrl = "x" });
		grid.AddFlightData(new WebFlightData { Price = 120, Duration = 600, DepartureTime = Day.AddHours(8), DepartureAirport = "A", ArrivalAirport = "JFK", SiteUrl = "x" });
		Func<int[]> prices = () => grid.GetAllFlightData().Select(f => f.Price).ToArray();
		ListView list = Ui.Field<ListView>(grid, "listViewFlights");

		Assert.Equal(new[] { 120, 300, -1 }, prices());
		Ui.Call(grid, "listViewFlights_ColumnClick", list, new ColumnClickEventArgs(2));
		Assert.Equal(new[] { -1, 120, 300 }, prices());
		Ui.Call(grid, "listViewFlights_ColumnClick", list, new ColumnClickEventArgs(5));
		Assert.Equal(new[] { 300, 120, -1 }, prices());
		Ui.Call(grid, "listViewFlights_ColumnClick", list, new ColumnClickEventArgs(3));
		Assert.Equal(new[] { 120, 300, -1 }, prices());
		Ui.Call(grid, "listViewFlights_ColumnClick", list, new ColumnClickEventArgs(0));
		Assert.Equal(new[] { 120, 300, -1 }, prices());
	}

	[Fact]
	public void HelpOpensTheFaqAndHomePageInTheBrowser()
	{
		string record = Ui.RecordBrowserLaunches();
		Click("menuItemHelpFAQ");
		// The FAQ is expected as a file URI for Help/FAQ.htm under the base directory. The record
		// file is deleted between the two clicks so the second read sees only the home page.
		Assert.Equal(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "FAQ.htm")).AbsoluteUri, Ui.WaitForFile(record));
		File.Delete(record);
		Click("menuItemHelpHomePage");
		Assert.Equal("http://welmetia.com", Ui.WaitForFile(record));
	}

	[Fact]
	public void AboutBuyNowAndCheckForUpdatesLeaveATrial()
	{
		// About shows a single dialog. Buy Now from the menu, the strip's button and Check for
		// Updates give no message and leave the program in trial.
		Assert.Equal(new[] { "About ZZ Fare" }, Click("menuItemHelpAbout"));
		Assert.Empty(Click("menuItemHelpBuyNow"));
		Ui.Field<FenroTix.UI.BuyNowControl>(form, "buyNowControl").ButtonBuyNow.PerformClick();
		Assert.Equal("ZZ Fare (trial version)", form.Text);
		Assert.True(AppSettings.IsTrialVersion);
		Assert.Empty(Click("menuItemHelpCheckForUpdates"));
	}

	[Fact]
	public void ManualActivationStoresTheSerialAndRefusesIt()
	{
		// The activation dialog is filled in and accepted, and any other dialog is closed with OK.
		// The serial is stored, then refused with the invalid-serial message, and the title stays
		// in trial. Cancel shows only the activation dialog.
		System.Collections.Generic.List<string> seen = Ui.Answering(() => Ui.Field<MenuItem>(form, "menuItemHelpActivateManually").PerformClick(), (dialog, text) =>
		{
			if (dialog is FenroTix.UI.ManualActivationForm)
			{
				Ui.Field<TextBox>(dialog, "textBoxSerialNumber").Text = "MADE-UP-1234";
				Ui.Click(dialog, "buttonOK");
			}
			else
				dialog.DialogResult = DialogResult.OK;
		});
		Assert.Equal(new[] { "Activate Manually", "Invalid serial number." }, seen);
		Assert.Equal("MADE-UP-1234", AppSettings.FenroTixManager.SerialNumber);
		Assert.Equal("ZZ Fare (trial version)", form.Text);

		Assert.Equal(new[] { "Activate Manually" }, Click("menuItemHelpActivateManually", DialogResult.Cancel));
	}

	[Fact]
	public void RequestLicenseShowsThisMachinesFingerprint()
	{
		string shown = null;
		Ui.Answering(() => Ui.Field<MenuItem>(form, "menuItemRequestLicense").PerformClick(), (dialog, text) =>
		{
			// The request dialog's MachineFingerprint row must match the fingerprint computed in
			// this process.
			shown = Ui.Field<FenroTo.TextFieldEntryControl>(dialog, "textFieldEntryControl").GetTextEntry("MachineFingerprint");
			dialog.DialogResult = DialogResult.OK;
		});
		Assert.Equal(CustomLicense.GetMachineFingerprint(), shown);
	}
}
