using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	/// <summary>
	/// Helpers for tasks and cancellation token sources.
	/// </summary>
	public static class MoreAsync
	{
		/// <summary>
		/// A task that has already finished.
		/// </summary>
		public static Task CompletedTask => Task.CompletedTask;

		/// <summary>
		/// Whether the work of owner may go on with an answer of this status code once awaited: the
		/// owner is still set and an answer came (a code of 0 or less: none did).
		/// </summary>
		public static bool CheckState(object owner, int code)
		{
			return owner != null && code > 0;
		}

		/// <summary>
		/// Cancels the source and puts a fresh one in its place.
		/// </summary>
		public static void CancelAndRenew(ref CancellationTokenSource cts)
		{
			var old = Interlocked.Exchange(ref cts, new CancellationTokenSource());
			old?.Cancel();
			old?.Dispose();
		}

		/// <summary>
		/// Cancels and disposes the source and leaves null in its place.
		/// </summary>
		public static void CancelAndDispose(ref CancellationTokenSource cts)
		{
			var old = Interlocked.Exchange(ref cts, null);
			old?.Cancel();
			old?.Dispose();
		}

		/// <summary>
		/// Waits for the task or for ct, whichever comes first; the task itself keeps running.
		/// </summary>
		public static async Task<T> WithCancellation<T>(this Task<T> task, bool continueOnCapturedContext, CancellationToken ct)
		{
			await ((Task)task).WithCancellation(continueOnCapturedContext, ct).ConfigureAwait(continueOnCapturedContext);
			return await task.ConfigureAwait(continueOnCapturedContext);
		}

		public static async Task WithCancellation(this Task task, bool continueOnCapturedContext, CancellationToken ct)
		{
			if (ct.CanBeCanceled && !task.IsCompleted)
			{
				var cancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
				using (ct.Register(() => cancelled.TrySetResult(true)))
				{
					if (await Task.WhenAny(task, cancelled.Task).ConfigureAwait(continueOnCapturedContext) != task)
					{
						// The abandoned task's failure is observed so that it is not reported later.
						task.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
						throw new OperationCanceledException(ct);
					}
				}
			}
			await task.ConfigureAwait(continueOnCapturedContext);
		}

		/// <summary>
		/// Lets the task run on its own; a failure is written to the log instead of being lost.
		/// </summary>
		public static void FireAndForgetTask(this Task task)
		{
			task?.ContinueWith(t => Ixtarex.Log.Error("Fire and forget task failed", t.Exception?.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
		}

		public static void FireAndForget(this Task task) => FireAndForgetTask(task);

		/// <summary>
		/// As above; the log names the place that started the task.
		/// </summary>
		public static void FireAndForgetTask(Task task, string file, string member, int line)
		{
			task?.ContinueWith(t => Ixtarex.Log.Error($"Fire and forget task failed ({file}, {member}, {line})", t.Exception?.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Waits for the signal's next chance to fire: the given time (in seconds), or one turn
		/// of the loop when none. A delegate's value cannot be listened to, so the caller checks
		/// again after each wait whether what it waits for came.
		/// </summary>
		public static async Task WaitUntilSignal<T>(T signal, float timeoutSeconds) where T : Delegate
		{
			if (timeoutSeconds > 0f)
				await Task.Delay(TimeSpan.FromSeconds(timeoutSeconds));
			else
				await Task.Yield();
		}
	}
}
