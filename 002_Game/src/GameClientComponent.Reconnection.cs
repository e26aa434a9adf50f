/*
 * Manages the client's links to the transaction server (TS) and game server (GS), which are told
 * apart by link Id. It checks whether a connection is alive, shows throbbers and error popups
 * through the HUD, and retries connecting through TryReconnectOnce, which sends every attempt
 * through the shared reconnectTask runner. Before any link is paused, resumed or closed,
 * SwitchServer runs queued RPCs and pauses synchronization. Rejoining a game server sets up
 * GameplayServerLink's settings and connects. When that GS link comes back, OnLinkConnected
 * resumes the game or restarts synchronization. The flags showingErrorPopup, reconnectingToServer
 * and ReconnectingToGS are shared across these paths to keep popups and reconnect attempts from
 * stacking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System.Net.Http;
using Ixtarex.Aspects;

namespace Game
{
	public partial class GameClientComponent : ClientComponent, IFastAccess
	{
		/// <summary>
		/// Sends a LogRPCSyncError control request that carries the message as the RPC call stack,
		/// and accepts any reply. It returns false only when sending throws, and returns true when
		/// there is no connection or the send completes.
		/// </summary>
		private async Task<bool> LogRPCSyncErrorRequest(ClientLink link, CancellationToken ct, string message)
		{
			try
			{
				// A null link or connection means nothing is sent, and the method still reports
				// true.
				Connection connection = ((link != null) ? link.Connection : null);
				if (connection != null)
				{
					await connection.SendControlRequest(Connection.RequestName.LogRPCSyncError.ToString(), new JObject
					{
						{
							"CustomMessageType",
							"RPCExecuteError"
						},
						{
							"RPCExecuteCallstack",
							message
						}
					}, (JObject reply, CancellationToken innerCt) => Task.FromResult<bool>(true), ct, default(TimeSpan));
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stores the datacenter name in the debug preferences' Silo field. Preferences are saved
		/// only when the value actually changes.
		/// </summary>
		private void SetDatacenter(string datacenter)
		{
			GameDebugAppPreferenceComponent preferences = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
			if (preferences != null && preferences.Silo != datacenter)
			{
				preferences.Silo = datacenter;
				AppPreferences.SavePreferences();
			}
		}

		private void Federation_DatacenterChanged(object sender, string datacenter)
		{
			this.SetDatacenter(datacenter);
		}

		/// <summary>
		/// Clearing reconnectingToServer makes WaitForConnection poll the live connection again
		/// instead of going through TryReconnectOnce.
		/// </summary>
		private void World_EnterForeground()
		{
			this.reconnectingToServer = false;
		}

		/// <summary>
		/// Checks liveness twice: first with the caller's token, then once more under a fresh
		/// timeout. Only when both checks fail is the second failure's exception handed to
		/// ProcessException.
		/// </summary>
		protected override async Task checkLifesign(Connection connection, CancellationToken ct)
		{
			ResultWithException lifesign = await connection.CheckLifesign(ct);
			if (!lifesign)
			{
				// The retry uses only this token, not ct, so it is bounded by the 20000 ms (20 s)
				// timeout and not by the caller's cancellation.
				CancellationTokenSource timeoutCancellation = new CancellationTokenSource();
				timeoutCancellation.CancelAfter(20000);
				lifesign = await connection.CheckLifesign(timeoutCancellation.Token);
				if (!lifesign)
				{
					this.ProcessException(connection, lifesign.Exception);
				}
			}
		}

		/// <summary>
		/// Shows or hides the HUD throbber identified by key. Nothing happens for a fully banned
		/// account, or when there is no HudComponent or OnShowThrobber handler.
		/// </summary>
		public void ShowLoading(bool isLoading, string key)
		{
			if (base.Authentication != null && base.Authentication.IsFullyBanned)
			{
				return;
			}
			HudComponent hud = base.World.GetGlobalComponent<HudComponent>();
			HudComponent.ShowThrobberDelegate onShowThrobber = (hud != null) ? hud.OnShowThrobber : null;
			if (onShowThrobber != null)
			{
				onShowThrobber(isLoading, key, true);
			}
		}

		private void GameClientComponent_Connected(object sender, EventArgs e)
		{
			// Event handlers cannot await, so the async connect handler runs fire-and-forget with
			// the component's token.
			MoreAsync.FireAndForgetTask(this._GameClientComponent_Connected(sender, e, base.CancellationToken));
		}

		/// <summary>
		/// Hides the reconnect throbber and shows a popup whose body text depends on whether the
		/// mode is MOBA or coop. Pressing OK raises ClearCacheReplayInfo and then returns to the
		/// transaction server through ResumeConnectionToTS.
		/// </summary>
		private void ReconnectToTSFromMultiplayer()
		{
			this.ShowLoading(false, "ReconnectToMultiplayer");
			string textId = (this.CurrentGameMode == GameMode.MOBA) ? "menu.error_moba_reconnect_game_over_body" : "menu.error_coop_reconnect_game_over_body";
			HudComponent hud = base.World.GetGlobalComponent<HudComponent>();
			HudComponent.ShowErrorPopupDelegate onShowErrorPopup = (hud != null) ? hud.OnShowErrorPopup : null;
			if (onShowErrorPopup != null)
			{
				onShowErrorPopup(base.World.Localization.FormatString(new LocId("menu.error_moba_reconnect_error_title", false)), base.World.Localization.FormatString(textId), false, new List<HudComponent.ButtonAction>
				{
					new HudComponent.ButtonAction
					{
						TextId = "menu.common_btn_ok",
						Callback = delegate(string r)
						{
							EventHandler clearCacheReplayInfo = this.ClearCacheReplayInfo;
							if (clearCacheReplayInfo != null)
							{
								clearCacheReplayInfo(this, EventArgs.Empty);
							}
							this.ResumeConnectionToTS();
						}
					}
				}, null, true);
			}
		}

		private async Task ReconnectToLastGameServer(Room room, RoomUser user, string factionName, CancellationToken ct)
		{
			// ReconnectingToGS blocks a second attempt while one is in progress. OnLinkConnected
			// also reads this flag to decide whether to resume the game.
			if (this.ReconnectingToGS)
			{
				return;
			}
			this.ReconnectingToGS = true;
			EventHandler startReconnectionToMultiplayerServer = this.StartReconnectionToMultiplayerServer;
			if (startReconnectionToMultiplayerServer != null)
			{
				startReconnectionToMultiplayerServer(this, null);
			}
			this.NativeSetMobaTeam(factionName);
			// These settings make Connect issue a Reconnect command to the room's lobby host and
			// port as this room user, pausing the current link once the new one connects.
			this.GameplayServerLink.Settings.PauseCurrentLinkUponConnection = true;
			this.GameplayServerLink.Settings.AnubisCommand = ClientComponent.AnubisCommand.Reconnect;
			this.GameplayServerLink.Settings.RoomUser = user;
			this.GameplayServerLink.Settings.RoomId = room.Id;
			this.GameplayServerLink.Settings.LobbyHost = room.LobbyHost;
			this.GameplayServerLink.Settings.LobbyPort = room.LobbyPort;
			await base.Connect(this.GameplayServerLink, ct);
			this.ReconnectingToGS = false;
		}

		/// <summary>
		/// Leaves the multiplayer room: closes the lobby if there is one, otherwise just drops the
		/// room reference. It then resets lobby state, stops automatch and resumes the transaction
		/// server.
		/// </summary>
		private void ResumeConnectionToTS()
		{
			if (this.GameplayServerLink.Lobby != null)
			{
				this.GameplayServerLink.CloseLobby();
			}
			else
			{
				this.GameplayServerLink.Room = null;
			}
			this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.None;
			this.NativeStopAutomatch(true, false);
			PlayerProfileComponent profile = base.World.GetProfile();
			string savedLevel = (profile != null) ? profile.LevelToLoad : null;
			// For example, a null profile or an empty LevelToLoad loads the online social hub
			// level.
			string levelToLoad = string.IsNullOrEmpty(savedLevel) ? "Scenes/socialhub/socialhub_online.level" : savedLevel;
			MoreAsync.FireAndForgetTask(this.ResumeTransactionServer(base.CancellationToken, true, levelToLoad, null, true));
		}

		/// <summary>
		/// Pauses sync before closing and detaches the SessionLogin handshake post-processor from
		/// this link's connection. Both link and link.Connection are dereferenced, so neither may
		/// be null.
		/// </summary>
		public override Task<ResultWithException> CloseConnection(ClientLink link, CancellationToken ct)
		{
			this.SwitchServer();
			link.Connection.UnRegisterControlMessagePostProcessorDelegate(Connection.RequestName.SessionLogin, new Connection.ControlMessagePostProcessDelegate(this.OnHandshakePostProcess));
			return base.CloseConnection(link, ct);
		}

		public void ForceTSServer(Action failureCallback)
		{
			MoreAsync.FireAndForgetTask(this.ForceTSServerTask(base.World.CancellationToken, failureCallback));
		}

		/// <summary>
		/// Unlike ResumeConnectionToTS, this does not close the lobby; it only clears the room and
		/// lobby state, then resumes with the world's token.
		/// </summary>
		public void SendResumeTSServer(bool forceResume = false, string levelToLoadOnResume = "", Action failureCallback = null)
		{
			this.GameplayServerLink.Room = null;
			this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.None;
			MoreAsync.FireAndForgetTask(this.ResumeTransactionServer(base.World.CancellationToken, true, levelToLoadOnResume, failureCallback, forceResume));
		}

		public async Task SwitchToGSServer(CancellationToken ct)
		{
			// Acts only when TS is the current link. It pauses TS in favour of GameplayServerLink
			// and then makes GS current. Any exception is swallowed, and when PauseCurrentLink
			// throws, the assignment is skipped.
			if (this.IsCurrentLinkTransactionServer)
			{
				try
				{
					await this.PauseCurrentLink(this.GameplayServerLink, ct);
					base.CurrentClientLink = this.GameplayServerLink;
				}
				catch (Exception)
				{
				}
			}
		}

		public override Task<ResultWithException> ResumeServer(ClientLink link, CancellationToken ct)
		{
			// Every resume and pause override calls SwitchServer before delegating, so queued RPCs
			// run before the active link changes.
			this.SwitchServer();
			return base.ResumeServer(link, ct);
		}

		public override Task<ResultWithException> ResumeServer(ClientLink link, JObject request, CancellationToken ct)
		{
			this.SwitchServer();
			return base.ResumeServer(link, request, ct);
		}

		protected override Task PauseServerInternal(ClientLink link, JObject request, CancellationToken ct)
		{
			this.SwitchServer();
			return base.PauseServerInternal(link, request, ct);
		}

		private void SwitchServer()
		{
			// Only client worlds are affected: queued RPCs are executed first, then
			// synchronization is paused.
			if (base.World.Synchronization.IsClient)
			{
				base.World.Synchronization.ProcessQueuedRPC();
				base.World.Synchronization.Paused = true;
			}
		}

		protected override void OnBeginConnectToServer(ClientLink link)
		{
			base.OnBeginConnectToServer(link);
		}

		/// <summary>
		/// Calls func again until it completes without a DlcComponent.Exception; any other
		/// exception propagates. There is no delay between tries, so cancellation is the only way
		/// out of repeated DLC failures, and it surfaces as OperationCanceledException.
		/// </summary>
		private async Task UnlimitedRetry(Func<Task> func, CancellationToken ct)
		{
			for (;;)
			{
				try
				{
					await func();
				}
				catch (DlcComponent.Exception)
				{
					ct.ThrowIfCancellationRequested();
					continue;
				}
				break;
			}
		}

		public Task DLCTask
		{
			get
			{
				// When DLC is disabled in the launch args, this returns an already completed task;
				// otherwise it returns the task of dlcTaskCompletionSource.
				if (!GameApplication.Instance.Args.UseDlc)
				{
					return MoreAsync.CompletedTask;
				}
				return this.dlcTaskCompletionSource.Task;
			}
		}

		private void GameClientComponent_BeginConnectToServer(object sender, ClientLink link)
		{
		}

		/// <summary>
		/// Ignores three kinds of error: failed control requests whose action is Ping, every
		/// control request timeout, and socket errors. Socket errors also clear AutoConnected. A
		/// failed request with any other action is not ignored.
		/// </summary>
		private bool ShouldIgnoreException(Exception e)
		{
			if (e is ControlRequestFailedException)
			{
				ControlRequestFailedException ex = (ControlRequestFailedException)e;
				JToken action = null;
				return ex.Request.TryGetValue("action", out action) && action.Value<string>() == "Ping";
			}
			if (e is ControlRequestTimeoutException)
			{
				return true;
			}
			if (e is SocketException)
			{
				base.AutoConnected = false;
				return true;
			}
			return false;
		}

		public void ShowConnectionError(Exception e, bool isGSError)
		{
			// Ban, upgrade and maintenance exceptions produce no popup here.
			if (e is UserBannedException || e is UpgradeRequiredException || e is MaintenanceBlockException)
			{
				return;
			}
			// showingErrorPopup stops a second popup from opening; only the popup buttons clear it
			// again.
			if (!this.showingErrorPopup)
			{
				// A game server error during a multiplayer game skips the popup and tries one
				// reconnect behind the throbber.
				if (isGSError && this.IsInMultiplayerGame)
				{
					this.ShowLoading(true, "ReconnectToMultiplayer");
					MoreAsync.FireAndForgetTask(this.TryReconnectOnce(e, base.CancellationToken));
					return;
				}
				HudComponent hud = base.World.GetGlobalComponent<HudComponent>();
				if (hud != null)
				{
					this.showingErrorPopup = true;
					// Remote request errors get a raw popup showing the exception text cut to 300
					// characters plus the stack trace. Its OK button only clears the popup flag.
					if (e is RemoteRequestException)
					{
						HudComponent.ShowErrorPopupDelegate onShowErrorPopup = hud.OnShowErrorPopup;
						if (onShowErrorPopup != null)
						{
							onShowErrorPopup("server error", string.Format("{0}\n{1}", e.ToString().Truncate(300), e.StackTrace), false, new List<HudComponent.ButtonAction>
							{
								new HudComponent.ButtonAction
								{
									TextId = "ok",
									Callback = delegate(string r)
									{
										this.showingErrorPopup = false;
									}
								}
							}, null, true);
						}
						return;
					}
					this.ShowLoading(false, "ReconnectToMultiplayer");
					string message = this.FormatErrorMessageFromException(e, true, true);
					// The button reads Cancel for a GS error outside a multiplayer game, and
					// Reconnect otherwise.
					string textId = (isGSError && !this.IsInMultiplayerGame) ? "menu.common_btn_cancel" : "tech.ReconnectButton";
					HudComponent.ShowErrorPopupDelegate showConnectionErrorPopup = hud.OnShowErrorPopup;
					if (showConnectionErrorPopup != null)
					{
						showConnectionErrorPopup(base.World.Localization.FormatString("tech.error_connection_failed_title"), message, false, new List<HudComponent.ButtonAction>
						{
							new HudComponent.ButtonAction
							{
								TextId = textId,
								Callback = delegate(string r)
								{
									this.showingErrorPopup = false;
									// IsInMultiplayerGame is read when the button is pressed, not
									// when the popup opened. An account that is banned or cannot
									// make requests is disconnected from authentication and from
									// all servers instead of retrying.
									if (!this.Authentication.IsFullyBanned && this.Authentication.CanMakeRequests)
									{
										if (this.IsInMultiplayerGame)
										{
											this.ShowLoading(true, "ReconnectToMultiplayer");
										}
										if (isGSError && !this.IsInMultiplayerGame)
										{
											this.GameMatchmaking.CancelMatchmaking(false);
											this.GameplayServerLink.CloseLobby();
											return;
										}
										if (!isGSError && this.GameMatchmaking.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.None)
										{
											this.GameMatchmaking.CancelMatchmaking(false);
										}
										MoreAsync.FireAndForgetTask(this.TryReconnectOnce(e, this.CancellationToken));
										return;
									}
									this.Authentication.Disconnect();
									this.DisconnectFromServers();
								}
							}
						}, null, true);
						return;
					}
				}
				else
				{
					// The delayed retry starts at once, on the game's context, and its task
					// completes only after the reconnect attempt finishes.
					MoreAsync.FireAndForgetTask(((Func<Task>)async delegate()
					{
						// With no HUD, showingErrorPopup is never set, so each further error can
						// schedule its own delayed retry.
						await Task.Delay(GameClientComponent.delayToDetectInternetConnectionMS);
						await this.TryReconnectOnce(e, this.CancellationToken);
					})());
				}
			}
		}

		/// <summary>
		/// Returns false when the optional internet check fails. While reconnectingToServer is set,
		/// it returns the result of one reconnect attempt.
		/// </summary>
		public async Task<bool> WaitForConnection(CancellationToken ct, bool checkInternet)
		{
			Connection connection;
			if (checkInternet && !await Connectivity.IsInternetAvailable(GameClientComponent.delayToDetectInternetConnectionMS, ct))
			{
				return false;
			}
			if (this.reconnectingToServer)
			{
				return await this.TryReconnectOnce(null, ct);
			}
			connection = ((base.CurrentClientLink != null) ? base.CurrentClientLink.Connection : null);
			if (connection != null)
			{
				// Polls the current connection's lifesign up to 4 times, 500 ms apart. It returns
				// true on the first success and false on a socket error, when the connection
				// disappears, or after 4 failures, which takes about 4 × 500 = 2000 ms of delay
				// plus check time.
				for (int i = 0; i < 4; i++)
				{
					try
					{
						ResultWithException lifesign = await base.CurrentClientLink.Connection.CheckLifesign(ct);
						ct.ThrowIfCancellationRequested();
						if (lifesign)
						{
							return true;
						}
					}
					catch (Exception ex)
					{
						// Exceptions other than SocketException are swallowed and count as one
						// failed attempt.
						if (ex is SocketException)
						{
							return false;
						}
					}
					await Task.Delay(500, ct);
					ct.ThrowIfCancellationRequested();
					// The current link is re-read on every pass, since it may change during the
					// delay.
					connection = ((base.CurrentClientLink != null) ? base.CurrentClientLink.Connection : null);
					if (connection == null)
					{
						break;
					}
				}
			}
			return false;
		}

		public void KillProcess(string reason = null, int delay = 100)
		{
			// The kill is deferred by delay milliseconds (default 100) through a fire-and-forget
			// DelayedKill.
			MoreAsync.FireAndForgetTask(this.DelayedKill(delay, reason));
		}

		[Debug("online")]
		private static void DebugKillProcess()
		{
			(GameApplication.Instance.World.Client as GameClientComponent).KillProcess(null, 100);
		}

		protected override void OnLinkConnected(ClientLink link)
		{
			// After a link connects, this copies the session credential into preferences and
			// handles the ResetProfile flag. It then resumes multiplayer if the GS link returned
			// during a reconnect, and starts the TS connection check.
			base.OnLinkConnected(link);
			if (link.Connection != null)
			{
				GameDebugAppPreferenceComponent preferences = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
				Session session = base.World.Authentication.Session;
				if (session != null && preferences.Credential != session.Credential.FormattedCredential)
				{
					preferences.Credential = session.Credential.FormattedCredential;
					AppPreferences.SavePreferences();
				}
				// ResetProfile is cleared and saved before exiting, so the next launch does not
				// reset again. The exposed-narrative history entry is removed from local storage
				// and saved before the process exits.
				if (preferences.ResetProfile)
				{
					preferences.ResetProfile = false;
					AppPreferences.SavePreferences();
					IOfflineStorage localStorage = base.World.LocalStorage;
					if (localStorage != null)
					{
						localStorage.Remove("HISTORY.SOLO_EXPOSED_NARRATIVE");
					}
					IOfflineStorage localStorage2 = base.World.LocalStorage;
					if (localStorage2 != null)
					{
						localStorage2.Save();
					}
					Environment.Exit(0);
					Process.GetCurrentProcess().Kill();
				}
				// Inside a multiplayer game: hides the throbber, raises
				// StartReloadMultiplayerLevel and rejoins the game in progress. Otherwise:
				// restarts synchronization, passing true for modes other than MOBA, sets
				// client-profile sync and requests the first MOBA sync frame.
				if (link.Id == GameClientComponent.GS && this.ReconnectingToGS)
				{
					if (this.IsInMultiplayerGame)
					{
						this.ShowLoading(false, "ReconnectToMultiplayer");
						EventHandler<GameMode> startReloadMultiplayerLevel = this.StartReloadMultiplayerLevel;
						if (startReloadMultiplayerLevel != null)
						{
							startReloadMultiplayerLevel(this, this.CurrentGameMode);
						}
						base.World.GetGlobalComponent<MultiplayerComponent>().ReconnectToInProgressGame();
					}
					else
					{
						base.World.GetGlobalComponent<GameSynchronizationComponent>().StartSynchronization(this.CurrentGameMode != GameMode.MOBA, null);
						base.World.GetGlobalComponent<GameSynchronizationComponent>().SetSynchronizationForClientProfile(null);
						base.World.GetGlobalComponent<GameSynchronizationComponent>().OnMOBAFirstSyncFrameRequested();
					}
				}
				// The TS connection check starts only while isCheckTSConnectionTaskRunning is
				// false.
				if (link.Id == GameClientComponent.TS && !this.isCheckTSConnectionTaskRunning)
				{
					MoreAsync.FireAndForgetTask(this.CheckTSConnectionTask(base.CancellationToken));
				}
			}
		}

		public bool IsCurrentLinkTransactionServer
		{
			get
			{
				// Both link-type properties return false when there is no current link.
				return base.CurrentClientLink != null && base.CurrentClientLink.Id == GameClientComponent.TS;
			}
		}

		public bool IsCurrentLinkGameServer
		{
			get
			{
				return base.CurrentClientLink != null && base.CurrentClientLink.Id == GameClientComponent.GS;
			}
		}

		private bool IsTransactionServerLink(ClientLink link)
		{
			return link != null && link.Id == GameClientComponent.TS;
		}

		public void TriggerFakeOnlineError()
		{
			// Sets isFakeOnlineError before entering the online-error path with a null exception.
			this.isFakeOnlineError = true;
			this.OnOnlineError(null);
		}

		internal async Task<ResultWithException> TryReconnectOnce(Exception e = null, CancellationToken ct = default(CancellationToken))
		{
			// Every reconnect attempt is passed to reconnectTask.RunTask as a factory; e may be
			// null, as it is from WaitForConnection.
			return await this.reconnectTask.RunTask(() => this.TryReconnectOnceInner(e, ct));
		}

		public override void DisconnectFromServers()
		{
			try
			{
				// For the Lab server location, every headless world is removed and disposed.
				// ToArray takes a snapshot because Worlds is changed inside the loop. Any
				// exception is swallowed, so base.DisconnectFromServers still runs.
				if ((base.World.Client as GameClientComponent).TransactionServerLink.Settings.ServerLocation == ClientComponent.ServerLocation.Lab)
				{
					foreach (global::Ixtarex.Engine.World world in (from X in GameApplication.Instance.Worlds
					where X.Headless
					select X).ToArray<global::Ixtarex.Engine.World>())
					{
						GameApplication.Instance.Worlds.Remove(world);
						world.Dispose();
					}
				}
			}
			catch
			{
			}
			base.DisconnectFromServers();
		}
	}
}
