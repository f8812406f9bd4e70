/*
 * Holds the airports, days and approximate times for one outbound-and-return fare search.
 */
using System;

namespace TorroRio.Data
{
	public class FareSearchParameters
	{
		public string DepartureAirport;
		public DateTime DepartureDay;
		public ApproximateTime DepartureTime;
		public string ArrivalAirport;
		public DateTime ReturnDay;
		public ApproximateTime ReturnTime;

		public FareSearchParameters()
		{
		}
	}
}
