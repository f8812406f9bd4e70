using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Welmetia.Timing;

/// <summary>
/// Precision timer based on the performance counter, falling back to the multimedia timer.
/// </summary>
public class PrecisionTimer
{
	[DllImport("Kernel32.dll")]
	[SuppressUnmanagedCodeSecurity]
	private static extern bool QueryPerformanceFrequency(out long lpFrequency);

	[DllImport("Kernel32.dll")]
	[SuppressUnmanagedCodeSecurity]
	private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
	
	[DllImport("WinMM.dll")]
	[SuppressUnmanagedCodeSecurity]
	private static extern UInt32 timeGetTime();

	private bool bUseQueryPF;
	private long frequency;
	private long lastTime;

	/// <summary>
	/// Creates and initializes a new precision timer.
	/// </summary>
	public PrecisionTimer()
	{
		// The frequency is read once here; it is taken to be fixed while the timer lives.
		this.bUseQueryPF = QueryPerformanceFrequency(out this.frequency);
		if (this.bUseQueryPF == true)
		{
			QueryPerformanceCounter(out this.lastTime);
		}
		else
		{
			// timeGetTime counts milliseconds in a 32-bit value, so lastTime is in milliseconds on
			// this path and in counter ticks on the other.
			this.lastTime = timeGetTime();
		}
	}

	/// <summary>
	/// Gets the amount of time that has elapsed since the precision timer was
	/// created or last reset.
	/// </summary>
	public double ElapsedTime
	{
		get 
		{ 
			long time, elapsedTime;

			if (this.bUseQueryPF == true)
			{
				QueryPerformanceCounter(out time);
				elapsedTime = time - this.lastTime;

				// A negative difference is clamped to 0 so callers never see negative elapsed
				// time.
				if (elapsedTime < 0)
				{
					// Whoa, time went backwards? Must be a multi-processor issue...
					elapsedTime = 0;
				}

				// Ticks divided by ticks per second gives seconds, e.g. 3,000,000 ticks at
				// 10,000,000 per second is 0.3.
				return (double)elapsedTime/this.frequency; 
			}
			else
			{
				uint curTime = timeGetTime();
				// The unsigned reading is widened to long before subtracting, so a counter that
				// wrapped gives a negative value here rather than a huge positive one.
				long elapsedMS = (long)curTime - this.lastTime;

				if (elapsedMS < 0)
				{
					// Timer wrap... just return 0 and let next call take care of the elapsed time calculation again
					elapsedMS = 0;
				}

				return elapsedMS/1000.0;
			}
		}
	}

	/// <summary>
	/// Returns the amount of time that has elapsed since the precision timer was
	/// created or last reset, then resets the timer.
	/// </summary>
	/// <returns>The number of seconds.</returns>
	public double GetElapsedTimeAndReset()
	{
		long startTime = this.lastTime;
		this.Reset();
		// Reset has just stored the current reading, so this difference is the time since the
		// previous reset.
		long elapsedTime = this.lastTime - startTime;

		if (elapsedTime < 0)
		{
			// Whoa, time went backwards? Must be a multi-processor issue...
			elapsedTime = 0;
		}

		if (this.bUseQueryPF == true)
		{
			return (double)elapsedTime/this.frequency;
		}
		else
		{
			// The fallback path counts milliseconds, so dividing by 1000 gives seconds.
			return elapsedTime/1000.0;
		}
	}

	/// <summary>
	/// Resets the precision timer to zero.
	/// </summary>
	public void Reset()
	{
		if (this.bUseQueryPF == true)
		{
			QueryPerformanceCounter(out this.lastTime);
		}
		else
		{
			this.lastTime = timeGetTime();
		}
	}
}
