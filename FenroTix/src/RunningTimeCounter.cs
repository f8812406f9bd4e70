/*
 * Adds up wall-clock time between calls to GetElapsedTime. Only forward clock movement is counted,
 * so a clock set backwards adds nothing.
 */
namespace FenroTix
{

using System;

public class RunningTimeCounter
{
	private TimeSpan		timeElapsed;
	private DateTime		lastTime;


	public RunningTimeCounter()
	{
		timeElapsed = TimeSpan.Zero;
		lastTime = DateTime.UtcNow;
	}


	public TimeSpan		GetElapsedTime()
	{
		DateTime		currTime = DateTime.UtcNow;

		if ( currTime > lastTime )
			timeElapsed += (currTime - lastTime);
		lastTime = currTime;

		return timeElapsed;
	}
}

}
