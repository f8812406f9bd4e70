using System;
using System.Threading;

namespace Welmetia.Timing;

/// <summary>
/// Provides a cancellable wait timing mechanism - mainly so the sleep thread can
/// be cancelled immediately on request.
/// </summary>
public class WaitTimer : IDisposable
{
	private AutoResetEvent resetEvent;
	private bool bIsWaiting;
	private object syncObject = new Object();

	/// <summary>
	/// Creates and initializes the wait timer.
	/// </summary>
	public WaitTimer()
	{
		this.resetEvent = new AutoResetEvent(false);
	}

	/// <summary>
	/// Pauses the current thread for the specified number of milliseconds. If
	/// the wait is cancelled, this method returns.
	/// </summary>
	/// <param name="millisecondsTimeout"></param>
	public void Wait(int millisecondsTimeout)
	{
		// The flag is set before the wait, so CancelIfWaiting can see it while the thread is
		// blocked.
		lock (this.syncObject) { this.bIsWaiting = true; }
		bool bCancelled = this.resetEvent.WaitOne(millisecondsTimeout, false);
		lock (this.syncObject)
		{
			// A cancel that came after the wait timed out was meant for this wait, not the next one
			if (bCancelled == false) this.resetEvent.Reset();
			this.bIsWaiting = false;
		}
	}

	/// <summary>
	/// Pauses the current thread for the specified amount of time. If
	/// the wait is cancelled, this method returns.
	/// </summary>
	/// <param name="timeout"></param>
	public void Wait(TimeSpan timeout)
	{
		lock (this.syncObject) { this.bIsWaiting = true; }
		bool bCancelled = this.resetEvent.WaitOne(timeout, false);
		lock (this.syncObject)
		{
			// A cancel that came after the wait timed out was meant for this wait, not the next one
			if (bCancelled == false) this.resetEvent.Reset();
			this.bIsWaiting = false;
		}
	}

	/// <summary>
	/// Requests that any subsequent wait return immediately. (If the thread is
	/// currently waiting then it will return shortly thereafter.)
	/// </summary>
	public void CancelIfWaitingOrCancelNextWait()
	{
		// The auto-reset event stays signaled until a wait takes it, so a cancel made before Wait
		// makes that next wait return at once.
		this.resetEvent.Set();
	}

	// Cancel wait only if waiting - if not waiting don't default to cancel next wait
	/// <summary>
	/// Cancels the wait only if currently waiting. If not waiting, invoking this method
	/// does nothing.
	/// </summary>
	public void CancelIfWaiting()
	{
		lock (this.syncObject)
		{
			if (this.bIsWaiting == true)
			{
				this.resetEvent.Set();
			}
		}
	}

	/// <summary>
	/// Release all managed resources held by the wait timer.
	/// </summary>
	public void Dispose()
	{
		// After Close, any further Wait or cancel call fails on the closed handle.
		this.resetEvent.Close();
	}
}
