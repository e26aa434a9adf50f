/*
 * Fetches the profile's pending reward choices into PendingRewardChoices and reports the outcome
 * through a callback.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

namespace Game
{
	[Component("Meta/Profile", false)]
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
	{
		/// <summary>
		/// Callers can't await this method, so the callback is the only way to learn the outcome.
		/// It runs once after the fetch, with a timeout response on cancellation and Failure on any
		/// other exception. A failed fetch leaves PendingRewardChoices unchanged.
		/// </summary>
		private async void GetPendingRewardChoices(Action<UserInterfaceRequestResponse> callback)
		{
			var result = new UserInterfaceRequestResponse();
			try
			{
				PendingRewardChoices = await GetPendingRewardChoicesRequest(World.CancellationToken);
			}
			catch (OperationCanceledException)
			{
				result.SetTimeout();
			}
			catch (Exception)
			{
				result.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				result.ErrorMessage = "Unknown error";
			}
			callback?.Invoke(result);
		}
	}
}
