using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The CRM's configuration read again: on the player's asking, or once a save that put it off
	// during a game is done and the player is back in the main menu; the profile's listeners hear
	// of each refresh.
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

		public event EventHandler<EventArgs> CrmRefreshed;

		public void OnCrmRefreshed()
		{
			CrmRefreshed?.Invoke(this, EventArgs.Empty);
		}

		public bool NeedToRefreshCRM { get; set; }

		async Task RefreshCrm(CancellationToken ct)
		{
			NeedToRefreshCRM = false;
			var crm = World.CRM == null ? null : await World.CRM.GetUserComponentAsync<CRMComponent>(FedId, ct);
			if (crm != null)
				await crm.RefreshCrmConfig(ct, true);
		}

		// The online side of the constant update: a CRM refresh that a save put off during a game
		// runs once the player is back in the main menu.
		void OnUpdateOnline()
		{
			if (NeedToRefreshCRM && World.GetGlobalComponent<GameSynchronizationComponent>()?.IsInMainMenu() == true)
			{
				Ixtarex.Util.MoreAsync.FireAndForgetTask(RefreshCrm(World.CancellationToken));
			}
		}
	}
}
