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
	/// The game's side of matchmaking: the state of the player's multiplayer lobby, and the lobby
	/// room and its players as the lobby reports them.
	/// </summary>
	public class GameMatchmakingComponent : MatchmakingComponent
	{
		/// <summary>
		/// Where the player's multiplayer lobby stands, from the search to the match's start.
		/// </summary>
		public enum MultiplayerLobbyState
		{
			Undefined,
			None,
			LobbyInit,
			LobbyLoadingStart,
			CommitingToMatchmaking,
			SearchingForMatch,
			Matched,
			MatchFound,
			MatchFoundRoomBeingCreated,
			GoToLobby,
			WaitingForPlayers,
			PendingWaitingForPlayers,
			WaitingForReady,
			CharacterSelection,
			ChampionSelection,
			MOBACustomMatchLobby,
			HeroSelectionCountdown,
			StartGameCountdown,
			StartGameLoading,
			MatchLoading,
			MatchStart,
			Launching
		}

		/// <summary>
		/// Whether the champion that the player picked may enter the match.
		/// </summary>
		public enum ChampionSelectionState
		{
			Valid,
			MobaInvalid,
			Error,
			Duplicate
		}

		private MultiplayerLobbyState currentLobbyState = MultiplayerLobbyState.None;
		private UserLobbyState myLobbyState = UserLobbyState.Undefined;
		private bool lobbyUpdatesStopped;
		private readonly Dictionary<string, LobbyPlayerInfo> lobbyPlayers = new Dictionary<string, LobbyPlayerInfo>();

		public event EventHandler<MultiplayerLobbyState> LobbyStateChanged;
		public event EventHandler<UserLobbyState> UserLobbyStateChanged;
		public event EventHandler<LobbyRoomInfo> LobbyRoomChanged;
		public event EventHandler<LobbyPlayerInfo> LobbyPlayerAdded;
		public event EventHandler<LobbyPlayerInfo> LobbyPlayerChanged;
		public event EventHandler<Credential> LobbyPlayerRemoved;
		public event EventHandler<object> OnLobbyInfoUpdated;
		public event EventHandler MatchmakingCancelled;

		/// <summary>
		/// The lobby's state; listeners hear of each change once. A new search (SearchingForMatch)
		/// starts from an empty lobby and takes the lobby's updates again.
		/// </summary>
		public MultiplayerLobbyState CurrentLobbyState
		{
			get => currentLobbyState;
			set
			{
				if (currentLobbyState == value)
					return;
				currentLobbyState = value;
				if (value == MultiplayerLobbyState.SearchingForMatch)
				{
					lobbyUpdatesStopped = false;
					ClearLobby();
				}
				LobbyStateChanged?.Invoke(this, value);
			}
		}

		/// <summary>
		/// The local player's state in the lobby (connected, ready, ...).
		/// </summary>
		public UserLobbyState MyLobbyState
		{
			get => myLobbyState;
			set
			{
				if (myLobbyState == value)
					return;
				myLobbyState = value;
				UserLobbyStateChanged?.Invoke(this, value);
			}
		}

		public LobbyRoomInfo CurrentLobbyRoomInfo { get; private set; }

		public IEnumerable<LobbyPlayerInfo> LobbyPlayers => lobbyPlayers.Values;

		/// <summary>
		/// The lobby's room as the lobby screens read it; the lobby's room lists its members, the
		/// snapshot keeps their count.
		/// </summary>
		public LobbyRoomInfo CreateLobbyInfo(Room room)
		{
			if (room == null)
				return null;
			var json = room.ToJObject();
			json["member_count"] = room.MemberCount;
			return new LobbyRoomInfo(json);
		}

		/// <summary>
		/// Takes the lobby room as the lobby last reported it: the room's owner and counts, and
		/// its members, each added, changed or removed once. Nothing is taken once the lobby's
		/// updates were stopped.
		/// </summary>
		public void DispatchAnubisLobbyUpdatedEvent(Room room)
		{
			if (room == null || lobbyUpdatesStopped)
				return;

			var roomInfo = CreateLobbyInfo(room);
			if (CurrentLobbyRoomInfo == null || CurrentLobbyRoomInfo.RoomId != roomInfo.RoomId)
			{
				CurrentLobbyRoomInfo = roomInfo;
				LobbyRoomChanged?.Invoke(this, CurrentLobbyRoomInfo);
			}
			else if (CurrentLobbyRoomInfo.UpdateInfo(roomInfo))
			{
				LobbyRoomChanged?.Invoke(this, CurrentLobbyRoomInfo);
			}

			var present = new HashSet<string>();
			foreach (var member in room.Members)
			{
				var info = new LobbyPlayerInfo(member.ToJObject());
				string key = (string)info.PlayerCredential;
				present.Add(key);
				if (lobbyPlayers.TryGetValue(key, out var known))
				{
					if (known.UpdateInfo(info))
						LobbyPlayerChanged?.Invoke(this, known);
				}
				else
				{
					lobbyPlayers[key] = info;
					LobbyPlayerAdded?.Invoke(this, info);
				}
			}
			foreach (var key in lobbyPlayers.Keys.Where(x => !present.Contains(x)).ToList())
			{
				var removed = lobbyPlayers[key];
				lobbyPlayers.Remove(key);
				LobbyPlayerRemoved?.Invoke(this, removed.PlayerCredential);
			}

			// A MOBA match is found in its room: once the room is full, its players ready up, then
			// the match's champion selection loads and they pick their champions.
			if (room.GameMode() == GameMode.MOBA && !IsCustomLobby(room))
			{
				if (CurrentLobbyState == MultiplayerLobbyState.SearchingForMatch && room.Full)
					CurrentLobbyState = MultiplayerLobbyState.MatchFoundRoomBeingCreated;
				else if (CurrentLobbyState == MultiplayerLobbyState.MatchFoundRoomBeingCreated && lobbyPlayers.Values.All(x => IsReadyChecked(x.LobbyState)))
					CurrentLobbyState = MultiplayerLobbyState.MatchLoading;
				else if (CurrentLobbyState == MultiplayerLobbyState.MatchLoading)
					CurrentLobbyState = MultiplayerLobbyState.ChampionSelection;
			}
			OnLobbyInfoUpdated?.Invoke(this, CreateLobbyUpdate(room));
		}

		static bool IsCustomLobby(Room room) => room.GetAttributeOrDefault<bool>("_useMobaCustomLobby");

		// A player who answered the ready check (a bot comes checked).
		static bool IsReadyChecked(UserLobbyState state) => state == UserLobbyState.ReadyChecked || state == UserLobbyState.Ready || state == UserLobbyState.ChampionSelected;

		/// <summary>
		/// The lobby's news as the lobby screens read them: the room, its owner and capacity, the
		/// lobby's state, the room's time (a room not launched by its launch timeout is closed by
		/// the lobby) and its players and bots by team (each with its order in the team, level,
		/// confirmed pick, champion and avatar). A custom lobby's players keep the team they are
		/// in; a MOBA match's go in the order they joined to the team with fewer players, as its
		/// game server places the players that came without a party.
		/// </summary>
		public JObject CreateLobbyUpdate(Room room)
		{
			DateTime now = DateTime.UtcNow;
			DateTime created = DateTime.TryParse(room.Created, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var date) ? date : now;
			bool shareOut = room.GameMode() == GameMode.MOBA && !IsCustomLobby(room);
			var teams = new[] { new JArray(), new JArray() };
			var players = room.Members.Select(x => (id: (string)x.FedId, player: x.ToJObject()));
			if (room.HasAttribute(Ixtarex.OnlinePlatform.Attribute.BOTS))
				players = players.Concat(((Json.LoadObject(room[Ixtarex.OnlinePlatform.Attribute.BOTS].ToString())["bots"] as JArray)?.OfType<JObject>()
					?? Enumerable.Empty<JObject>()).Select(x => (id: x.SafeGetString("fed_id"), player: x)));
			foreach (var (id, player) in players)
			{
				string team = shareOut ? (teams[0].Count <= teams[1].Count ? "Player" : "Enemy") : player.SafeGetString("team");
				JArray members = team == "Enemy" ? teams[1] : teams[0];
				Enum.TryParse(player.SafeGetString("lobbyState"), out UserLobbyState state);
				members.Add(new JObject
				{
					["id"] = id,
					["orderId"] = members.Count,
					["name"] = player.SafeGetString("name"),
					["level"] = player["level"].IsNullOrEmpty() ? 1 : player["level"].ToInt32(),
					["team"] = team,
					["isReadyConfirmed"] = state == UserLobbyState.ChampionSelected,
					["isChampionSelected"] = !player["selectedHeroId"].IsNullOrEmpty(),
					["avatarHeroId"] = player["avatarHeroId"],
					["selectedHeroId"] = player["selectedHeroId"],
					["selectedHeroLevel"] = player["selectedHeroLevel"],
					["selectedHeroStar"] = player["selectedHeroStar"],
				});
			}
			return new JObject
			{
				["roomId"] = room.Id,
				["ownerId"] = (string)room.Owner?.FedId,
				["ownerName"] = room.Owner?.Name,
				["capacity"] = room.Capacity,
				["lobbyState"] = CurrentLobbyState.ToString(),
				["expectedLobbyTime"] = TimeSpan.FromSeconds(room.LaunchTimeout),
				["currentStateEndTime"] = created.AddSeconds(room.LaunchTimeout),
				["serverTime"] = now,
				["inLobbySince"] = (int)(now - created).TotalSeconds,
				["players"] = new JArray(teams[0], teams[1]),
			};
		}

		/// <summary>
		/// Stops taking the lobby's updates, e.g. once the match loads.
		/// </summary>
		public void StopUpdateLobby()
		{
			lobbyUpdatesStopped = true;
		}

		/// <summary>
		/// Ends the search: the lobby goes back to None, its room and players are dropped and
		/// listeners hear of the cancellation of a search under way (the stop that a listener
		/// makes on hearing it finds none, and ends there).
		/// </summary>
		public void CancelMatchmaking(bool isUserAction = false)
		{
			bool searching = CurrentLobbyState != MultiplayerLobbyState.None;
			MyLobbyState = UserLobbyState.Undefined;
			CurrentLobbyState = MultiplayerLobbyState.None;
			ClearLobby();
			if (searching)
				MatchmakingCancelled?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Checks the champion that the player picked against the lobby room: an error without a
		/// room or a pick, a duplicate when a teammate picked the same champion.
		/// </summary>
		public Task<ChampionSelectionState> ConfirmChampionSelection(ClientLink link, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			var room = link?.Room;
			var me = room?.GetMember(link.Settings.RoomUser?.FedId ?? default(Credential));
			string hero = me?.GetAttributeOrDefault<string>("selectedHeroId");
			if (me == null || string.IsNullOrEmpty(hero))
				return Task.FromResult(ChampionSelectionState.Error);

			string team = me.GetAttributeOrDefault<string>("teamName");
			bool duplicate = room.Members.Any(x => (string)x.FedId != (string)me.FedId
				&& x.GetAttributeOrDefault<string>("teamName") == team
				&& x.GetAttributeOrDefault<string>("selectedHeroId") == hero);
			return Task.FromResult(duplicate ? ChampionSelectionState.Duplicate : ChampionSelectionState.Valid);
		}

		/// <summary>
		/// The game's search asks for a room of its mode and difficulty; the game's own arguments
		/// (those named with "_": mode, difficulty, lobby, co-op preset, debug level, ...) become
		/// the attributes of a room that the search opens.
		/// </summary>
		protected override async Task<AutomatchSettings> MakeAutomatchSettings(Session session, Room teamRoom, JObject args, CancellationToken ct)
		{
			var settings = await base.MakeAutomatchSettings(session, teamRoom, args, ct);
			foreach (var key in new[] { "_gameMode", "_difficulty" })
			{
				if (!args[key].IsNullOrEmpty())
					settings.Filters[key] = args[key].ToString();
			}
			var gameArgs = args.Properties().Where(x => x.Name.StartsWith("_") && x.Name != "_teamAutomatch").ToList();
			if (settings.DefaultRoomArgs == null && gameArgs.Count > 0)
			{
				var roomArgs = new JObject();
				foreach (var filter in settings.Filters.Where(x => x.Value is string))
					roomArgs[filter.Key] = (string)filter.Value;
				foreach (var arg in gameArgs)
					roomArgs[arg.Name] = arg.Value;
				settings.DefaultRoomArgs = roomArgs;
			}
			return settings;
		}

		private void ClearLobby()
		{
			CurrentLobbyRoomInfo = null;
			lobbyPlayers.Clear();
		}

		/// <summary>
		/// Answers a group play invitation for the client's team room through the client's
		/// messages.
		/// </summary>
		public Task SendGroupPlayInvitationAnswer(Credential from, Credential recipient, int answerType)
		{
			var client = World.GameClient();
			return client.SendInviteMessage(recipient, from, (GameClientComponent.GroupInviteFriendStatus)answerType, client.GameplayServerLink?.TeamRoom?.Id);
		}
	}
}
