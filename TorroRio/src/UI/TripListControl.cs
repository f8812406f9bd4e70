/*
 * User control that lists saved trips, one per *.tripInfo file in a TripList folder under the user
 * settings path, and saves, loads and deletes them. The constructor makes sure the folder exists.
 * SetTorroRioForm then attaches the owning form and fills the sorted list box from the file names.
 * Selecting an item enables Load and Delete; loading deserializes the file and hands the trip name
 * and its FlightInfo to the form. SaveTrip checks the name, writes the file and lists the name if
 * it is new.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TorroRio.UI
{
	/// <summary>
	/// Summary description for TripListControl.
	/// </summary>
	public class TripListControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set only by SetTorroRioForm.
		/// </summary>
		private TorroRioForm torroRioForm;
		private string tripListFolder;
		private ListBox listBoxTripNames;
		private Button buttonDelete;
		private Label label1;
		private Button buttonLoad;

		public TripListControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			tripListFolder = AppSettings.UserSpecificSettingsPath + "\\TripList";
			// CreateDirectory also creates any missing parent folders, including the settings
			// folder itself.
			if (!Directory.Exists(tripListFolder)) Directory.CreateDirectory(tripListFolder);

			// The list is still empty here, so this disables both buttons.
			this.UpdateActiveControls();
		}

		public void SetTorroRioForm(TorroRioForm torroRioForm) 
		{
			this.torroRioForm = torroRioForm;
			this.LoadSettings();
		}

		private void LoadSettings()
		{
			// Cleared first so that calling SetTorroRioForm again does not list every trip twice.
			this.listBoxTripNames.Items.Clear();
			DirectoryInfo dirInfo = new DirectoryInfo(tripListFolder);
			// Only the name without the .tripInfo extension is listed; the folder and extension
			// are added back whenever a trip is saved, loaded or deleted.
			FileInfo[] fileInfos = dirInfo.GetFiles("*.tripInfo");
			foreach (FileInfo fileInfo in fileInfos) {
				this.listBoxTripNames.Items.Add(Path.GetFileNameWithoutExtension(fileInfo.Name));
			}
		}


		private void UpdateActiveControls()
		{
			if (this.listBoxTripNames.SelectedItem != null) 
			{
				this.buttonDelete.Enabled = true;
				this.buttonLoad.Enabled = true;
			} 
			else 
			{
				this.buttonDelete.Enabled = false;
				this.buttonLoad.Enabled = false;
			}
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


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listBoxTripNames = new System.Windows.Forms.ListBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonLoad = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxTripNames
			// 
			this.listBoxTripNames.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.listBoxTripNames.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBoxTripNames.IntegralHeight = false;
			this.listBoxTripNames.Location = new System.Drawing.Point(8, 32);
			this.listBoxTripNames.Name = "listBoxTripNames";
			this.listBoxTripNames.Size = new System.Drawing.Size(136, 176);
			this.listBoxTripNames.Sorted = true;
			this.listBoxTripNames.TabIndex = 0;
			this.listBoxTripNames.DoubleClick += new System.EventHandler(this.listBoxTripNames_DoubleClick);
			this.listBoxTripNames.SelectedIndexChanged += new System.EventHandler(this.listBoxTripNames_SelectedIndexChanged);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonDelete.BackColor = System.Drawing.Color.White;
			this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDelete.Location = new System.Drawing.Point(80, 216);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(64, 23);
			this.buttonDelete.TabIndex = 1;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.TabIndex = 2;
			this.label1.Text = "Saved Trips";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonLoad
			// 
			this.buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonLoad.BackColor = System.Drawing.Color.White;
			this.buttonLoad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonLoad.Location = new System.Drawing.Point(8, 216);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.Size = new System.Drawing.Size(64, 23);
			this.buttonLoad.TabIndex = 3;
			this.buttonLoad.Text = "Load";
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// TripListControl
			// 
			this.Controls.Add(this.buttonLoad);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.listBoxTripNames);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "TripListControl";
			this.Size = new System.Drawing.Size(152, 248);
			this.ResumeLayout(false);

		}
		#endregion



		/// <summary>
		/// Accepts only letters, digits, dashes, apostrophes, spaces and commas, so a name
		/// containing a backslash or a dot is refused. An empty string passes, because no character
		/// is checked; SaveTrip rejects empty names on its own.
		/// </summary>
		public bool ValidateTripName(string tripName) 
		{
			foreach (char c in tripName) 
			{
				if (char.IsLetterOrDigit(c) || c == '-' || c == '\'' || c == ' ' || c == ',') 
				{
				}
				else 
				{
					return false;
				}
			}
			return true;
		}


		public void SaveTrip(string tripName, FlightInfo flightInfo)
		{
			// The null and length tests run first, so a null name never reaches the character
			// loop. Example: a 51-character name, or "Paris/Rome", shows the error and nothing is
			// written.
			if (tripName==null || tripName.Length==0 || tripName.Length>50 || !ValidateTripName(tripName))
			{
				MessageBox.Show(this, "The trip name can only contain letters, digits, spaces, dashes, commas, and apostrophes,\r\nand it must have between 1 and 50 characters in the name.", "Error");
				return;
			}

			// A name that differs from a listed one only in letter case saves under the listed name,
			// as its file is the same one where file names ignore case.
			int listedIndex = this.listBoxTripNames.FindStringExact(tripName);
			if (listedIndex != ListBox.NoMatches) tripName = (string)this.listBoxTripNames.Items[listedIndex];
			string tripFilePath = tripListFolder + "\\" + tripName + ".tripInfo";
			flightInfo.Serialize(tripFilePath);
			// The name is added only when it is new, so saving a listed trip again does not list
			// it twice; the list box is sorted, so a new name lands in order.
			if (listedIndex == ListBox.NoMatches)
			{
				this.listBoxTripNames.Items.Add(tripName);
			}
		}

		public FlightInfo LoadTrip(string tripName)
		{
			// Only the characters are checked here, not the length.
			if (!ValidateTripName(tripName))
			{
				MessageBox.Show(this, "The trip name can only contain letters, digits, spaces, dashes, and apostrophes.", "Error");
				return null;
			}

			string tripFilePath = tripListFolder + "\\" + tripName + ".tripInfo";

			try
			{
				return FlightInfo.Deserialize(tripFilePath);
			}
			catch
			{
				MessageBox.Show(this, "There was an error loading the trip settings.", "Error");
				return null;
			}
		}

		public void DeleteTrip(string tripName)
		{
			// The name is not checked here; buttonDelete_Click passes only names taken from the
			// list.
			string tripFilePath = tripListFolder + "\\" + tripName + ".tripInfo";
			File.Delete(tripFilePath);
		}




		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			string tripName = (string) this.listBoxTripNames.SelectedItem;
			if (tripName == null) return;
			this.DeleteTrip(tripName);
			// The name is removed only after File.Delete returns, so if the delete throws, the
			// name stays listed.
			this.listBoxTripNames.Items.Remove(tripName);
		}

		private void listBoxTripNames_DoubleClick(object sender, System.EventArgs e)
		{
			this.LoadSelectedTrip();
		}

		private void buttonLoad_Click(object sender, System.EventArgs e)
		{
			this.LoadSelectedTrip();
		}

		private void LoadSelectedTrip()
		{
			string tripName = (string) this.listBoxTripNames.SelectedItem;
			if (tripName == null) return;
			FlightInfo flightInfo = LoadTrip(tripName);
			if (flightInfo != null) 
			{
				// SetTorroRioForm must have been called before a trip can be loaded.
				this.torroRioForm.SetFlightInfo(tripName, flightInfo);				
			}
		}

		private void listBoxTripNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.UpdateActiveControls();
		}
	}
}
