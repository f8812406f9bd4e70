/*
 * Two radio buttons in the same container, so checking one unchecks the other. The grid option is
 * checked by default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorroRio.UI
{
	/// <summary>
	/// The user's choice between all results in one grid and one browser window per trip.
	/// </summary>
	public class SearchResultsFormatControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.RadioButton radioButtonGrid;
		private System.Windows.Forms.RadioButton radioButtonWindows;

		public SearchResultsFormatControl()
		{
			InitializeComponent();
		}

		public bool UseGrid
		{
			// Only the grid button is read. False means the browser-window option is the checked
			// one.
			get {return this.radioButtonGrid.Checked;}
		}

		private void InitializeComponent()
		{
			this.labelFormat = new System.Windows.Forms.Label();
			this.radioButtonGrid = new System.Windows.Forms.RadioButton();
			this.radioButtonWindows = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// labelFormat
			// 
			this.labelFormat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelFormat.Location = new System.Drawing.Point(0, 0);
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.Size = new System.Drawing.Size(200, 20);
			this.labelFormat.Text = "Search Results";
			// 
			// radioButtonGrid
			// 
			this.radioButtonGrid.Checked = true;
			this.radioButtonGrid.Location = new System.Drawing.Point(8, 24);
			this.radioButtonGrid.Name = "radioButtonGrid";
			this.radioButtonGrid.Size = new System.Drawing.Size(400, 20);
			this.radioButtonGrid.TabIndex = 0;
			this.radioButtonGrid.Text = "Show all results in one grid";
			// 
			// radioButtonWindows
			// 
			this.radioButtonWindows.Location = new System.Drawing.Point(8, 48);
			this.radioButtonWindows.Name = "radioButtonWindows";
			this.radioButtonWindows.Size = new System.Drawing.Size(400, 20);
			this.radioButtonWindows.TabIndex = 1;
			this.radioButtonWindows.Text = "Open one browser window per trip";
			// 
			// SearchResultsFormatControl
			// 
			this.Controls.Add(this.labelFormat);
			this.Controls.Add(this.radioButtonGrid);
			this.Controls.Add(this.radioButtonWindows);
			this.Name = "SearchResultsFormatControl";
			this.Size = new System.Drawing.Size(488, 80);
			this.ResumeLayout(false);
		}
	}
}
