// Stand-in for the engine's task runner (Ixtarex.Util) that lets at most a given number of runs go at once.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	public class NonConcurrentTask<T>
	{
		private readonly SemaphoreSlim gate;

		public NonConcurrentTask(int maxConcurrent)
		{
			gate = new SemaphoreSlim(maxConcurrent, maxConcurrent);
		}

		// Waits for a free slot, then runs the task; the slot is freed when it ends, even on failure.
		public async Task<T> RunTask(Func<Task<T>> task, CancellationToken ct)
		{
			await gate.WaitAsync(ct);
			try
			{
				return await task();
			}
			finally
			{
				gate.Release();
			}
		}
	}
}
