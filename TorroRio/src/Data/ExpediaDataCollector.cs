/*
 * Scans a results page's HTML token by token and turns each flight row into a WebFlightData
 * record. GetFlightData runs a small state machine: a row whose id starts with "Flight" opens a
 * record, a match queue skips tokens up to the next marker tag, and the text after it fills
 * departure time, arrival time and duration in turn. ParseTime, ParsePrice and ParseDuration
 * convert those texts, giving a fixed fallback date or -1 instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using Welmetia.HtmlParsing;

namespace TorroRio.Data
{
	public class ExpediaDataCollector
	{
		/// <summary>
		/// Says which field the next text block fills; None leaves text blocks only for price
		/// capture.
		/// </summary>
		private enum ParsingStage
		{
			None,
			DepartureTime,
			ArrivalTime,
			Duration
		}

		public static WebFlightData[] GetFlightData(string html, string departureAirport, string arrivalAirport, DateTime departureDay)
		{
			ArrayList flightList = new ArrayList();

			TextReader reader = new StringReader(html);

			HtmlParser parser = new HtmlParser(reader);

			// While non-null, every token is skipped up to and including one that matches the
			// queued tag, so price links inside that gap are not seen.
			HtmlTokenMatchQueue tokenMatchQueue = null;
			// Set by a price link's start tag so the very next text block, wherever it falls,
			// becomes the price text.
			bool gotPrice = false;
			string priceStr = null;

			ParsingStage stage = ParsingStage.None;
			WebFlightData data = null;

			while(parser.MoveNext())
			{
				IHtmlToken token = parser.Current;

				if(tokenMatchQueue != null)
				{
					if(tokenMatchQueue.Match(token))
					{
						tokenMatchQueue = tokenMatchQueue.Pop();
					}
					continue;
				}

				if(token is IHtmlTag)
				{
					if(token is IStartTag)
					{
						IStartTag startTag = (IStartTag)token;
						IDictionary attributes = startTag.Attributes;
						if(startTag.Name == "a" && attributes != null && ((string)attributes["class"]) == "CursorHand")
						{
							gotPrice = true;
						}

						if(startTag.Name == "tr")
						{
							string id = null;
							if(attributes != null)
							{
								id = (string)attributes["id"];
							}
							// Each flight row uses the price text most recently seen before it, so
							// a price link has to come before its row. If none has come, the price
							// is -1.
							if(id != null && id.StartsWith("Flight"))
							{
								data = new WebFlightData();
								data.SiteUrl = "http://expedia.com";
								data.QuoteDate = DateTime.Now;
								data.DepartureAirport = departureAirport;
								data.ArrivalAirport = arrivalAirport;
								data.Price = ParsePrice(priceStr);

								stage = ParsingStage.DepartureTime;
								tokenMatchQueue = HtmlTokenMatchQueue.Append(null, new HtmlTagMatch("b", true));
							}
						}
					}
				}
				else if(token is ITextBlock)
				{
					ITextBlock textBlock = (ITextBlock)token;

					if(gotPrice)
					{
						priceStr = textBlock.LiteralText;
						gotPrice = false;
					}

					if(stage == ParsingStage.DepartureTime)
					{
						data.DepartureTime = ParseTime(departureDay, textBlock.LiteralText);
						stage = ParsingStage.ArrivalTime;
						tokenMatchQueue = HtmlTokenMatchQueue.Append(null, new HtmlTagMatch("b", true));
					}
					else if(stage == ParsingStage.ArrivalTime)
					{
						data.ArrivalTime = ParseTime(departureDay, textBlock.LiteralText);
						// An arrival earlier than departure is taken as the next day: departure
						// 23:10 and arrival 01:05 give arrival at 01:05 the day after. At most one
						// day is added.
						if(data.ArrivalTime < data.DepartureTime)
						{
							data.ArrivalTime = data.ArrivalTime.AddDays(1);
						}

						stage = ParsingStage.Duration;
						tokenMatchQueue = HtmlTokenMatchQueue.Append(null, new HtmlTagMatch("span", true));
					}
					else if(stage == ParsingStage.Duration)
					{
						string durationStr = textBlock.LiteralText;
						if(LanreVo.StringHelper.StartsWithIgnoreCase(durationStr, "Duration: "))
						{
							durationStr = durationStr.Substring("Duration: ".Length);
						}

						data.Duration = ParseDuration(durationStr);
						stage = ParsingStage.None;

						// A record is stored only once its duration text arrives; a row cut off
						// earlier is dropped when the input ends.
						flightList.Add(data);
					}
				}
			}

			return (WebFlightData[])flightList.ToArray(typeof(WebFlightData));
		}

		private static DateTime ParseTime(DateTime day, string timeStr)
		{
			try
			{
				timeStr = timeStr.Trim();

				DateTime parsedTime = DateTime.Parse(timeStr);

				// Keeps the date of day and only the clock time from the text, so any date written
				// in the text is discarded.
				return new DateTime(day.Year, day.Month, day.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second);
			}
			catch
			{
				return new DateTime(2222, 1, 1, 0, 0, 0);
			}
		}

		/// <summary>
		/// Returns whole dollars, cutting off at the first non-digit: "$1234.56" gives 1234 and
		/// "$1,234" gives 1. No text, or text without a leading '$' and digits, gives -1.
		/// </summary>
		private static int ParsePrice(string priceStr)
		{
			int price = -1;

			if(priceStr == null) return price;

			priceStr = priceStr.Trim();

			// A length above 1 demands something after the '$', so a bare "$" gives -1.
			if(priceStr.Length >1 && priceStr[0] == '$')
			{
				// Skip the dollar sign
				priceStr = priceStr.Substring(1);

				for(int i=0; i<priceStr.Length; ++i)
				{
					if(!char.IsDigit(priceStr[i]))
					{
						priceStr = priceStr.Substring(0, i);
						break;
					}
				}

				// Text such as "$abc" is cut to an empty string, which fails TryParse and gives
				// -1; a digit run too large for int fails the same way.
				if(!int.TryParse(priceStr, out price)) price = -1;
			}

			return price;
		}

		/// <summary>
		/// Parses a duration string following the given example text:
		/// 
		///07 hr 05 mn
		/// </summary>
		private static int ParseDuration(string durationStr)
		{
			try
			{
				durationStr = durationStr.Trim();

				int hours;
				int minutes;
			
				// For "07 hr 05 mn", 7 is stripped leaving "hr 05 mn", "hr" is removed, 5 is
				// stripped, "mn" is checked, and the result is 7*60+5 = 425 minutes. Text after
				// "mn" is ignored.
				if(!StripOffNumber(ref durationStr, out hours)) return -1;

				if(!durationStr.StartsWith("hr")) return -1;

				durationStr = durationStr.Substring(2).Trim();

				if(!StripOffNumber(ref durationStr, out minutes)) return -1;

				if(!durationStr.StartsWith("mn")) return -1;

				return (hours * 60) + minutes;
			}
			catch
			{
				// Null input and digit runs too long for int end up here.
				return -1;
			}
		}

		/// <summary>
		/// Reads the leading digit run into number and removes it plus the whitespace after it from
		/// duration; returns false, leaving duration unchanged, when no digit leads.
		/// </summary>
		private static bool StripOffNumber(ref string duration, out int number)
		{
			number = -1;
			int numberLength = 0;
			for(; numberLength<duration.Length; ++numberLength)
			{
				if(!char.IsDigit(duration[numberLength])) break;
			}

			if(numberLength == 0) return false;

			string numberStr = duration.Substring(0, numberLength);
			duration = duration.Substring(numberLength).TrimStart();

			number = int.Parse(numberStr);
			return true;
		}
	}
}
