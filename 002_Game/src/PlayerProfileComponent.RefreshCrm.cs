using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Reads the player's CRM configuration (the store's offers and prices) again, then
		/// answers: a failure when there is no CRM, a timeout when cancelled.
		/// </summary>
		public void RefreshCrmConfig(Action<UserInterfaceRequestResponse> callback, CancellationToken? ct = null)
		{
			MoreAsync.FireAndForgetTask(RefreshCrmConfigTask(ct ?? World.CancellationToken, callback));
		}

		async Task RefreshCrmConfigTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			var response = new UserInterfaceRequestResponse();
			try
			{
				CRMComponent crm = World.CRM == null ? null : await World.CRM.GetUserComponentAsync<CRMComponent>(FedId, ct);
				if (crm == null)
					response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				else
					await crm.RefreshCrmConfig(ct, true);
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}
	}
}
