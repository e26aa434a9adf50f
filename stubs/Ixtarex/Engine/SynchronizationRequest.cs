// Stand-in for the engine runtime's synchronization: a request sent to the other side, answered
// when its response arrives.
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class SynchronizationRequest
	{
		readonly TaskCompletionSource<bool> response = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

		public void SetResponse()
		{
			response.TrySetResult(true);
		}

		public async Task WaitResponse(CancellationToken ct)
		{
			using (ct.Register(() => response.TrySetCanceled()))
			{
				try
				{
					await response.Task;
				}
				catch (TaskCanceledException)
				{
				}
			}
		}
	}
}
