using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Game
{
	// How the profile's requests run: on the server's side, with a timeout, as a transaction, and
	// while the profile still takes them.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Runs a task of the server's side on this profile, in its world.
		/// </summary>
		public Task<T> RunServerTask<T>(Func<PlayerProfileComponent, World, Task<T>> task)
		{
			return task(this, World);
		}

		async Task AnswerWithTimeout<T>(Task<T> request, Action<T> callback, Func<T> onTimeout) where T : UserInterfaceRequestResponse
		{
			T response;
			try
			{
				response = await request;
			}
			catch (OperationCanceledException)
			{
				response = onTimeout();
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		// Posts the profile's pending changes; "success" once they are posted, else what failed.
		async Task<string> TransactionRequest(CancellationToken ct)
		{
			try
			{
				await PostTransaction(ct);
				return "success";
			}
			catch (OnlineRequestFailedException e)
			{
				return e.Message;
			}
		}

		// A message for the logs kept with the server's (it is not shown to the player).
		void CloudLog(string message)
		{
			this.LogWarning(message);
		}

		// Whether the requests that reach this profile may still be handled: off once it is
		// destroyed.
		bool requestShouldContinue = true;

		void RegisterRequestShouldContinue(bool shouldContinue)
		{
			requestShouldContinue = shouldContinue;
		}
	}
}
