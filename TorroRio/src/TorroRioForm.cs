/*
 * Runs the main window of a fare-search app and gates parts of it by licence state. Main starts
 * the form. The constructor builds the designer controls, adds the trial strip and the expired
 * overlay, and then applies the current licence state. The user fills in departure and return
 * airports and dates in two FlightInfoControl instances. The search button expands them into every
 * valid combination and opens browser windows for the results, and Save stores the trip in the
 * trip list. Help menu and trial-strip actions run purchase or activation and then re-apply the
 * licence state, so the title, menus and panels follow it.
 */
namespace TorroRio
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using TorroRio.Data;
	using TorroRio.UI;
	using Welmetia.Win32;

	/// <summary>
	/// Main form for entering trips and searching for air fares.
	/// </summary>
	public class TorroRioForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only MenuItem and Button entries are accepted here. Any other type makes EnableComponent
		/// throw.
		/// </summary>
		System.ComponentModel.Component[] controlsDisabledInTrialVersion  = new Component[] { };
		/// <summary>
		/// Both arrays start empty, so EnableComponents has nothing to act on until entries are
		/// added. The first array is disabled for any trial. This one is disabled only once the
		/// trial has expired, and is re-enabled for a licensed copy or a running trial.
		/// </summary>
		System.ComponentModel.Component[] controlsDisabledOnTrialExpiration  = new Component[] { };
		/// <summary>
		/// This field and expiredControl are created in AddTrialControls rather than
		/// InitializeComponent, so they are null until the constructor reaches that call.
		/// </summary>
		private FenroTix.UI.BuyNowControl buyNowControl;
		private SolneLio.UI.TrialExpiredControl expiredControl;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemHelpFAQ;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemHelpBuyNow;
		private System.Windows.Forms.MenuItem menuItemHelpActivateManually;
		private System.Windows.Forms.MenuItem menuItemHelpCheckForUpdates;
		private System.Windows.Forms.MenuItem menuItemHelpHomePage;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.Panel panelApp;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonSearchForAirFares;
		private TorroRio.UI.FlightInfoControl flightInfoControlArrivingAt;
		private TorroRio.UI.FlightInfoControl flightInfoControlDepartingFrom;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxTripName;
		private System.Windows.Forms.Button buttonSave;
		private TorroRio.UI.TripListControl tripListControl1;
		/// <summary>
		/// InitializeComponent hides this item but assigns it the CtrlF2 shortcut.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemRequestLicense;
		private TorroRio.UI.SearchResultsFormatControl searchResultsFormatControl1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TorroRioForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The arrival control holds the return dates; CollectSearchParameters reads its dates
			// as ReturnDay.
			this.flightInfoControlArrivingAt.SetAsArrivalTimeControl();
			// Must run before CheckTrialAndUpdateTrialActiveControls, which sets properties on
			// buyNowControl and expiredControl. Those fields stay null until this call creates
			// them.
			AddTrialControls();
			CheckTrialAndUpdateTrialActiveControls();
			// Gives the trip list a reference back to this form.
			this.tripListControl1.SetTorroRioForm( this );
		}
		/// <summary>
		/// Re-reads the trial status and lays out the form for one of three states: licensed, trial
		/// running, or trial expired. It runs at start-up and again after a purchase or activation
		/// attempt, so every state change goes through here.
		/// </summary>
		void CheckTrialAndUpdateTrialActiveControls()
		{
			// The status is refreshed first, so IsTrialVersion, IsTrialExpired and
			// DaysRemainingInTrial read below reflect this check rather than an earlier one.
			AppSettings.CheckTrialStatus();
			if( !AppSettings.IsTrialVersion )
			{
				this.menuItemHelpBuyNow.Visible = false;
				this.menuItemHelpActivateManually.Visible = false;
				this.buyNowControl.Visible = false;
				this.expiredControl.Visible = false;

				this.panelApp.Visible = true;
				// Licensed copies hide the buy-now strip, so the panel takes the whole client
				// height.
				this.panelApp.Height = this.ClientSize.Height;

				// This replaces the designer's caption with the bare application name, with no
				// trial suffix.
				this.Text = AppSettings.ApplicationName;

				EnableComponents( controlsDisabledInTrialVersion, true );
				EnableComponents( controlsDisabledOnTrialExpiration, true );
				return;
			}
			if( AppSettings.IsTrialExpired == false )
			{
				// For example, if DaysRemainingInTrial is 12, the title becomes the application
				// name followed by " (12 days remaining)".
				int days = AppSettings.DaysRemainingInTrial;
				// A value of -1 gets the generic trial label instead of a day count.
				if( days != -1 )
				{
					this.Text = AppSettings.ApplicationName + " (" + AppSettings.DaysRemainingInTrial + " days remaining)";
				} else {
					this.Text = AppSettings.ApplicationName + " (trial version)";
				}
			} else {
				this.Text = AppSettings.ApplicationName + " (trial expired)";
			}

			this.menuItemHelpBuyNow.Visible = true;
			this.menuItemHelpActivateManually.Visible = true;
			this.buyNowControl.Visible = true;
			// Any trial, running or expired, disables the first array. Only the expiry test below
			// decides the second array.
			EnableComponents( controlsDisabledInTrialVersion, false );
			if( AppSettings.IsTrialExpired )
			{
				this.expiredControl.Visible = true;
				// With panelApp hidden, the fill-docked expiredControl covers the client area
				// above the buy-now strip, which stays visible.
				this.panelApp.Visible = false;
				EnableComponents( controlsDisabledOnTrialExpiration, false );
			} else {
				this.expiredControl.Visible = false;
				this.panelApp.Visible = true;
				// The buy-now strip is docked to the bottom, so the panel gives up that much
				// height to keep its lower controls visible.
				this.panelApp.Height = this.ClientSize.Height - this.buyNowControl.Height;
				EnableComponents( controlsDisabledOnTrialExpiration, true );
			}
		}
		/// <summary>
		/// Applies one flag to each entry in order. An empty array does nothing, and a null array
		/// fails at the foreach.
		/// </summary>
		private void EnableComponents( System.ComponentModel.Component[] components, bool bEnabled )
		{
			foreach( System.ComponentModel.Component component in components )
			{
				EnableComponent( component, bEnabled );
			}
		}
		private void EnableComponent( System.ComponentModel.Component component, bool bEnabled )
		{
			// MenuItem is tested before Button, and each match returns. A null entry matches
			// neither type and then fails when GetType is called on the throw line.
			if( component as MenuItem != null )
			{
				(component as MenuItem).Enabled = bEnabled;
				return;
			}
			if( component as Button != null )
			{
				(component as Button).Enabled = bEnabled;
				return;
			}
			// Reaching this means a component array holds a type this method does not handle.
			throw new Exception( "Unhandled component type: " + component.GetType().ToString() );
		}
		/// <summary>
		/// Both controls are added to the form after InitializeComponent has added panelApp.
		/// CheckTrialAndUpdateTrialActiveControls later decides which of them is shown.
		/// </summary>
		private void AddTrialControls()
		{
			this.buyNowControl = new FenroTix.UI.BuyNowControl();

			// 
			// buyNowControl
			// 
			this.buyNowControl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buyNowControl.Location = new System.Drawing.Point(0, 121);
			this.buyNowControl.Name = "buyNowControl";
			this.buyNowControl.Size = new System.Drawing.Size(536, 80);
			this.buyNowControl.BackColor = System.Drawing.Color.White;
			this.Controls.Add( this.buyNowControl );

			// 
			// expiredControl
			// 
			this.expiredControl = new SolneLio.UI.TrialExpiredControl();
			this.expiredControl.Location = new System.Drawing.Point(160, 104);
			this.expiredControl.Name = "expiredControl";
			this.expiredControl.Size = new System.Drawing.Size(224, 80);
			this.expiredControl.TabIndex = 5;
			this.Controls.Add( this.expiredControl );
			// The overlay is given the application name before it is first shown.
			this.expiredControl.SetApplicationName( AppSettings.ApplicationName );
			expiredControl.Visible = false;
			// Fill docking makes the Location and Size above irrelevant. It lets the control cover
			// the form when the trial has expired and panelApp is hidden.
			expiredControl.Dock = DockStyle.Fill;

			// The strip's button and link lead to ProcessBuyNow and ProcessManualActivation, the
			// same paths the Help menu items use.
			this.buyNowControl.ButtonBuyNow.Click += new EventHandler(ButtonBuyNow_Click);
			this.buyNowControl.LinkLabelAlreadyBought.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabelAlreadyBought_LinkClicked);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TorroRioForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFAQ = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpBuyNow = new System.Windows.Forms.MenuItem();
			this.menuItemHelpActivateManually = new System.Windows.Forms.MenuItem();
			this.menuItemHelpCheckForUpdates = new System.Windows.Forms.MenuItem();
			this.menuItemHelpHomePage = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.menuItemRequestLicense = new System.Windows.Forms.MenuItem();
			this.panelApp = new System.Windows.Forms.Panel();
			this.searchResultsFormatControl1 = new TorroRio.UI.SearchResultsFormatControl();
			this.tripListControl1 = new TorroRio.UI.TripListControl();
			this.buttonSave = new System.Windows.Forms.Button();
			this.textBoxTripName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.buttonSearchForAirFares = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.flightInfoControlArrivingAt = new TorroRio.UI.FlightInfoControl();
			this.label1 = new System.Windows.Forms.Label();
			this.flightInfoControlDepartingFrom = new TorroRio.UI.FlightInfoControl();
			this.panelApp.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemHelpFAQ,
																					  this.menuItem2,
																					  this.menuItemHelpBuyNow,
																					  this.menuItemHelpActivateManually,
																					  this.menuItemHelpCheckForUpdates,
																					  this.menuItemHelpHomePage,
																					  this.menuItem3,
																					  this.menuItemHelpAbout,
																					  this.menuItemRequestLicense});
			this.menuItem1.Text = "&Help";
			// 
			// menuItemHelpFAQ
			// 
			this.menuItemHelpFAQ.Index = 0;
			this.menuItemHelpFAQ.Text = "Frequently Asked Questions...";
			this.menuItemHelpFAQ.Click += new System.EventHandler(this.menuItemHelpFAQ_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItemHelpBuyNow
			// 
			this.menuItemHelpBuyNow.Index = 2;
			this.menuItemHelpBuyNow.Text = "Buy Now...";
			this.menuItemHelpBuyNow.Click += new System.EventHandler(this.menuItemHelpBuyNow_Click);
			// 
			// menuItemHelpActivateManually
			// 
			this.menuItemHelpActivateManually.Index = 3;
			this.menuItemHelpActivateManually.Text = "Activate Manually...";
			this.menuItemHelpActivateManually.Click += new System.EventHandler(this.menuItemHelpActivateManually_Click);
			// 
			// menuItemHelpCheckForUpdates
			// 
			this.menuItemHelpCheckForUpdates.Index = 4;
			this.menuItemHelpCheckForUpdates.Text = "Check for Updates...";
			this.menuItemHelpCheckForUpdates.Click += new System.EventHandler(this.menuItemHelpCheckForUpdates_Click);
			// 
			// menuItemHelpHomePage
			// 
			this.menuItemHelpHomePage.Index = 5;
			this.menuItemHelpHomePage.Text = "Welmetia Home Page...";
			this.menuItemHelpHomePage.Click += new System.EventHandler(this.menuItemHelpHomePage_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// menuItemHelpAbout
			// 
			this.menuItemHelpAbout.Index = 7;
			this.menuItemHelpAbout.Text = "About ZZ Fare...";
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
			// 
			// menuItemRequestLicense
			// 
			this.menuItemRequestLicense.Index = 8;
			this.menuItemRequestLicense.Shortcut = System.Windows.Forms.Shortcut.CtrlF2;
			this.menuItemRequestLicense.Text = "Request License";
			this.menuItemRequestLicense.Visible = false;
			this.menuItemRequestLicense.Click += new System.EventHandler(this.menuItemRequestLicense_Click);
			// 
			// panelApp
			// 
			this.panelApp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelApp.BackColor = System.Drawing.SystemColors.Control;
			this.panelApp.Controls.Add(this.searchResultsFormatControl1);
			this.panelApp.Controls.Add(this.tripListControl1);
			this.panelApp.Controls.Add(this.buttonSave);
			this.panelApp.Controls.Add(this.textBoxTripName);
			this.panelApp.Controls.Add(this.label4);
			this.panelApp.Controls.Add(this.label3);
			this.panelApp.Controls.Add(this.buttonSearchForAirFares);
			this.panelApp.Controls.Add(this.label2);
			this.panelApp.Controls.Add(this.flightInfoControlArrivingAt);
			this.panelApp.Controls.Add(this.label1);
			this.panelApp.Controls.Add(this.flightInfoControlDepartingFrom);
			this.panelApp.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panelApp.Location = new System.Drawing.Point(0, 0);
			this.panelApp.Name = "panelApp";
			this.panelApp.Size = new System.Drawing.Size(656, 480);
			this.panelApp.TabIndex = 0;
			// 
			// searchResultsFormatControl1
			// 
			this.searchResultsFormatControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.searchResultsFormatControl1.Location = new System.Drawing.Point(160, 280);
			this.searchResultsFormatControl1.Name = "searchResultsFormatControl1";
			this.searchResultsFormatControl1.Size = new System.Drawing.Size(488, 80);
			this.searchResultsFormatControl1.TabIndex = 11;
			// 
			// tripListControl1
			// 
			this.tripListControl1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tripListControl1.Location = new System.Drawing.Point(0, 0);
			this.tripListControl1.Name = "tripListControl1";
			this.tripListControl1.Size = new System.Drawing.Size(152, 400);
			this.tripListControl1.TabIndex = 10;
			// 
			// buttonSave
			// 
			this.buttonSave.BackColor = System.Drawing.Color.White;
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSave.Location = new System.Drawing.Point(504, 8);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(48, 21);
			this.buttonSave.TabIndex = 9;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// textBoxTripName
			// 
			this.textBoxTripName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxTripName.Location = new System.Drawing.Point(376, 8);
			this.textBoxTripName.MaxLength = 50;
			this.textBoxTripName.Name = "textBoxTripName";
			this.textBoxTripName.Size = new System.Drawing.Size(120, 21);
			this.textBoxTripName.TabIndex = 8;
			this.textBoxTripName.Text = "";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(296, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 23);
			this.label4.TabIndex = 7;
			this.label4.Text = "Trip Name";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(304, 368);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(304, 23);
			this.label3.TabIndex = 6;
			this.label3.Text = "Searches are done through http://www.expedia.com.";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonSearchForAirFares
			// 
			this.buttonSearchForAirFares.BackColor = System.Drawing.Color.White;
			this.buttonSearchForAirFares.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonSearchForAirFares.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSearchForAirFares.Location = new System.Drawing.Point(160, 368);
			this.buttonSearchForAirFares.Name = "buttonSearchForAirFares";
			this.buttonSearchForAirFares.Size = new System.Drawing.Size(136, 23);
			this.buttonSearchForAirFares.TabIndex = 5;
			this.buttonSearchForAirFares.Text = "Search for Air Fares";
			this.buttonSearchForAirFares.Click += new System.EventHandler(this.buttonSearchForAirFares_Click);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(160, 144);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "Arrive At";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// flightInfoControlArrivingAt
			// 
			this.flightInfoControlArrivingAt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.flightInfoControlArrivingAt.Location = new System.Drawing.Point(160, 168);
			this.flightInfoControlArrivingAt.Name = "flightInfoControlArrivingAt";
			this.flightInfoControlArrivingAt.Size = new System.Drawing.Size(488, 104);
			this.flightInfoControlArrivingAt.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(160, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Depart From";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// flightInfoControlDepartingFrom
			// 
			this.flightInfoControlDepartingFrom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.flightInfoControlDepartingFrom.Location = new System.Drawing.Point(160, 32);
			this.flightInfoControlDepartingFrom.Name = "flightInfoControlDepartingFrom";
			this.flightInfoControlDepartingFrom.Size = new System.Drawing.Size(488, 104);
			this.flightInfoControlDepartingFrom.TabIndex = 1;
			// 
			// TorroRioForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 481);
			this.Controls.Add(this.panelApp);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "TorroRioForm";
			this.Text = "ZZ Fare";
			this.panelApp.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Application.Run shows the form and runs the message loop on this thread until the
			// form closes.
			Application.Run(new TorroRioForm());
		}

		/// <summary>
		/// Shares ProcessBuyNow with the strip button, so both entry points behave the same.
		/// </summary>
		private void menuItemHelpBuyNow_Click(object sender, System.EventArgs e)
		{
			ProcessBuyNow();
		}

		private void ButtonBuyNow_Click(object sender, System.EventArgs e)
		{
			ProcessBuyNow();
		}
		private void ProcessBuyNow()
		{
			// If the purchase engine cannot be loaded, only an error box appears and the licence
			// state is left as it was.
			if( AppSettings.FenroTixManager.CheckInstall() )
			{
				AppSettings.FenroTixManager.Purchase();
				// Refreshes afterwards so the title, menus and panel show whatever licence state
				// the purchase left.
				CheckTrialAndUpdateTrialActiveControls();
			} else {
				MessageBox.Show( this, "Unable to load fenroTix purchase engine.", "Error" );
			}
		}

		private void menuItemHelpActivateManually_Click(object sender, System.EventArgs e)
		{
			ProcessManualActivation();
		}
		private void LinkLabelAlreadyBought_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ProcessManualActivation();
		}
		private void ProcessManualActivation()
		{
			// The dialog is given the shared manager from AppSettings and then shown modally.
			FenroTix.UI.ManualActivationForm form = new FenroTix.UI.ManualActivationForm();
			form.SetFenroTixManager( AppSettings.FenroTixManager );
			// A cancelled dialog changes nothing and shows no message.
			if( form.ShowDialog() == DialogResult.OK )
			{
				// The install check runs only after OK. A failed load shows the same error as the
				// buy path and skips the state refresh.
				if( AppSettings.FenroTixManager.CheckInstall() )
				{
					// The status check runs before IsTrialVersion is read, so the test below sees
					// the serial just entered. If the copy is still a trial, that serial was not
					// accepted.
					CheckTrialAndUpdateTrialActiveControls();
					if( AppSettings.IsTrialVersion )
					{
						MessageBox.Show( this, "Invalid serial number." );
						return;
					}
				} else {
					MessageBox.Show( this, "Unable to load fenroTix purchase engine.", "Error" );
				}
			}			
		}

		private void menuItemHelpCheckForUpdates_Click(object sender, System.EventArgs e)
		{
			// Uses the same install check as the purchase paths and starts the update check only
			// when the engine loads.
			if( AppSettings.FenroTixManager.CheckInstall() )
			{
				AppSettings.FenroTixManager.CheckForUpdate();
			} else {
				MessageBox.Show( this, "Unable to load fenroTix engine.", "Error" );
			}
		}

		private void menuItemHelpFAQ_Click(object sender, System.EventArgs e)
		{
			// Appends a fixed help subpath to ContentBaseDirectory and opens the result in the
			// default browser.
			BrowserLauncher.LaunchDefaultBrowser( AppSettings.ContentBaseDirectory + @"\Help\FAQ.htm" );
		}

		private void menuItemHelpHomePage_Click(object sender, System.EventArgs e)
		{
			BrowserLauncher.LaunchDefaultBrowser( AppSettings.CompanyUrl );
		}

		private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
		{
			FenroTo.HelpAboutForm.Show( 
				this,
				"Welmetia",
				"Welmetia, L.L.C.",
				AppSettings.ApplicationName,
				AppSettings.Version,
				AppSettings.CopyrightYear,
				System.DateTime.UtcNow.Year.ToString(),
				AppSettings.FenroTixManager.SerialNumber,
				AppSettings.IsTrialVersion );
		}

		/// <summary>
		/// Loads a saved trip into the form. Each side's control gets its own AirportTimeInfo, and
		/// the name box gets tripName unchanged.
		/// </summary>
		public void SetFlightInfo( string tripName, FlightInfo flightInfo )
		{
			this.flightInfoControlDepartingFrom.SetAirportTimeInfo( flightInfo.DepartFrom );
			this.flightInfoControlArrivingAt.SetAirportTimeInfo( flightInfo.ArriveAt );
			this.textBoxTripName.Text = tripName;
		}

		/// <summary>
		/// Builds the cross product of departure airports, departure dates, arrival airports and
		/// return dates. Returns an empty array when nothing qualifies, never null.
		/// </summary>
		private TorroRio.Data.FareSearchParameters[] CollectSearchParameters()
		{
			// Both sides are read once, so the combinations reflect the controls as they stand
			// when Search is pressed.
			AirportTimeInfo airportTimeInfoDepartingFrom = this.flightInfoControlDepartingFrom.GetAirportTimeInfo();
			AirportTimeInfo airportTimeInfoArrivingAt = this.flightInfoControlArrivingAt.GetAirportTimeInfo();
			ArrayList fareSearchParametersList = new ArrayList();
			// The nesting sets the result order: departure airport outermost, then departure date,
			// arrival airport, and return date innermost. Result windows open in this order.
			foreach( string departAirport in airportTimeInfoDepartingFrom.Airports )
			{
				foreach( TimeInfo departTimeInfo in airportTimeInfoDepartingFrom.Times )
				{
					foreach( string arriveAirport in airportTimeInfoArrivingAt.Airports )
					{
						foreach( TimeInfo arriveTimeInfo in airportTimeInfoArrivingAt.Times )
						{
							FareSearchParameters fareSearchParameters = new FareSearchParameters();
							fareSearchParameters.DepartureAirport = departAirport;
							fareSearchParameters.DepartureDay = departTimeInfo.Date;
							fareSearchParameters.DepartureTime = departTimeInfo.ApproximateTime;
							fareSearchParameters.ArrivalAirport = arriveAirport;
							fareSearchParameters.ReturnDay = arriveTimeInfo.Date;
							fareSearchParameters.ReturnTime = arriveTimeInfo.ApproximateTime;
							// Strict comparison: a return on the departure day is dropped, as is
							// any return before it. Example: 2 departure airports × 2 dates × 3
							// arrival airports × 2 dates give 24 candidates, and only those with a
							// later return day are kept.
							if( fareSearchParameters.DepartureDay < fareSearchParameters.ReturnDay )
							{
								fareSearchParametersList.Add( fareSearchParameters );
							}
						}
					}
				}
			}
			// The typed ToArray yields a FareSearchParameters array, and an empty list gives an
			// array of length zero.
			return (FareSearchParameters[]) fareSearchParametersList.ToArray(typeof(FareSearchParameters));
		}

		private void buttonSearchForAirFares_Click(object sender, System.EventArgs e)
		{
			TorroRio.Data.FareSearchParameters[] fareSearchParametersArray = CollectSearchParameters();
			// An empty array means either a side had no airports or dates, or every pairing failed
			// the later-return-day test. Both cases get this one message.
			if (fareSearchParametersArray.Length == 0)
			{
				MessageBox.Show( this, 
					"You must enter at least one departure airport and time and one arrival airport and time.", 
					"Error", 
					MessageBoxButtons.OK);
				return;
			}
			// UseGrid chooses between one window for all combinations and one window per
			// combination.
			if( this.searchResultsFormatControl1.UseGrid )
			{
				// The window is shown before the whole array is passed to it.
				FareBrowserForm fareBrowserForm = new FareBrowserForm();
				fareBrowserForm.Show();
				fareBrowserForm.BrowseMultipleExpediaFares( fareSearchParametersArray );
			} else {

				// Only the one-window-per-trip mode asks first, and only above 6 combinations. The
				// grid mode opens a single window however many there are.
				if (fareSearchParametersArray.Length > 6)
				{
					// For example, 8 combinations trigger this prompt, while 6 go straight to
					// opening windows.
					DialogResult dialogResult = MessageBox.Show( this, 
						"Warning. This will open " + fareSearchParametersArray.Length + " browser windows, one for each trip combination.\r\n\r\nThis could take a little while.\r\n\r\nAre you sure you want to proceed?", 
						"Lots of Windows Warning", 
						MessageBoxButtons.OKCancel, 
						MessageBoxIcon.Question);
					// Cancel returns before any window opens. OK opens all of them.
					if (dialogResult == DialogResult.Cancel)
					{
						return;
					}
				}

				// Each combination gets its own window, shown before its search starts.
				foreach( TorroRio.Data.FareSearchParameters fareSearchParameters in fareSearchParametersArray )
				{
					FareBrowserForm fareBrowserForm = new FareBrowserForm();
					fareBrowserForm.Show();
					fareBrowserForm.BrowseExpediaFare( fareSearchParameters );
				}
			}
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Saving is refused in any trial, even one that has not expired.
			if( AppSettings.IsTrialVersion )
			{
				MessageBox.Show( this, "The ability to save trip profiles is only available in the full version.", "Trial Version" );
				return;
			}
			// Builds a FlightInfo from the controls' current values. It is saved under the
			// trip-name text, which MaxLength limits to 50 characters, and an empty name is passed
			// as it is.
			FlightInfo flightInfo = new FlightInfo( this.flightInfoControlDepartingFrom.GetAirportTimeInfo(), this.flightInfoControlArrivingAt.GetAirportTimeInfo() );
			this.tripListControl1.SaveTrip( this.textBoxTripName.Text, flightInfo );
		}

		private void menuItemRequestLicense_Click(object sender, System.EventArgs e)
		{
			// The request form receives the application name and unique ID and is shown modally,
			// owned by this form.
			FenroTix.UI.LicenseRequestForm form = new FenroTix.UI.LicenseRequestForm();
			form.SetInfo( AppSettings.ApplicationName, AppSettings.ApplicationUniqueID );
			form.ShowDialog( this );
		}
	}
}
