using System;

namespace Welmetia.Timing;

/// <summary>
/// Represents a unit of work with a target execution time in the future
/// (not necessarily in the past).
/// </summary>
public abstract class TimedWorkItem
{
	private DateTime performAtUtc;

	/// <summary>
	/// Creates and initializes a new work item with a specified initial
	/// delay in time.
	/// </summary>
	/// <param name="delay"></param>
	public TimedWorkItem(TimeSpan delay)
	{
		// The target is fixed at construction in UTC, so time spent before the item is queued
		// counts against the delay.
		this.performAtUtc = DateTime.UtcNow + delay;
	}

	/// <summary>
	/// Abstract method that defines the logic of the unit of work. Runs on a
	/// specific worker thread.
	/// </summary>
	public abstract void DoWork();

	/// <summary>
	/// Internal so only the queue can move the time; an item's time must not change while it is in
	/// the queue, because the sorted order depends on it.
	/// </summary>
	internal void ChangeScheduledTime(DateTime performAt)
	{
		this.performAtUtc = performAt;
	}

	/// <summary>
	/// Gets the next target execution time (in UTC).
	/// </summary>
	public DateTime PerformAtUtc
	{
		get
		{
			return this.performAtUtc;
		}
	}
}
