/*
 * Holds one quoted flight and exports lists of them to the Windows clipboard. CopyToClipboard
 * writes the records as rows of an HTML table with an optional header row, and
 * CopyHtmlFragmentToClipBoard wraps that table in the clipboard's HTML format, whose header gives
 * byte offsets of the document and fragment, next to a plain-text copy.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace TorroRio.Data
{
	public class WebFlightData
	{
		private string siteUrl;
		private DateTime quoteDate;
		/// <summary>
		/// As filled by ExpediaDataCollector, whole dollars or -1 when no price was read; duration
		/// likewise holds minutes or -1.
		/// </summary>
		private int price;
		private DateTime departureTime;
		private DateTime arrivalTime;
		private int duration;
		private string departureAirport;
		private string arrivalAirport;

		public WebFlightData()
		{
		}

		public string SiteUrl {set{siteUrl = value;} get{return siteUrl;}}

		public DateTime QuoteDate {set{quoteDate = value;} get{return quoteDate;}}

		public int Price {set{price = value;} get{return price;}}

		public DateTime DepartureTime {set{departureTime = value;} get{return departureTime;}}

		public DateTime ArrivalTime {set{arrivalTime = value;} get{return arrivalTime;}}

		public int Duration {set{duration = value;} get{return duration;}}

		public string DepartureAirport {set{departureAirport = value;} get{return departureAirport;}}
		public string ArrivalAirport {set{arrivalAirport = value;} get{return arrivalAirport;}}

		public override string ToString()
		{
			return "Price: " + Price + "\r\n" + "Arrival: " + ArrivalTime + "\r\n" + "Departure: " + DepartureTime + "\r\n" + "Duration: "
				+ Duration + "\r\n";
		}

		/// <summary>
		/// Values use their default ToString, so prices and date-time cells are formatted by the
		/// current culture.
		/// </summary>
		public static void CopyToClipboard(WebFlightData[] data, bool bIncludeHeaders)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<table>\r\n");
			if(bIncludeHeaders)
			{
				sb.Append("<tr>\r\n");
				sb.Append("<td>Price</td>\r\n");
				sb.Append("<td>Duration</td>\r\n");
				sb.Append("<td>Departure Airport</td>\r\n");
				sb.Append("<td>Arrival Airport</td>\r\n");
				sb.Append("<td>Departure Time</td>\r\n");
				sb.Append("<td>Arrival Time</td>\r\n");
				sb.Append("<td>Source</td>\r\n");
				sb.Append("<td>Quote Date</td>\r\n");
				sb.Append("</tr>\r\n");
			}
			foreach(WebFlightData d in data)
			{
				sb.Append("<tr>\r\n");
				sb.Append("<td>" + d.Price + "</td>\r\n");
				sb.Append("<td>" + d.Duration + "</td>\r\n");
				sb.Append("<td>" + d.DepartureAirport + "</td>\r\n");
				sb.Append("<td>" + d.ArrivalAirport + "</td>\r\n");
				sb.Append("<td>" + d.DepartureTime + "</td>\r\n");
				sb.Append("<td>" + d.ArrivalTime + "</td>\r\n");
				sb.Append("<td>" + d.SiteUrl + "</td>\r\n");
				sb.Append("<td>" + d.QuoteDate + "</td>\r\n");
				sb.Append("</tr>\r\n");
			}
			sb.Append("</table>\r\n");

			CopyHtmlFragmentToClipBoard(sb.ToString());
		}

		static void CopyHtmlFragmentToClipBoard(string htmlFragment)
		{
			Encoding encoding = Encoding.UTF8;
			// Fixed six-digit fields keep the header the same length whatever numbers fill it, so
			// headerLen is measured on the header formatted with zeros.
			string header =
				"Version:0.9\r\n" +
				"StartHTML:{0:000000}\r\n" +
				"EndHTML:{1:000000}\r\n" +
				"StartFragment:{2:000000}\r\n" +
				"EndFragment:{3:000000}\r\n";
			string htmlStartText =
				"<html>\r\n" +
				"<head>\r\n" +
				"<title>HTML Fragment</title>\r\n" +
				"</head>\r\n" +
				"<body>\r\n" +
				"<!--StartFragment-->";
			string htmlEndText = 
				"<!--EndFragment-->\r\n" +
				"</body>\r\n" +
				"</html>\r\n";

			// Zero-filled, the header is 89 UTF-8 bytes, so StartHTML is 89; the 83-byte start
			// text puts StartFragment at 172, and the 38-byte end text puts EndHTML at 210 plus
			// the fragment's byte count.
			int headerLen = encoding.GetByteCount(string.Format(header, 0, 0, 0, 0));
			int htmlStartTextLen = encoding.GetByteCount(htmlStartText);
			// Offsets count UTF-8 bytes, not characters, since the clipboard gets the encoded
			// bytes; each non-ASCII character in the fragment counts two or more.
			int htmlFragmentLen = encoding.GetByteCount(htmlFragment);
			int htmlEndTextLen = encoding.GetByteCount(htmlEndText);

			string headerAndHtmlStartText = string.Format(header, 
				headerLen,
				headerLen + htmlStartTextLen + htmlFragmentLen + htmlEndTextLen,
				headerLen + htmlStartTextLen,
				headerLen + htmlStartTextLen + htmlFragmentLen);

			string htmlData = headerAndHtmlStartText + htmlStartText + htmlFragment + htmlEndText;

			DataObject dataObject = new DataObject();
			// The HTML format gets a stream of the encoded bytes, while the plain-text format gets
			// only the table markup, without header or wrapper.
			dataObject.SetData(DataFormats.Html, new MemoryStream(encoding.GetBytes(htmlData)));
			dataObject.SetData(DataFormats.Text, htmlFragment);
			// Passing true keeps the data on the clipboard after the application exits; like other
			// clipboard calls it needs an STA thread.
			Clipboard.SetDataObject(dataObject, true);
		}
	}
}
