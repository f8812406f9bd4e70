/*
 * Packs a trial start date and a revision number into a Base64 string and back. Serialize writes
 * the date's 64-bit binary form and then the 32-bit revision, 12 bytes that give 16 Base64
 * characters. Deserialize must read the two values in that same order.
 */
namespace FenroTix
{

using System;
using System.IO;

[Serializable]
internal class TrialSettings
{
	public DateTime StartDate;
	public int RevisionNumber;


	internal string		Serialize()
	{
		MemoryStream		st = new MemoryStream();

		BinaryWriter bw = new BinaryWriter( st );
		bw.Write( StartDate.ToBinary() );
		bw.Write( RevisionNumber );
		bw.Flush();
		st.Position = 0;

		byte[ ] data = st.ToArray();
		string serData = Convert.ToBase64String( data );
		return serData;
	}


	internal static TrialSettings	Deserialize( string serData )
	{
		byte[ ] data = Convert.FromBase64String( serData );
		MemoryStream st = new MemoryStream( data );
		BinaryReader br = new BinaryReader( st );

		TrialSettings	trialSettings = new TrialSettings();
		trialSettings.StartDate = DateTime.FromBinary( br.ReadInt64() );
		trialSettings.RevisionNumber = br.ReadInt32();
		return trialSettings;
	}
}
}
