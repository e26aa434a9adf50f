using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The client's connection: its lock, its remote calls to the server, the reconnection, the bans,
	/// and the update and maintenance popups.
	/// </summary>
	public partial class GameClientComponent
	{
		// The links' connects run one at a time.
		private readonly SemaphoreSlim connectionMutex = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Set once the transaction server released the profile to the game server.
		/// </summary>
		public bool IsProfileReleaseFromTS { get; set; }

		/// <summary>
		/// Calls a method of this component on the server, with no answer awaited.
		/// </summary>
		private Task SendRPCAndForget(string method, params object[] args)
		{
			NetworkPacket packet = NetworkPacket.CreatePacket(World, NetworkPacketType.Control);
			packet.BitStream.Write(new RPC(method, this, args));
			World.Synchronization.SendPacket(packet, TransportProtocol.TCP);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Goes back to the transaction server even when it was not paused.
		/// </summary>
		private Task ForceTSServerTask(CancellationToken ct, Action failureCallback)
		{
			return ResumeTransactionServer(ct, false, "", failureCallback, true);
		}

		/// <summary>
		/// Each connection is remembered; a connection to the transaction server after an earlier
		/// one takes the player back to the game it was in.
		/// </summary>
		private async Task _GameClientComponent_Connected(object sender, EventArgs e, CancellationToken ct)
		{
			bool reconnected = everBeenConnected;
			everBeenConnected = true;
			lastConnectTime = DateTime.Now;
			if (reconnected && IsCurrentLinkTransactionServer)
			{
				await AutoResumeExistingMultiplayerGame(ct);
			}
		}

		private Task<ResultWithException> TryReconnectOnceInner(Exception e, CancellationToken ct)
		{
			return Reconnect();
		}

		/// <summary>
		/// After a connection, the server's answer to the handshake is checked for a ban.
		/// </summary>
		private Task<bool> OnHandshakePostProcess(Connection connection, JObject message, CancellationToken ct)
		{
			return Task.FromResult(!CheckAndShowBansOnLifesignResponse(message));
		}

		private void HandleFailedClientLink(ClientLink link)
		{
			MoreAsync.FireAndForgetTask(TryReconnectOnce(null, CancellationToken));
		}

		private void OnRetryConnectionClicked(string button)
		{
			MoreAsync.FireAndForgetTask(TryReconnectOnce(null, CancellationToken));
		}

		private Task CloseGameServerConnection()
		{
			var link = GameplayServerLink;
			return link?.Connection == null ? Task.CompletedTask : CloseConnection(link, CancellationToken);
		}

		private Task CloseTransactionServerConnection()
		{
			var link = TransactionServerLink;
			return link?.Connection == null ? Task.CompletedTask : CloseConnection(link, CancellationToken);
		}

		/// <summary>
		/// A ban in the server's answer shows its message; true when there is one.
		/// </summary>
		private bool CheckAndShowBansOnLifesignResponse(JObject response)
		{
			if (!GetBans(response, out BannedFrom from))
				return false;
			OnUserBanned(this, from);
			return true;
		}

		/// <summary>
		/// The server's first answer on the current link asks for an update of the game.
		/// </summary>
		private bool CheckAndShowUpgradeRequired()
		{
			return CurrentClientLink?.InitialLifesign?.SafeGetBool("UpgradeRequired") ?? false;
		}

		private bool GetBans(JObject response, out BannedFrom from)
		{
			from = response?["ban"] is JObject ban ? ban.ToObject<BannedFrom>() : null;
			return from != null;
		}

		/// <summary>
		/// The popups of the game's state on the servers: optional and mandatory update,
		/// maintenance notice and block. The callback hears whether the player confirmed.
		/// </summary>
		private void ShowUpdatePopup(string kind, Action<bool> callback)
		{
			bool mandatory = kind == "update_mandatory" || kind == "maintenance_block";
			var buttons = new List<HudComponent.ButtonAction>
			{
				new HudComponent.ButtonAction { TextId = "menu.common_btn_ok", Callback = r => callback?.Invoke(true) }
			};
			if (!mandatory)
			{
				buttons.Add(new HudComponent.ButtonAction { TextId = "menu.common_btn_cancel", Callback = r => callback?.Invoke(false) });
			}
			string title, text;
			switch (kind)
			{
				case "update_optional":
					title = "tech.message_update_optional_title";
					text = "tech.message_update_optional_txt";
					break;
				case "update_mandatory":
					title = "tech.error_required_update_title";
					text = "tech.error_required_update_txt";
					break;
				default:
					title = "tech.error_maintenance_title";
					text = "tech.error_maintenance_body";
					break;
			}
			World.GetGlobalComponent<HudComponent>()?.OnShowErrorPopup?.Invoke(
				World.Localization.FormatString(new LocId(title)),
				World.Localization.FormatString(new LocId(text)),
				!mandatory, buttons, null, true);
		}

		/// <summary>
		/// A maintenance popup whose confirmation asks for a retry.
		/// </summary>
		private void ShowMaintenance(string titleTextId, string bodyTextId, Action<bool> callback)
		{
			World.GetGlobalComponent<HudComponent>()?.OnShowErrorPopup?.Invoke(
				World.Localization.FormatString(new LocId(titleTextId)),
				World.Localization.FormatString(new LocId(bodyTextId)),
				false,
				new List<HudComponent.ButtonAction>
				{
					new HudComponent.ButtonAction { TextId = "menu.common_retry", Callback = r => callback?.Invoke(true) }
				}, null, true);
		}

		private void ExitGame()
		{
			KillProcess("Exit game", 100);
		}

		/// <summary>
		/// Leaves any match and goes back to the transaction server's level.
		/// </summary>
		private Task ReturnToMainMenuAsync(World world)
		{
			QuitMultiplayerLobby(false);
			return ResumeTransactionServer(world.CancellationToken, false, "", null, true);
		}

		private async Task<bool> IsOnline()
		{
			return await Connectivity.IsInternetAvailable(delayToDetectInternetConnectionMS, CancellationToken);
		}
	}

	public static class WorldGameClientExtension
	{
		/// <summary>
		/// The world's client as the game's client; null when the world has another one.
		/// </summary>
		public static GameClientComponent GameClient(this World world) => world.Client as GameClientComponent;
	}
}
