/*
 * A detail-view list that shows one row per WebFlightData and sorts the rows by whichever column
 * header is clicked. Each row is a FlightListViewItem that keeps its WebFlightData and fills
 * sub-items whose type decides how that column compares. Text compares case-insensitively and
 * dates chronologically. Price and duration compare as numbers, with -1 shown as unknown and
 * negative values sorted after known ones. FlightDataColumnSorter, installed in the constructor,
 * picks out the clicked column's sub-items and hands the comparison to them. GetAllFlightData
 * reads the data back from the rows in their current display order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TorroRio.Data;

namespace TorroRio.UI
{
	/// <summary>
	/// Summary description for WebFlightGridControl.
	/// </summary>
	public class WebFlightGridControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ColumnHeader columnHeaderPrice;
		private System.Windows.Forms.ColumnHeader columnHeaderDuration;
		private System.Windows.Forms.ColumnHeader columnHeaderDepartFrom;
		private System.Windows.Forms.ColumnHeader columnHeaderArriveAt;
		private System.Windows.Forms.ColumnHeader columnHeaderDepartureTime;
		private System.Windows.Forms.ColumnHeader columnHeaderArrivalTime;
		private System.Windows.Forms.ColumnHeader columnHeaderQuoteDate;
		private System.Windows.Forms.ListView listViewFlights;
		/// <summary>
		/// A zero-width first column, because the item's own text is empty; real data starts at
		/// sub-item index 1, matching the sorter's starting CurrentColumn of 1.
		/// </summary>
		private System.Windows.Forms.ColumnHeader columnHeaderFirst;
		private System.Windows.Forms.ColumnHeader columnHeaderSource;

		public WebFlightGridControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must be set before any header click, because the ColumnClick handler casts it to
			// FlightDataColumnSorter.
			listViewFlights.ListViewItemSorter = new FlightDataColumnSorter();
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
			this.listViewFlights = new System.Windows.Forms.ListView();
			this.columnHeaderFirst = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPrice = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDuration = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDepartFrom = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderArriveAt = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDepartureTime = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderArrivalTime = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSource = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderQuoteDate = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listViewFlights
			// 
			this.listViewFlights.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewFlights.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeaderFirst,
																							  this.columnHeaderPrice,
																							  this.columnHeaderDuration,
																							  this.columnHeaderDepartFrom,
																							  this.columnHeaderArriveAt,
																							  this.columnHeaderDepartureTime,
																							  this.columnHeaderArrivalTime,
																							  this.columnHeaderSource,
																							  this.columnHeaderQuoteDate});
			this.listViewFlights.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewFlights.GridLines = true;
			this.listViewFlights.Location = new System.Drawing.Point(0, 0);
			this.listViewFlights.Name = "listViewFlights";
			this.listViewFlights.Size = new System.Drawing.Size(376, 192);
			this.listViewFlights.TabIndex = 0;
			this.listViewFlights.View = System.Windows.Forms.View.Details;
			this.listViewFlights.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewFlights_ColumnClick);
			// 
			// columnHeaderFirst
			// 
			this.columnHeaderFirst.Text = "";
			this.columnHeaderFirst.Width = 0;
			// 
			// columnHeaderPrice
			// 
			this.columnHeaderPrice.Text = "Price";
			// 
			// columnHeaderDuration
			// 
			this.columnHeaderDuration.Text = "Duration";
			// 
			// columnHeaderDepartFrom
			// 
			this.columnHeaderDepartFrom.Text = "Depart From";
			this.columnHeaderDepartFrom.Width = 80;
			// 
			// columnHeaderArriveAt
			// 
			this.columnHeaderArriveAt.Text = "Arrive At";
			this.columnHeaderArriveAt.Width = 80;
			// 
			// columnHeaderDepartureTime
			// 
			this.columnHeaderDepartureTime.Text = "Departure Time";
			this.columnHeaderDepartureTime.Width = 98;
			// 
			// columnHeaderArrivalTime
			// 
			this.columnHeaderArrivalTime.Text = "Arrival Time";
			this.columnHeaderArrivalTime.Width = 98;
			// 
			// columnHeaderSource
			// 
			this.columnHeaderSource.Text = "Source";
			this.columnHeaderSource.Width = 110;
			// 
			// columnHeaderQuoteDate
			// 
			this.columnHeaderQuoteDate.Text = "Quote Date";
			this.columnHeaderQuoteDate.Width = 85;
			// 
			// WebFlightGridControl
			// 
			this.Controls.Add(this.listViewFlights);
			this.Name = "WebFlightGridControl";
			this.Size = new System.Drawing.Size(376, 192);
			this.ResumeLayout(false);

		}
		#endregion

		public void AddFlightData (WebFlightData flightData) 
		{
			this.listViewFlights.Items.Add(new FlightListViewItem(flightData));
		}
		public WebFlightData[] GetAllFlightData() 
		{
			ArrayList arrayList = new ArrayList();
			// Items are added only through AddFlightData, so each one is a FlightListViewItem, as
			// this cast requires.
			foreach (FlightListViewItem listViewItem in this.listViewFlights.Items) 
			{
				arrayList.Add(listViewItem.FlightData);
			}
			return (WebFlightData []) (arrayList.ToArray(typeof(WebFlightData)));
		}
		

		private void listViewFlights_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			((FlightDataColumnSorter)this.listViewFlights.ListViewItemSorter).CurrentColumn = e.Column;
			this.listViewFlights.Sort();
		}
	}

	public class FlightListViewItem : ListViewItem
	{
		public WebFlightData FlightData;

		public FlightListViewItem(WebFlightData flightData) 
		{
			this.FlightData = flightData;
			// The sub-items must follow the column order after the hidden first column: price at
			// index 1, duration at 2, and so on up to the quote date at 8.
			SubItems.AddRange(new ListViewSubItem[]{
				new PriceSubItem(FlightData.Price),
				new DurationSubItem(FlightData.Duration),
				new FlightViewSubItem(FlightData.DepartureAirport),
				new FlightViewSubItem(FlightData.ArrivalAirport),
				new DateSubItem(FlightData.DepartureTime),
				new DateSubItem(FlightData.ArrivalTime),
				new FlightViewSubItem(FlightData.SiteUrl),
				new DateSubItem(FlightData.QuoteDate, @"M/d \(h:mm tt\)")});
		}
	}



	public class FlightViewSubItem : ListViewItem.ListViewSubItem 
	{
		public FlightViewSubItem()
		{
		}

		public FlightViewSubItem(string str)
		{
			this.Text = str;
		}

		public FlightViewSubItem(object obj)
		{
			// Takes non-string values; string arguments bind to the string overload instead.
			this.Text = obj.ToString();
		}

		public virtual int Compare(FlightViewSubItem subItem)
		{
			// Case-insensitive, culture-invariant text order, so "lax" and "LAX" compare as equal.
			return String.Compare(this.Text, subItem.Text, true, CultureInfo.InvariantCulture);
		}

	}


	public class DateSubItem : FlightViewSubItem 
	{
		private DateTime dateTime;
	
		/// <summary>
		/// Default format, e.g. 15:05 on 4 July shows as "3:05 PM on 7/4" in an English culture.
		/// </summary>
		public DateSubItem(DateTime dateTime) : this(dateTime, "h:mm tt \\o\\n M/d") 
		{
		}

		public DateSubItem(DateTime dateTime, string format) 
		{
			this.dateTime = dateTime;
			this.Text = this.dateTime.ToString(format);
		}

		/// <summary>
		/// Order comes from the stored DateTime, not the text, so the display format never affects
		/// sorting.
		/// </summary>
		public override int Compare(FlightViewSubItem subItem)
		{
			// The cast holds because the sorter always compares two sub-items from the same column
			// index, and each column holds one sub-item type.
			DateSubItem dateSubItem = (DateSubItem) subItem;
			if (this.dateTime == dateSubItem.dateTime) return 0;
			if (this.dateTime < dateSubItem.dateTime)
				return -1;
			return 1;
		}
	}


	public class PriceSubItem : FlightViewSubItem 
	{
		private int price;
	
		public PriceSubItem(int price) 
		{
			this.price = price;
			// Example: 250 shows as "$250" and -1 shows as "unknown".
			if (this.price == -1)
				this.Text = "unknown";
			else
				Text = "$" + this.price.ToString();
		}

		public override int Compare(FlightViewSubItem subItem)
		{
			PriceSubItem priceSubItem = (PriceSubItem) subItem;
			if (this.price == priceSubItem.price) return 0;
			// Example: 300 against 250 returns 1; -1 against 250 returns 1 and 250 against -1
			// returns -1, so unknown prices sort after known ones. Equal values, including two
			// unknowns, already returned 0 above.
			if (this.price >= 0 && priceSubItem.price >= 0) 
			{
				if (this.price < priceSubItem.price) return -1;
				return 1;
			}
			if (this.price < 0) return +1;
			if (priceSubItem.price < 0) return -1;
			return 0;
		}
	}

	public class DurationSubItem : FlightViewSubItem 
	{
		private int duration;
	
		public DurationSubItem(int duration) 
		{
			this.duration = duration;
			// Example: 135 minutes shows as "2hr 15mn".
			if (this.duration == -1)
				this.Text = "unknown";
			else
				Text = (this.duration / 60).ToString() + "hr " + (this.duration % 60) + "mn";
		}

		public override int Compare(FlightViewSubItem subItem)
		{
			DurationSubItem durationSubItem = (DurationSubItem) subItem;
			if (this.duration == durationSubItem.duration) return 0;
			// Same ordering as PriceSubItem: known durations in ascending order, negative ones
			// after them.
			if (this.duration >= 0 && durationSubItem.duration >= 0) 
			{
				if (this.duration < durationSubItem.duration) return -1;
				return 1;
			}
			if (this.duration < 0) return +1;
			if (durationSubItem.duration < 0) return -1;
			return 0;
		}
	}





	public class FlightDataColumnSorter : IComparer
	{
		/// <summary>
		/// Starts at 1, the price column, and is replaced by the index of each clicked header.
		/// </summary>
		public int CurrentColumn = 1;
	
		public int Compare(object x, object y) 
		{
			ListViewItem i1 = (ListViewItem)x;
			ListViewItem i2 = (ListViewItem)y;

			FlightViewSubItem subItem1 = i1.SubItems[CurrentColumn] as FlightViewSubItem;
			FlightViewSubItem subItem2 = i2.SubItems[CurrentColumn] as FlightViewSubItem;
			// Sub-items that are not FlightViewSubItem, such as the plain text cell at index 0
			// under the hidden column, compare as equal.
			if (subItem1 == null || subItem2 == null) return 0;
			return subItem1.Compare(subItem2);
		}
	}
	
}
