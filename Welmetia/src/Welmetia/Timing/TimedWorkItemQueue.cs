using System;
using System.Collections;
using System.Threading;

namespace Welmetia.Timing;

/// <summary>
/// Maintains an internal queue of work items that will execute their DoWork method
/// at a specific time in the future.
/// </summary>
public class TimedWorkItemQueue
{
	private Thread workerThread;
	private object queueLock = new object();
	private ArrayList queue = new ArrayList();
	private ManualResetEvent takeActionEvent = new ManualResetEvent(false);

	/// <summary>
	/// Creates and initializes a new timed work queue.
	/// </summary>
	public TimedWorkItemQueue()
	{
		ThreadStart ts;

		ts = new ThreadStart(DrainTimedQueue);
		this.workerThread = new Thread(ts);
		// A background thread does not keep the process alive, so pending items are dropped at
		// exit.
		this.workerThread.IsBackground = true;
	}

	/// <summary>
	/// Starts processing of work items. Until this method is called work items will
	/// not be executed.
	/// </summary>
	public void Start()
	{
		// Tell the worker thread it's okay to start
		this.workerThread.Start();
	}

	/// <summary>
	/// Runs forever on the worker thread. Items run one at a time, in time order, on this thread.
	/// </summary>
	private void DrainTimedQueue()
	{
		int waitTimeUntilNextWorkItemInMilliseconds;
		TimedWorkItem nextWorkItem;
		
		while (true)
		{
			// Reset manual reset event before getting the next wait time 
			this.takeActionEvent.Reset();

			// Loops while the head item is due, so several overdue items run back to back without
			// waiting.
			while ((waitTimeUntilNextWorkItemInMilliseconds = this.DetermineWaitTimeForNextWorkItem()) == 0)
			{
				// There's work ready to do NOW, so find it without a lock,
				// then lock to remove it from the queue if it's there
				if (this.Count > 0)
				{
					nextWorkItem = null;

					lock (this.queueLock)
					{
						if (this.queue.Count > 0)
						{
							// Index 0 holds the earliest item because AddWorkItem keeps the list
							// sorted by PerformAtUtc.
							nextWorkItem = (TimedWorkItem)this.queue[0];
							this.queue.RemoveAt(0);
						}
					}

					// Work item might be null if another thread removed it from the queue
					// just before we could get the lock - if so do nothing here
					if (nextWorkItem != null)
					{
						try
						{
							// Call into the work item's logic (synchronously) on this thread
							nextWorkItem.DoWork();
						}
						catch (Exception)
						{
							// Errors are ignored so the worker thread keeps running
						}
					}
				}
			}

			// If we ever get out of here then it's time to wake up and check the queue
			this.takeActionEvent.WaitOne(waitTimeUntilNextWorkItemInMilliseconds, false);
		}
	}

	private int DetermineWaitTimeForNextWorkItem()
	{
		DateTime nextWorkItemPerformAtUtc;
		TimeSpan difference;
		int millisecondsToWait;

		lock (this.queueLock)
		{
			// -1 is the infinite timeout for WaitOne, used when the queue is empty.
			millisecondsToWait = -1;		// default to infinite

			if (this.queue.Count > 0)
			{
				// Sorted work items at the front so grab the value to compare to the clock
				nextWorkItemPerformAtUtc = ((TimedWorkItem)this.queue[0]).PerformAtUtc;

				// Then subtract the current time from it to see how long to wait
				difference = nextWorkItemPerformAtUtc - DateTime.UtcNow;
				// The cast truncates fractions of a millisecond, so a wait of 0.4 ms becomes 0 and
				// the item runs now. A wait longer than int.MaxValue ms is cut to it, and the time
				// is looked at again when that wait ends.
				millisecondsToWait = (int)Math.Min(difference.TotalMilliseconds, int.MaxValue);

				// If it's less than zero then just perform it now (0 wait)
				if (millisecondsToWait < 0)
				{
					millisecondsToWait = 0;
				}
			}

			return millisecondsToWait;
		}
	}

	/// <summary>
	/// Gets the number of items currently waiting in the queue.
	/// </summary>
	public int Count
	{
		get 
		{ 
			int count;

			lock (this.queueLock)
			{
				count = this.queue.Count;
			}

			return count; 
		}
	}

