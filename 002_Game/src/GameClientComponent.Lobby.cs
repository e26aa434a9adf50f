using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The lobby as the menus drive it: the group play events and invitations, the search for a
	/// match, the lobby's start and stop.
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

		public bool EnableClientFixForTeamAutomatchRaceCondition { get; set; }

		public float GroupPlayInvalidStateNextInviteDelaySec { get; set; } = 10;

		/// <summary>
		/// When each invitation (by its identity) was last shown, so a repeat within a short time
		/// is ignored.
		/// </summary>
		private Dictionary<string, DateTime> _cachedInviteFriendsProcessIds = new Dictionary<string, DateTime>();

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
		/// Starts a multiplayer match from the level (the debug MOBA start): the player goes to
		/// the game server.
		/// </summary>
		public void StartMultiplayer()
		{
			MoreAsync.FireAndForgetTask(StartMultiplayerMatch(CancellationToken));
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

		private void HandleFinalizeDoClientMatchmaking()
		{
			QuitMultiplayerLobby(false);
		}

		/// <summary>
		/// The co-op event that the room was made for is over.
		/// </summary>
		private void CoopEventNotAvailable()
		{
			GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.EventNotAvailable);
		}
	}
}
