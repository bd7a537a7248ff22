// Stand-in for the main run loop under Xamarin.Mac's AppKit: one queue of main-thread work, run by NSApplication.Main.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace AppKit
{
	internal static class MainLoop
	{
		static BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static int operations;
		internal static Thread MainThread;

		internal static void Reset(Thread main)
		{
			queue = new BlockingCollection<Action>();
			operations = 0;
			MainThread = main;
			SynchronizationContext.SetSynchronizationContext(new Context());
		}

		internal static void Post(Action action) => queue.Add(action ?? throw new ArgumentNullException(nameof(action)));

		internal static void Send(Action action)
		{
			if (MainThread == null || Thread.CurrentThread == MainThread) { action(); return; }
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
				done.Wait();
			}
			if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
		}

		// Runs one queued item, waiting up to timeout for one; false when none came.
		internal static bool RunOne(int timeoutMs)
		{
			if (!queue.TryTake(out var action, timeoutMs)) return false;
			try { action(); } catch (Exception e) { NSApplication.Report(e); }
			return true;
		}

		// Busy while work is queued, a BackgroundWorker or async operation started here is open, or a pool thread runs.
		static bool Busy
		{
			get
			{
				ThreadPool.GetMaxThreads(out var max, out _);
				ThreadPool.GetAvailableThreads(out var available, out _);
				return queue.Count > 0 || Volatile.Read(ref operations) > 0 || max - available > 0;
			}
		}

		// Runs the queue until nothing is pending for a short quiet time; false if the bound came first.
		internal static bool WaitIdle(TimeSpan bound)
		{
			var end = DateTime.UtcNow + bound;
			var quietSince = DateTime.UtcNow;
			while (DateTime.UtcNow < end)
			{
				if (RunOne(50) || Busy) quietSince = DateTime.UtcNow;
				else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(300)) return true;
			}
			return false;
		}

		sealed class Context : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => MainLoop.Send(() => d(state));
			public override void OperationStarted() => Interlocked.Increment(ref operations);
			public override void OperationCompleted() => Interlocked.Decrement(ref operations);
			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
