using System;

namespace Welmetia.Timing;

/// <summary>
/// Provides a work item throttle that allows a maximum number of work items per interval.
/// </summary>
public class IntervalBasedWorkItemThrottle : IWorkItemThrottle
{
	private TimeSpan resetInterval;
	private int maxPerInterval;
	/// <summary>
	/// Until the first report, endOfInterval is DateTime.MinValue, so any current time is past it
	/// and requests are honored.
	/// </summary>
	private DateTime startOfInterval;
	private DateTime endOfInterval;
	private int intervalCount;

	/// <summary>
	/// Creates and initializes a new throttle object with the specified reset interval
	/// and maximum per interval.
	/// </summary>
	/// <param name="resetInterval"></param>
	/// <param name="maxPerInterval"></param>
	public IntervalBasedWorkItemThrottle(TimeSpan resetInterval, int maxPerInterval)
	{
		this.resetInterval = resetInterval;
		this.maxPerInterval = maxPerInterval;
		this.intervalCount = 0;
	}

	/// <summary>
	/// For the specified work item scheduled time returns either the same scheduled
	/// time or an alternate scheduled time that is not constrained by the throttle.
	/// </summary>
	/// <param name="scheduledTime"></param>
	/// <returns></returns>
	public DateTime RequestNextTime(DateTime scheduledTime)
	{
		DateTime timeUtc;

		lock (this)
		{
			timeUtc = DateTime.UtcNow;

			// With resetInterval 1s and maxPerInterval 5, the sixth request inside the same second
			// is pushed to endOfInterval.
			if (timeUtc > endOfInterval || intervalCount < maxPerInterval)
			{
				// We're either past the end of the interval or haven't reached the maximum
				// per interval, so honor the requested scheduled time
				return scheduledTime;
			}
			else
			{
				// We're in the middle of an interval and we've either already used up our
				// maximum or already allocated that many for future work items, so return the
				// end of the interval as the earliest time - the queue will honor this
				return endOfInterval;
			}
		}
	}

	/// <summary>
	/// For the specified work item scheduled time reports that the work will be scheduled at
	/// that time and the throttle can make its internal adjustments.
	/// </summary>
	/// <param name="scheduledTime"></param>
	public void ReportScheduledTime(DateTime scheduledTime)
	{
		DateTime timeUtc;

		lock (this)
		{
			timeUtc = DateTime.UtcNow;

			// A zero count also opens a new interval, so the first report always starts the window
			// at the current time.
			if (timeUtc > endOfInterval || intervalCount == 0)
			{
				// We're past the end of the interval, start a new interval
				this.startOfInterval = timeUtc;
				// The window is measured from when the report happens, not from the scheduled time
				// being reported.
				this.endOfInterval = this.startOfInterval + this.resetInterval;
				this.intervalCount = 1;
			}
			else
			{
				// Increment count for the interval
				this.intervalCount++;
			}
		}
	}
}
