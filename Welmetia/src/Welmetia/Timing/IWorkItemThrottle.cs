using System;

namespace Welmetia.Timing;

/// <summary>
/// Interface for user-defined work item throttling (for example, limit work item rate per second).
/// </summary>
public interface IWorkItemThrottle
{
	/// <summary>
	/// Given the scheduled time, decides whether the time is acceptable according to whatever criteria
	/// is implemented. Returns either the input time or a new valid time by which to schedule
	/// the work item (in UTC).
	/// </summary>
	/// <param name="scheduledTime"></param>
	/// <returns></returns>
	DateTime RequestNextTime(DateTime scheduledTime);

	/// <summary>
	/// Informs the throttle that the specified time has been accepted for scheduling by the queue.
	/// </summary>
	/// <param name="scheduledTime"></param>
	void ReportScheduledTime(DateTime scheduledTime);
}
