using Game;
using System;
using System.Linq;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.MOBA;
using UserInterface.Managers;

namespace UserInterface.Bridges.Multiplayer
{
	/// <summary>
	/// The multiplayer bridge that the root registers and the screens read: MobaBridge (the
	/// matchmaking, rooms and invitations) under the name the callers use, with the league, lobby
	/// and latency reads they add.
	/// </summary>
	public class MultiplayerBridge : MobaBridge
	{
		/// <summary>
		/// Whether a match found blocks the screen (a throbber) until the room's info arrives.
		/// </summary>
		public bool EnableMatchmakingBlocker { get; set; } = true;

		/// <summary>
		/// Raised with true when the lobby starts waiting for its players to be ready, with false
		/// when it leaves that state.
		/// </summary>
		public event Action<bool> OnWaitingForReadyChanged;

		private bool _waitingForReady;

		public bool IsLaunchingGame => CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.Launching;

		/// <summary>
		/// The world's matchmaking, whose lobby events the lobby screens listen to.
		/// </summary>
		public GameMatchmakingComponent GameMatchmakingComponent => Stage.World.GetGlobalComponent<GameMatchmakingComponent>();

		public MultiplayerBridge(RootManager root) : base(root)
		{
			GameMatchmakingComponent matchmaking = Stage.World.GetGlobalComponent<GameMatchmakingComponent>();
			if (matchmaking != null)
				matchmaking.LobbyStateChanged += LobbyStateChangedHandler;
		}

		public override void Destroy()
		{
			GameMatchmakingComponent matchmaking = Stage?.World.GetGlobalComponent<GameMatchmakingComponent>();
			if (matchmaking != null)
				matchmaking.LobbyStateChanged -= LobbyStateChangedHandler;
			base.Destroy();
		}

		private void LobbyStateChangedHandler(object sender, GameMatchmakingComponent.MultiplayerLobbyState state)
		{
			bool waiting = state == GameMatchmakingComponent.MultiplayerLobbyState.MatchFound;
			if (waiting != _waitingForReady)
			{
				_waitingForReady = waiting;
				OnWaitingForReadyChanged?.Invoke(waiting);
			}
		}

		public void ReadyRequest()
		{
			MobaReadyRequest();
		}

		public void ChampionSelectionConfirmAction()
		{
			MobaChampionSelectedRequest();
		}

		public void ChampionSelectionUnConfirmAction()
		{
			GameClientComponent.NativeMarkAs(UserLobbyState.Ready);
		}

		/// <summary>
		/// Starts the private (custom lobby) match.
		/// </summary>
		public void LaunchGame()
		{
			GameClientComponent.NativeOnStartPrivateMatch();
		}

		public bool IsInviteInProgress(string fedId)
		{
			InvitedFriendInfo info = GameClientComponent?.GetInvitedFriendInfo((Ixtarex.OnlinePlatform.Credential)fedId, MultiplayerGameMode);
			return info != null && info.Status == GameClientComponent.GroupInviteFriendStatus.Pending && info.ExpireTime > DateTime.UtcNow;
		}

		/// <summary>
		/// Whether the player waits in the matchmaking queue (or, with includeMatch, is already in
		/// a match found from it).
		/// </summary>
		public bool IsPlayerInGroupPlayQueue(bool includeMatch)
		{
			MobaStates last = includeMatch ? MobaStates.MatchEnd : MobaStates.QueueEnd;
			return CurrentMobaState >= MobaStates.QueueStart && CurrentMobaState <= last;
		}

		public int GetLatencyCondition()
		{
			return (int)(Stage?.World.GetGlobalComponent<MultiplayerComponent>()?.LatencyConditionValue ?? MultiplayerComponent.LatencyCondition.Good);
		}

		public int GetLeagueCount(PlayerProfileComponent.EventType eventType)
		{
			return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(eventType).Count;
		}

		public ArenaLeagueVO GetLeagueItemByIndex(int index, PlayerProfileComponent.EventType eventType, bool isDescending)
		{
			return eventType == PlayerProfileComponent.EventType.Moba ? GetMobaLeagueByIndex(index, isDescending) : null;
		}

		/// <summary>
		/// The league of the event type that the points (and the rank, when 0 or more) reach.
		/// </summary>
		public ArenaTableComponent.LeagueInfo GetEventInfoByPoints(int points, int rank, PlayerProfileComponent.EventType eventType)
		{
			return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(eventType)
				.Where(x => x.MinimumPoints <= points && (rank < 0 || x.MinimumRank >= rank))
				.LastOrDefault();
		}
	}
}
