/*
 * An editor for one side of a trip. Airports go into a StringListBoxEditControl that accepts only
 * unique values. Dates are kept twice, as TimeInfo objects in times and as display lines in
 * listBoxDates, and the two lists must stay index-aligned. AddTime is the only place that adds to
 * both lists, and removal deletes the same index from both. GetAirportTimeInfo and
 * SetAirportTimeInfo move the state in and out as an AirportTimeInfo. UpdateActiveControls enables
 * Remove only while a date line is selected.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FenroTo;

namespace TorroRio.UI
{
	/// <summary>
	/// One side of a trip: several airports, and several dates each with an approximate time. The
	/// arrival side holds the return dates.
	/// </summary>
	public class FlightInfoControl : System.Windows.Forms.UserControl
	{
		private StringListBoxEditControl stringListBoxEditControlAirports;
		private System.Windows.Forms.DateTimePicker dateTimePickerDate;
		private System.Windows.Forms.ComboBox comboBoxApproximateTime;
		private System.Windows.Forms.Button buttonAddDate;
		private System.Windows.Forms.ListBox listBoxDates;
		private System.Windows.Forms.Button buttonRemoveDate;
		private System.Windows.Forms.Label labelDates;
		/// <summary>
		/// The TimeInfo behind each line of listBoxDates, in the same order.
		/// </summary>
		private ArrayList times = new ArrayList();

		public FlightInfoControl()
		{
			InitializeComponent();
			// The items are the enum values themselves, so SelectedItem casts straight back to
			// ApproximateTime in the Add handler. Selecting index 0 (Anytime) means that cast
			// never meets a null.
			this.comboBoxApproximateTime.Items.AddRange(new object[] {
				ApproximateTime.Anytime, ApproximateTime.Morning, ApproximateTime.Noon, ApproximateTime.Evening});
			this.comboBoxApproximateTime.SelectedIndex = 0;
			this.UpdateActiveControls();
		}

		/// <summary>
		/// Makes this the return side: its dates are the return dates.
		/// </summary>
		public void SetAsArrivalTimeControl()
		{
			this.labelDates.Text = "Return";
			// This replaces the picker's default of today, so a return side starts one week ahead.
			this.dateTimePickerDate.Value = DateTime.Today.AddDays(7);
		}

		public AirportTimeInfo GetAirportTimeInfo()
		{
			// The array is typed with ToArray(typeof(TimeInfo)). An empty list gives a zero-length
			// array, not null.
			return new AirportTimeInfo(this.stringListBoxEditControlAirports.GetValues(), (TimeInfo[])this.times.ToArray(typeof(TimeInfo)));
		}

		public void SetAirportTimeInfo(AirportTimeInfo airportTimeInfo)
		{
			this.stringListBoxEditControlAirports.SetValues(airportTimeInfo.Airports);
			// Both lists are cleared together to keep their indices aligned. When Times is null,
			// both lists stay empty.
			this.times.Clear();
			this.listBoxDates.Items.Clear();
			if (airportTimeInfo.Times != null)
			{
				foreach (TimeInfo timeInfo in airportTimeInfo.Times)
				{
					// Loading goes through AddTime, so duplicate entries in the input are dropped.
					this.AddTime(timeInfo.Date, timeInfo.ApproximateTime);
				}
			}
			this.UpdateActiveControls();
		}

		/// <summary>
		/// A date and time already in the list is not added again.
		/// </summary>
		private void AddTime(DateTime date, ApproximateTime approximateTime)
		{
			foreach (TimeInfo timeInfo in this.times)
			{
				// Only the date part is compared, so the picker's time of day never matters. For
				// example, adding Morning on the same day twice returns at the second attempt,
				// while Noon on that day is still added.
				if (timeInfo.Date == date.Date && timeInfo.ApproximateTime == approximateTime) return;
			}
			this.times.Add(new TimeInfo(date.Date, approximateTime));
			// The format gives the weekday abbreviation, then month/day/year, then the enum name,
			// such as "Morning". The weekday and the "/" separator follow the current culture.
			this.listBoxDates.Items.Add(date.ToString("ddd M/d/yyyy") + " " + approximateTime);
		}

		private void UpdateActiveControls()
		{
			// A SelectedIndex of -1 means that no line is selected.
			this.buttonRemoveDate.Enabled = (this.listBoxDates.SelectedIndex != -1);
		}

		private void buttonAddDate_Click(object sender, System.EventArgs e)
		{
			this.AddTime(this.dateTimePickerDate.Value, (ApproximateTime)this.comboBoxApproximateTime.SelectedItem);
			this.UpdateActiveControls();
		}

		private void buttonRemoveDate_Click(object sender, System.EventArgs e)
		{
			int index = this.listBoxDates.SelectedIndex;
			if (index == -1) return;
			// Both lists drop the same index, which keeps each TimeInfo paired with its display
			// line.
			this.times.RemoveAt(index);
			this.listBoxDates.Items.RemoveAt(index);
			this.UpdateActiveControls();
		}

		private void listBoxDates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.UpdateActiveControls();
		}

		private void InitializeComponent()
		{
			this.stringListBoxEditControlAirports = new StringListBoxEditControl();
			this.labelDates = new System.Windows.Forms.Label();
			this.dateTimePickerDate = new System.Windows.Forms.DateTimePicker();
			this.comboBoxApproximateTime = new System.Windows.Forms.ComboBox();
			this.buttonAddDate = new System.Windows.Forms.Button();
			this.listBoxDates = new System.Windows.Forms.ListBox();
			this.buttonRemoveDate = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// stringListBoxEditControlAirports
			// 
			this.stringListBoxEditControlAirports.Location = new System.Drawing.Point(0, 0);
			this.stringListBoxEditControlAirports.Name = "stringListBoxEditControlAirports";
			this.stringListBoxEditControlAirports.OnlyUniqueValues = true;
			this.stringListBoxEditControlAirports.Size = new System.Drawing.Size(160, 104);
			this.stringListBoxEditControlAirports.TabIndex = 0;
			this.stringListBoxEditControlAirports.ValueLabel = "Airport";
			// 
			// labelDates
			// 
			this.labelDates.Location = new System.Drawing.Point(168, 0);
			this.labelDates.Name = "labelDates";
			this.labelDates.Size = new System.Drawing.Size(48, 21);
			this.labelDates.Text = "Depart";
			this.labelDates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dateTimePickerDate
			// 
			this.dateTimePickerDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerDate.Location = new System.Drawing.Point(216, 0);
			this.dateTimePickerDate.Name = "dateTimePickerDate";
			this.dateTimePickerDate.Size = new System.Drawing.Size(112, 21);
			this.dateTimePickerDate.TabIndex = 1;
			// 
			// comboBoxApproximateTime
			// 
			this.comboBoxApproximateTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxApproximateTime.Location = new System.Drawing.Point(336, 0);
			this.comboBoxApproximateTime.Name = "comboBoxApproximateTime";
			this.comboBoxApproximateTime.Size = new System.Drawing.Size(80, 21);
			this.comboBoxApproximateTime.TabIndex = 2;
			// 
			// buttonAddDate
			// 
			this.buttonAddDate.Location = new System.Drawing.Point(424, 0);
			this.buttonAddDate.Name = "buttonAddDate";
			this.buttonAddDate.Size = new System.Drawing.Size(64, 23);
			this.buttonAddDate.TabIndex = 3;
			this.buttonAddDate.Text = "Add";
			this.buttonAddDate.Click += new System.EventHandler(this.buttonAddDate_Click);
			// 
			// listBoxDates
			// 
			this.listBoxDates.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBoxDates.IntegralHeight = false;
			this.listBoxDates.Location = new System.Drawing.Point(168, 26);
			this.listBoxDates.Name = "listBoxDates";
			this.listBoxDates.Size = new System.Drawing.Size(320, 50);
			this.listBoxDates.TabIndex = 4;
			this.listBoxDates.SelectedIndexChanged += new System.EventHandler(this.listBoxDates_SelectedIndexChanged);
			// 
			// buttonRemoveDate
			// 
			this.buttonRemoveDate.Location = new System.Drawing.Point(168, 80);
			this.buttonRemoveDate.Name = "buttonRemoveDate";
			this.buttonRemoveDate.Size = new System.Drawing.Size(72, 23);
			this.buttonRemoveDate.TabIndex = 5;
			this.buttonRemoveDate.Text = "Remove";
			this.buttonRemoveDate.Click += new System.EventHandler(this.buttonRemoveDate_Click);
			// 
			// FlightInfoControl
			// 
			this.Controls.Add(this.stringListBoxEditControlAirports);
			this.Controls.Add(this.labelDates);
			this.Controls.Add(this.dateTimePickerDate);
			this.Controls.Add(this.comboBoxApproximateTime);
			this.Controls.Add(this.buttonAddDate);
			this.Controls.Add(this.listBoxDates);
			this.Controls.Add(this.buttonRemoveDate);
			this.Name = "FlightInfoControl";
			this.Size = new System.Drawing.Size(488, 104);
			this.ResumeLayout(false);
		}
	}
}
