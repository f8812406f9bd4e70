/*
 * Holds a flight's departure and arrival endpoints and saves or loads them as XML with
 * DataContractSerializer, so a file written by Serialize can be read back by Deserialize.
 */
using System;

namespace TorroRio
{
	[Serializable]
	public class FlightInfo
	{
		/// <summary>
		/// Because the type is marked Serializable, DataContractSerializer writes these private
		/// fields by name, so renaming them stops older files from loading.
		/// </summary>
		private AirportTimeInfo departFrom;
		private AirportTimeInfo arriveAt;

		public FlightInfo(AirportTimeInfo departFrom, AirportTimeInfo arriveAt)
		{
			this.departFrom = departFrom;
			this.arriveAt = arriveAt;
		}

		public AirportTimeInfo DepartFrom { get { return departFrom; } }

		public AirportTimeInfo ArriveAt { get { return arriveAt; } }

		public void Serialize(string targetFile)
		{
			// FileMode.Create replaces any existing file at the target path.
			using ( System.IO.FileStream s = new System.IO.FileStream(targetFile, System.IO.FileMode.Create, System.IO.FileAccess.Write) )
			{
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(FlightInfo));
				serializer.WriteObject(s, this);
				s.Flush();
				s.Close();
			}
		}

		public static FlightInfo Deserialize(string sourceFile)
		{
			FlightInfo info = null;
			// FileShare.Read lets other readers open the file while it is being loaded.
			using ( System.IO.FileStream s = new System.IO.FileStream(sourceFile, System.IO.FileMode.Open, System.IO.FileAccess.Read,System.IO.FileShare.Read))
			{
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(FlightInfo));
				info = (FlightInfo)serializer.ReadObject(s);
				s.Close();
			}
			return info;
		}
	}
}
