/*
 * A resizable window whose grid is docked to fill the space left by the Copy button docked at the
 * bottom. The grid is exposed through FlightGrid so the caller can load it with results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorroRio.Data;

namespace TorroRio.UI
{
	/// <summary>
	/// Results window: every flight found, in one sortable grid whose rows can be copied.
	/// </summary>
	public class WebFlightGridForm : System.Windows.Forms.Form
	{
		private WebFlightGridControl webFlightGridControl1;
		private System.Windows.Forms.Button buttonCopy;

		public WebFlightGridForm()
		{
			InitializeComponent();
		}

		public WebFlightGridControl FlightGrid
		{
			get {return this.webFlightGridControl1;}
		}

		private void buttonCopy_Click(object sender, System.EventArgs e)
		{
			// Copies every row from GetAllFlightData, not just the selected rows.
			WebFlightData.CopyToClipboard(this.FlightGrid.GetAllFlightData(), true);
		}

		private void InitializeComponent()
		{
			this.webFlightGridControl1 = new WebFlightGridControl();
			this.buttonCopy = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// webFlightGridControl1
			// 
			this.webFlightGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webFlightGridControl1.Name = "webFlightGridControl1";
			this.webFlightGridControl1.TabIndex = 0;
			// 
			// buttonCopy
			// 
			this.buttonCopy.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new System.Drawing.Size(680, 24);
			this.buttonCopy.TabIndex = 1;
			this.buttonCopy.Text = "Copy All to Clipboard";
			this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
			// 
			// WebFlightGridForm
			// 
			this.ClientSize = new System.Drawing.Size(680, 320);
			this.Controls.Add(this.webFlightGridControl1);
			this.Controls.Add(this.buttonCopy);
			this.Name = "WebFlightGridForm";
			this.Text = "ZZ Fare - Flights";
			this.ResumeLayout(false);
		}
	}
}