	/// <summary>
	/// Adds the specified work item to the internal queue.
	/// </summary>
	/// <param name="workItem"></param>
	public void AddWorkItem(TimedWorkItem workItem)
	{
		if (workItem == null)
		{
			throw new ArgumentNullException("workItem");
		}

		int count;
		int index;

		lock (this.queueLock)
		{
			count = this.queue.Count;

			// Simple search through list and find out where the next timed
			// work item will be scheduled so we can insert this one before it
			index = 0;
			// Stops at the first item later than the new one, so items with equal times keep the
			// order they were added in.
			for (; index < count; ++index)
			{
				if (((TimedWorkItem)this.queue[index]).PerformAtUtc > workItem.PerformAtUtc)
				{
					// Found later target, so stop looking and insert
					break;
				}
			}

			// Insert (or perhaps even append) new work item
			this.queue.Insert(index, workItem);

			// Set event in case worker thread has determined an infinite
			// wait and needs to be reactivated
			this.takeActionEvent.Set();
		}
	}

	/// <summary>
	/// Adds the specified work item to the internal queue if no compare match is found.
	/// </summary>
	/// <param name="workItem"></param>
	/// <param name="comparer"></param>
	public void AddWorkItemIfNoMatchFound(TimedWorkItem workItem, WorkItemComparer comparer)
	{
		if (workItem == null)
		{
			throw new ArgumentNullException("workItem");
		}
		if (comparer == null)
		{
			throw new ArgumentNullException("comparer");
		}

		lock (this.queueLock)
		{
			foreach (TimedWorkItem item in this.queue)
			{
				if (comparer(item) == true)
				{
					// Match found, don't insert
					return;
				}
			}

			// The lock taken by AddWorkItem is re-entrant here because this thread already holds
			// it, so the check and the insert are one atomic step.
			this.AddWorkItem(workItem);
		}
	}

	/// <summary>
	/// Adds the specified work item to the internal queue if no earlier comparer match
	/// is found, replacing a later comparer match if found.
	/// </summary>
	/// <param name="workItem"></param>
	/// <param name="comparer"></param>
	public void AddOrReplaceWorkItemIfNoEarlierMatchFound(TimedWorkItem workItem, WorkItemComparer comparer)
	{
		if (workItem == null)
		{
			throw new ArgumentNullException("workItem");
		}
		if (comparer == null)
		{
			throw new ArgumentNullException("comparer");
		}

		bool bAddWorkItem;
		int count;
		int i;
		TimedWorkItem item;

		lock (this.queueLock)
		{
			bAddWorkItem = true;
			count = this.queue.Count;

			// Simple search through list for the first matching work item
			for (i = 0; i < count; ++i)
			{
				item = (TimedWorkItem)this.queue[i];

				// If the comparer discovers a match...
				if (comparer(item) == true)
				{
					// Match found - if this item occurs earlier than new item, then
					// don't add
					if (item.PerformAtUtc <= workItem.PerformAtUtc)
					{
						// A match with an equal time also blocks the add, so an equal duplicate is
						// never queued.
						bAddWorkItem = false;
						break;
					}

					// Otherwise, replace item by removing it from the queue (the new one will be
					// added by calling AddWorkItem below)
					this.queue.RemoveAt(i);
					// Only the first match is looked at or removed; any later matches stay in the
					// queue.
					break;
				}
			}

			if (bAddWorkItem == true)
			{
				this.AddWorkItem(workItem);
			}
		}
	}

	/// <summary>
	/// Adds (or replaces with an earlier scheduled time) the specified work item to the 
	/// internal queue if no earlier comparer match is found, with the scheduled time
	/// adjusted by the specified throttle.
	/// </summary>
	/// <param name="workItem"></param>
	/// <param name="comparer"></param>
	/// <param name="throttle"></param>
	public void AddOrReplaceWorkItemIfNoEarlierMatchFound(TimedWorkItem workItem, WorkItemComparer comparer, IWorkItemThrottle throttle)
	{
		// Figure out when the work item would like to be scheduled
		DateTime scheduledUtc = workItem.PerformAtUtc;

		// Inform the work item of the actual time
		DateTime actualScheduledUtc = throttle.RequestNextTime(scheduledUtc);
		// The item's time changes before it is queued, so it is sorted under the throttled time.
		workItem.ChangeScheduledTime(actualScheduledUtc);

		// Now request for the work item with the revised time
		this.AddOrReplaceWorkItemIfNoEarlierMatchFound(workItem, comparer);

		// Inform the throttle of the actual time
		throttle.ReportScheduledTime(actualScheduledUtc);
	}

	/// <summary>
	/// Removes all contained work items that match the specified comparer.
	/// </summary>
	/// <param name="comparer"></param>
	public void RemoveMatchingWorkItems(WorkItemComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException("comparer");
		}

		int i;
		TimedWorkItem item;

		lock (this.queueLock)
		{
			// The loop walks backwards so RemoveAt does not shift items that have not been checked
			// yet.
			for (i = this.queue.Count - 1; i >= 0; --i)
			{
				item = (TimedWorkItem)this.queue[i];
				if (comparer(item) == true)
				{
					this.queue.RemoveAt(i);
				}
			}
		}
	}
}
