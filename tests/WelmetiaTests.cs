/*
 * Tests the string helpers, the timed work queue with its matching and throttled adds, the
 * precision and wait timers, and the browser launcher. Queue tests fill a shared log from
 * RecordingItem.DoWork and check it after sleeping, so the items run while the test thread sleeps.
 * Named builds the matcher that the conditional add and remove calls take. The launcher test
 * points PATH at a recording xdg-open from Ui.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LanreVo;
using Welmetia.Timing;
using Welmetia.Win32;
using Xunit;

public class WelmetiaTests
{
	/// <summary>
	/// Queue item that is due after the given delay and writes its name to the shared log when run;
	/// the lock guards the list while the queue's work and the test both touch it.
	/// </summary>
	class RecordingItem : TimedWorkItem
	{
		public readonly string Name;
		readonly List<string> log;

		public RecordingItem(string name, double delayMilliseconds, List<string> log) : base(TimeSpan.FromMilliseconds(delayMilliseconds))
		{
			Name = name;
			this.log = log;
		}

		public override void DoWork()
		{
			lock (log) log.Add(Name);
		}
	}

	/// <summary>
	/// The cast means this matcher fits only queues that hold RecordingItem objects.
	/// </summary>
	static WorkItemComparer Named(string name)
	{
		return item => ((RecordingItem)item).Name == name;
	}

	[Fact]
	public void StringHelperComparesIgnoringCaseAndEncodesUtf8WithoutMark()
	{
		Assert.True(StringHelper.StartsWithIgnoreCase("Duration: 07 hr", "duration: "));
		Assert.False(StringHelper.StartsWithIgnoreCase("Dur", "Duration"));
		Assert.True(StringHelper.EndsWithIgnoreCase("report.TXT", ".txt"));
		Assert.False(StringHelper.EndsWithIgnoreCase("report.txt", ".doc"));
		// U+00E9 takes two bytes in UTF-8, so three bytes in all, with no byte-order mark in
		// front.
		Assert.Equal(new byte[] { 0x61, 0xC3, 0xA9 }, StringHelper.CreateMemoryStream("a\u00e9").ToArray());
	}

	[Fact]
	public void QueueRunsItemsAtTheirTimeInOrder()
	{
		List<string> log = new List<string>();
		TimedWorkItemQueue queue = new TimedWorkItemQueue();
		queue.AddWorkItem(new RecordingItem("late", 600, log));
		queue.AddWorkItem(new RecordingItem("early", 300, log));
		// Due in 30 days, so it never runs during the test and is the one item left in Count.
		queue.AddWorkItem(new RecordingItem("in 30 days", TimeSpan.FromDays(30).TotalMilliseconds, log));
		queue.Start();
		Thread.Sleep(100);
		Assert.Empty(log);
		Thread.Sleep(1000);
		// Both items have run by about 1100 ms, in due order (300 ms, then 600 ms) rather than in
		// the order they were added.
		Assert.Equal(new[] { "early", "late" }, log);
		Assert.Equal(1, queue.Count);
	}

	[Fact]
	public void ConditionalAddsKeepOrReplaceMatches()
	{
		List<string> log = new List<string>();
		TimedWorkItemQueue queue = new TimedWorkItemQueue();
		queue.AddWorkItem(new RecordingItem("a", 5000, log));

		// An "a" is already queued, so this add is skipped even though it would be due sooner.
		queue.AddWorkItemIfNoMatchFound(new RecordingItem("a", 100, log), Named("a"));
		Assert.Equal(1, queue.Count);
		queue.AddWorkItemIfNoMatchFound(new RecordingItem("b", 100, log), Named("b"));
		Assert.Equal(2, queue.Count);

		// A later match gives way to the earlier item; an earlier match blocks the add.
		queue.AddOrReplaceWorkItemIfNoEarlierMatchFound(new RecordingItem("a", 200, log), Named("a"));
		// The "a" due at 200 ms replaces the one due at 5000 ms, so Count stays 2.
		Assert.Equal(2, queue.Count);
		// The queued "b" is due at 100 ms, earlier than 9000 ms, so this add is blocked.
		queue.AddOrReplaceWorkItemIfNoEarlierMatchFound(new RecordingItem("b", 9000, log), Named("b"));
		Assert.Equal(2, queue.Count);

		queue.Start();
		Thread.Sleep(700);
		// "b" (100 ms) runs before "a" (200 ms); both are done within 700 ms.
		Assert.Equal(new[] { "b", "a" }, log);

		queue.AddWorkItem(new RecordingItem("c", 5000, log));
		queue.AddWorkItem(new RecordingItem("d", 5000, log));
		queue.RemoveMatchingWorkItems(Named("c"));
		// "a" and "b" have already run, so removing "c" leaves only "d".
		Assert.Equal(1, queue.Count);
	}

	[Fact]
	public void ThrottledAddMovesItemsPastTheIntervalLimit()
	{
		List<string> log = new List<string>();
		TimedWorkItemQueue queue = new TimedWorkItemQueue();
		// Throttle set up with a 400 ms interval and a limit of 1.
		IntervalBasedWorkItemThrottle throttle = new IntervalBasedWorkItemThrottle(TimeSpan.FromMilliseconds(400), 1);
		RecordingItem first = new RecordingItem("first", 0, log);
		RecordingItem second = new RecordingItem("second", 0, log);
		queue.AddOrReplaceWorkItemIfNoEarlierMatchFound(first, Named("first"), throttle);
		DateTime asked = second.PerformAtUtc;
		queue.AddOrReplaceWorkItemIfNoEarlierMatchFound(second, Named("second"), throttle);
		// With "first" already counted, the second item is pushed more than 300 ms past the time
		// it asked for.
		Assert.True(second.PerformAtUtc > asked.AddMilliseconds(300));

		queue.Start();
		Thread.Sleep(150);
		Assert.Equal(new[] { "first" }, log);
		Thread.Sleep(500);
		Assert.Equal(new[] { "first", "second" }, log);
	}

	[Fact]
	public void PrecisionTimerMeasuresAndResets()
	{
		PrecisionTimer timer = new PrecisionTimer();
		Thread.Sleep(100);
		Assert.InRange(timer.ElapsedTime, 0.09, 2.0);
		Assert.InRange(timer.GetElapsedTimeAndReset(), 0.09, 2.0);
		// Sleeping 100 ms gives a reading of about 0.1, so times are in seconds; after the reset
		// the reading starts again near zero.
		Assert.InRange(timer.ElapsedTime, 0.0, 0.09);
	}

	[Fact]
	public void WaitTimerCancelsTheNextWaitButNotOneNotWaiting()
	{
		using (WaitTimer timer = new WaitTimer())
		{
			// Nothing is waiting yet, so this cancel has no effect and the next 200 ms wait runs
			// in full.
			timer.CancelIfWaiting();
			DateTime start = DateTime.UtcNow;
			timer.Wait(200);
			Assert.True(DateTime.UtcNow - start >= TimeSpan.FromMilliseconds(190));

			// Cancels the next wait ahead of time, so the 5 s wait returns at once.
			timer.CancelIfWaitingOrCancelNextWait();
			start = DateTime.UtcNow;
			timer.Wait(TimeSpan.FromSeconds(5));
			Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(2));

			// Cancels from another thread about 100 ms into a wait that is already under way.
			new Thread(() => { Thread.Sleep(100); timer.CancelIfWaiting(); }).Start();
			start = DateTime.UtcNow;
			timer.Wait(5000);
			Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(2));
		}
	}

	[Fact]
	public void BrowserLauncherHandsFilesAsAddressesToTheDesktop()
	{
		string record = Ui.RecordBrowserLaunches();
		string folder = Path.Combine(Path.GetTempPath(), "launch test");
		Directory.CreateDirectory(folder);
		// The path is given with backslashes and a folder name that contains a space; the recorded
		// argument must equal the escaped file URI of the same path.
		BrowserLauncher.LaunchDefaultBrowser(folder + "\\Help\\FAQ.htm");
		Assert.Equal(new Uri(Path.Combine(folder, "Help", "FAQ.htm")).AbsoluteUri, Ui.WaitForFile(record));
	}
}
