using System;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	/// <summary>
	/// Runs one task at a time: while it runs, every caller of RunTask gets that same task instead
	/// of starting another.
	/// </summary>
	public class SharedTask
	{
		readonly object sync = new object();
		Task running;

		public SharedTask(bool runOnCapturedContext = true)
		{
			RunOnCapturedContext = runOnCapturedContext;
		}

		public bool RunOnCapturedContext { get; private set; }

		public bool IsRunning
		{
			get
			{
				lock (sync)
					return running != null && !running.IsCompleted;
			}
		}

		public Task RunTask(Func<Task> start)
		{
			lock (sync)
			{
				if (running == null || running.IsCompleted)
					running = start();
				return running;
			}
		}
	}

	/// <summary>
	/// Runs one task at a time and shares its result with every caller that came while it ran.
	/// </summary>
	public class SharedTask<T>
	{
		readonly object sync = new object();
		Task<T> running;

		public SharedTask(bool runOnCapturedContext = true)
		{
			RunOnCapturedContext = runOnCapturedContext;
		}

		public bool RunOnCapturedContext { get; private set; }

		public bool IsRunning
		{
			get
			{
				lock (sync)
					return running != null && !running.IsCompleted;
			}
		}

		public Task<T> RunTask(Func<Task<T>> start)
		{
			lock (sync)
			{
				if (running == null || running.IsCompleted)
					running = start();
				return running;
			}
		}
	}
}
