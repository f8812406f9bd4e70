/*
 * Serializable holders: TimeInfo pairs a calendar date with an ApproximateTime, and
 * AirportTimeInfo pairs an array of airport strings with an array of TimeInfo. Both only keep the
 * references they are given and expose them through getters.
 */
using System;
namespace TorroRio
{

	[Serializable()]
	public class TimeInfo 
	{
		private DateTime date;
		private ApproximateTime time;

		public TimeInfo(DateTime date, ApproximateTime time)
		{
			this.date = date;
			this.time = time;
		}

		public DateTime Date
		{
			get {return date;}
		}

		public ApproximateTime ApproximateTime
		{
			get {return time;}
		}
	}

	[Serializable()]
	public class AirportTimeInfo 
	{
		private string [] airports;
		private TimeInfo [] times;

		/// <summary>
		/// Both arrays are stored as given and not copied, so later changes the caller makes to
		/// them show through the getters.
		/// </summary>
		public AirportTimeInfo(string [] airports, TimeInfo [] times)
		{
			this.airports = airports;
			this.times = times;
		}

		public string [] Airports
		{
			get {return airports;}
		}

		public TimeInfo [] Times
		{
			get {return times;}
		}
	}

}
