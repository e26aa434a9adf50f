using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The members of the game's client that the other pieces use and none holds: the group play
	/// events, the lobby's start and stop, the update and maintenance popups.
	/// </summary>
	public partial class GameClientComponent
	{
		public event EventHandler<string> ClientMobaInteractionEvent;
		public event EventHandler ClearCacheReplayInfo;
		public event EventHandler GroupPlayRoomCreationStarted;
		public event EventHandler GroupPlayRoomCreated;
		public event EventHandler GroupPlayRoomStartJoinMatch;
		public event EventHandler<GroupPlayRoomInviteAcceptedEventArgs> GroupPlayRoomInviteAccepted;
		public event EventHandler GroupPlayRoomInviteReceived;
		public event EventHandler GroupPlayRoomInviteAnswerReceived;
		public event EventHandler GroupPlayRoomInfoUpdate;
		public event EventHandler GroupPlayRoomExit;
		public event EventHandler GroupPlayTeamAutomatchStarted;
		public event EventHandler<bool> GroupPlayTeamAutomatchFound;
		public event EventHandler GroupPlayCoopReplayAutomatchStarted;
		public event EventHandler<bool> GroupPlayCoopReplayAutomatchFound;
		public event EventHandler<GroupPlayErrorType> GroupPlayRoomError;
		public event EventHandler GroupPlayRoomUpdatedEvent;

		/// <summary>
		/// Set once the transaction server released the profile to the game server.
		/// </summary>
		public bool IsProfileReleaseFromTS { get; set; }

		public bool EnableClientFixForTeamAutomatchRaceCondition { get; set; }

		public float GroupPlayInvalidStateNextInviteDelaySec { get; set; } = 10;

		/// <summary>
		/// Seconds that an invitation stays on the screen of the friend who received it.
		/// </summary>
		public float GroupPlayRoomInviteMessageTimer => GroupPlayInviteTimeoutSec;

		/// <summary>
		/// An invitation can come in while the player is in no match and either in no team room
		/// or owner of a team room that stayed idle long enough.
		/// </summary>
		public bool CanReceiveInvite => !IsInMultiplayerGame && (GameplayServerLink?.TeamRoom == null || (GameplayServerLink.IsTeamRoomOwner && roomOwnerCanReceiveInvite));

		/// <summary>
		/// Accepting also needs the player out of any search.
		/// </summary>
		public bool CanAcceptInvite => CanReceiveInvite && (GameMatchmaking == null || GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.None);

		/// <summary>
		/// The team room's leader marks the room started once the team's match is found.
		/// </summary>
		public bool IsGroupPlayBattleStarted => GameplayServerLink?.TeamRoom?.GetAttributeOrDefault<int>("_started", 0) == 1;

		/// <summary>
		/// Leaves the multiplayer lobby: no search and no lobby room any more.
		/// </summary>
		public void QuitMultiplayerLobby(bool isUserAction)
		{
			MoreAsync.CancelAndDispose(ref AutomatchTokenSource);
			AutomatchStopByUser = isUserAction;
			currentAutomatchState = AutoMatchState.None;
			isLaunchingGame = false;
			MoreAsync.FireAndForgetTask(StopMatchMaking(isUserAction));
		}

		/// <summary>
		/// The menus' stop of the search; unless told otherwise the player goes back to the
		/// transaction server.
		/// </summary>
		public void NativeStopAutomatch(bool isUserAction, bool resumeTransactionServer = true)
		{
			QuitMultiplayerLobby(isUserAction);
			if (resumeTransactionServer)
			{
				SendResumeTSServer();
			}
		}

		/// <summary>
		/// The co-op difficulty that the menus picked for the next search.
		/// </summary>
		public static Difficulty CoopDifficulty { get; set; }

		/// <summary>
		/// The menus' search for a match of that mode and difficulty (a custom MOBA lobby's stays custom).
		/// </summary>
		public bool NativeStartAutomatch(GameMode gameMode, Difficulty difficulty, Action<UserInterfaceRequestResponse> callback)
		{
			CurrentGameMode = gameMode;
			MultiplayerDifficulty = difficulty;
			CurrentLobbyType = gameMode == GameMode.COOP ? LobbyType.Coop : CurrentLobbyType == LobbyType.MobaCustom ? LobbyType.MobaCustom : LobbyType.Moba;
			return NativeStartAutomatch(null, callback);
		}

		private Task menuAutomatch;

		/// <summary>
		/// Starts a search in the current mode, unless the last one still runs; false when it
		/// does not start.
		/// </summary>
		public bool NativeStartAutomatch(string teamReplayId, Action<UserInterfaceRequestResponse> callback)
		{
			if (menuAutomatch != null && !menuAutomatch.IsCompleted)
				return false;
			MoreAsync.CancelAndDispose(ref AutomatchTokenSource);
			AutomatchTokenSource = new CancellationTokenSource();
			menuAutomatch = StartAutomatch(teamReplayId, callback, AutomatchTokenSource.Token);
			MoreAsync.FireAndForgetTask(menuAutomatch);
			return true;
		}

		/// <summary>
		/// The player's room starts its game; the search's polling then takes the player to the
		/// game server.
		/// </summary>
		public void NativeOnStartMatch()
		{
			if (GameplayServerLink?.Room != null)
				MoreAsync.FireAndForgetTask(GameplayServerLink.LaunchGame(CancellationToken));
		}

		public void NativeOnStartPrivateMatch()
		{
			NativeOnStartMatch();
		}

		/// <summary>
		/// The champion that the player picked, told to the lobby.
		/// </summary>
		public void NativeSetMobaChampion(int uniqueId, string heroId = null)
		{
			MultiplayerSelectedUniqueHeroId = uniqueId;
			MultiplayerSelectedHeroId = heroId ?? World.GetProfile()?.Heroes.FirstOrDefault(x => x.UniqueID == uniqueId)?.HeroID;
			MoreAsync.FireAndForgetTask(DeferUpdateData(CancellationToken));
		}

		/// <summary>
		/// The hero that stands for the player in the lobby.
		/// </summary>
		public void NativeSetMobaAvatarHero(string heroId)
		{
			MobaAvatarHeroId = heroId;
			if (GameplayServerLink?.Settings.RoomUser != null)
			{
				GameplayServerLink.Settings.RoomUser["avatarHeroId"] = heroId;
				MoreAsync.FireAndForgetTask(DeferUpdateData(CancellationToken));
			}
		}

		public void NativeSetMobaTeam(string teamName)
		{
			MobaTeamName = teamName;
		}

		/// <summary>
		/// Marks the player's state in the lobby and tells the lobby.
		/// </summary>
		public void NativeMarkAs(UserLobbyState state)
		{
			GameMatchmaking.MyLobbyState = state;
			MoreAsync.FireAndForgetTask(DeferUpdateData(CancellationToken));
		}

		/// <summary>
		/// The player as a private match's member: its group play entry, on the team with fewer
		/// players.
		/// </summary>
		private RoomUser MakePrivateMatchUser(Room room)
		{
			var user = MakeGroupPlayUser(room);
			user["team"] = FindTeamWithLowestPlayerCount(room);
			user["privateMatchTeam"] = user["team"];
			user["privateMatchEntry"] = user["_entry"];
			return user;
		}

		private void StartGetAutomatchRoomInfo()
		{
			MoreAsync.CancelAndDispose(ref getAutomatchRoomInfoCancellationTokenSource);
			getAutomatchRoomInfoCancellationTokenSource = new CancellationTokenSource();
			MoreAsync.FireAndForgetTask(GetAutomatchRoomInfo(getAutomatchRoomInfoCancellationTokenSource.Token));
		}

		private void StoptGetAutomatchRoomInfo()
		{
			MoreAsync.CancelAndDispose(ref getAutomatchRoomInfoCancellationTokenSource);
		}

		/// <summary>
		/// Joins the lobby of the room that the search found.
		/// </summary>
		private Task ConnectToLobby(ClientLink link, CancellationToken ct)
		{
			return EnsureLobbyLogin(link, ct);
		}

		/// <summary>
		/// Once the lobby's game started, the player goes to the game server that hosts the room;
		/// a stop of the search cancels it.
		/// </summary>
		private async Task StartMultiplayerMatch(CancellationToken ct)
		{
			MoreAsync.CancelAndDispose(ref StartMultiplayerMatchTokenSource);
			var source = CancellationTokenSource.CreateLinkedTokenSource(ct);
			StartMultiplayerMatchTokenSource = source;
			isLaunchingGame = true;
			try
			{
				GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.Launching;
				var result = await ConnectGameplayServer(GameplayServerLink, source.Token);
				if (!result && !source.IsCancellationRequested)
				{
					ShowConnectionError(result.Exception ?? new ConnectionException("Cannot join the game server"), true);
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				isLaunchingGame = false;
			}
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

		private void HandleFinalizeDoClientMatchmaking()
		{
			QuitMultiplayerLobby(false);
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
		/// The co-op event that the room was made for is over.
		/// </summary>
		private void CoopEventNotAvailable()
		{
			GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.EventNotAvailable);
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
