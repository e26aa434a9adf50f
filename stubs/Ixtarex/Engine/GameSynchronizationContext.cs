// Stand-in for the engine runtime's synchronization context: callbacks posted to it run at the
// next frame of its owner, those delayed-posted at the frame after; Send runs at once.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixtarex.Engine
{
	public class GameSynchronizationContext : SynchronizationContext
	{
		readonly object gate = new object();
		List<Tuple<SendOrPostCallback, object>> posted = new List<Tuple<SendOrPostCallback, object>>();
		List<Tuple<SendOrPostCallback, object>> delayed = new List<Tuple<SendOrPostCallback, object>>();

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (gate)
				posted.Add(Tuple.Create(d, state));
		}

		public void DelayedPost(SendOrPostCallback d, object state)
		{
			lock (gate)
				delayed.Add(Tuple.Create(d, state));
		}

		/// <summary>
		/// Makes this the current context until the result is disposed.
		/// </summary>
		public IDisposable Scope()
		{
			SynchronizationContext previous = Current;
			SetSynchronizationContext(this);
			return new ScopeEnd(previous);
		}

		sealed class ScopeEnd : IDisposable
		{
			readonly SynchronizationContext previous;

			public ScopeEnd(SynchronizationContext previous)
			{
				this.previous = previous;
			}

			public void Dispose() => SetSynchronizationContext(previous);
		}

		/// <summary>
		/// Blocks until the task ends, running meanwhile what is posted to the application's
		/// context and the given step.
		/// </summary>
		public static void Join(System.Threading.Tasks.Task task, Action step)
		{
			while (!task.IsCompleted)
			{
				GameApplication.Instance?.Context.Run();
				step?.Invoke();
				Thread.Sleep(1);
			}
		}

		// The thread that runs the posted callbacks: the one that made the context, then the last to Run it.
		int executingThread = Thread.CurrentThread.ManagedThreadId;

		public bool IsOnExecutingThread => Thread.CurrentThread.ManagedThreadId == executingThread;

		public override void Send(SendOrPostCallback d, object state)
		{
			d(state);
		}

		/// <summary>
		/// Runs what was posted before this frame; delayed posts become due at the next frame.
		/// </summary>
		public void Run()
		{
			executingThread = Thread.CurrentThread.ManagedThreadId;
			List<Tuple<SendOrPostCallback, object>> due;
			lock (gate)
			{
				due = posted;
				posted = delayed;
				delayed = new List<Tuple<SendOrPostCallback, object>>();
			}
			// The callbacks run with this as the current context (as on the engine's main loop), so
			// what they await goes on at its frames too.
			using (Scope())
				foreach (var callback in due)
					callback.Item1(callback.Item2);
		}
	}
}
