/*
 * Coarse time-of-day choices; Anytime is zero, so it is the default value.
 */
using System;

namespace TorroRio
{
	[Serializable]
	public enum ApproximateTime
	{
		Anytime = 0,
		Morning = 1,
		Noon = 2,
		Evening = 3
	}
}
