using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// A player of a multiplayer match (human or bot): the hero chosen, the character played,
	/// the faction, the progression and the score. The world hears of its creation and
	/// destruction.
	/// </summary>
	[Component("Game Specific/Multiplayer/Player")]
	public class PlayerComponent : Component
	{
		public static readonly RoutedEvent<PlayerEventArgs> PlayerCreationEvent = new RoutedEvent<PlayerEventArgs>();

		public static readonly RoutedEvent<PlayerEventArgs> PlayerDestructionEvent = new RoutedEvent<PlayerEventArgs>();

		GameObject characterObject;

		public Credential FedId { get; set; }

		public Connection Connection { get; set; }

		public bool IsBot { get; set; }

		public bool IsLocalPlayer { get; set; }

		public string PlayerName { get; set; }

		public string PlayerDisplayName => PlayerName;

		public string AvatarHeroId { get; set; }

		public int EloScore { get; set; }

		public bool IsProfileReleaseFromTS { get; set; }

		public UserLobbyState UserCurrentLobbyState { get; set; }

		public PlayerState State { get; set; }

		public string SelectedHeroId { get; set; }

		public int SelectedHeroStar { get; set; }

		public int SelectedHeroLevel { get; set; }

		public int UniqueID { get; set; }

		public FactionComponent Faction { get; set; }

		public int Level { get; set; } = 1;

		public int XP { get; set; }

		public int Kills { get; set; }

		public int Deaths { get; set; }

		public int Assists { get; set; }

		// The characters the player revived (co-op).
		public int Revives { get; set; }

		/// <summary>
		/// The object of the character the player plays; setting it tells CharacterChangedEvent.
		/// </summary>
		public GameObject CharacterObject
		{
			get { return characterObject; }
			set
			{
				if (characterObject == value)
					return;
				characterObject = value;
				CharacterChangedEvent?.Invoke(this, value);
			}
		}

		public CharacterComponent Character => characterObject?.GetComponent<CharacterComponent>();

		/// <summary>
		/// The profile of a human player (none for a bot).
		/// </summary>
		public PlayerProfileComponent Profile { get; set; }

		/// <summary>
		/// The id of the team room the player came from, with the size of that team.
		/// </summary>
		public string TeamRoomId { get; set; }

		public int TeamPlayerCount { get; set; }

		/// <summary>
		/// The player's numeric id in the match, as text.
		/// </summary>
		public string UniqueUserID { get; set; }

		public bool IsAutoMode { get; private set; }

		public PlayerActivityState ActivityState { get; set; } = PlayerActivityState.Active;

		/// <summary>
		/// How many times in a row the player was found idle.
		/// </summary>
		public int PlayerStateIdleCount { get; set; }

		/// <summary>
		/// The part of its level's XP the MOBA player has earned (XP counts within the level):
		/// 0 at the last level or with no MOBA levels.
		/// </summary>
		public float XPRatioToNextLevel
		{
			get
			{
				MOBADataComponent moba = World.GetGlobalComponent<MOBADataComponent>();
				if (moba == null || Level < 1 || Level >= moba.MaxLevel)
					return 0f;
				int needed = moba.Levels[Level - 1].XPForNextLevel;
				return needed > 0 ? (float)XP / needed : 0f;
			}
		}

		/// <summary>
		/// The MOBA level from which each skill slot may be used (the level's design sets it; a
		/// slot it does not name is free from the first level).
		/// </summary>
		public Dictionary<SkillComponent.SkillHudPositionId, int> MOBAMinimumLevelToEnableSkills { get; set; } = new Dictionary<SkillComponent.SkillHudPositionId, int>();

		// The player's result in a MOBA match: its score, whether it was its side's best player, and
		// the leaderboard of the MOBA event its rating is posted to.

		/// <summary>
		/// The match's best player of its side (set when the match ends).
		/// </summary>
		public bool MVP { get; set; }

		/// <summary>
		/// The player's takedowns in the match: kills and assists.
		/// </summary>
		public int Score => Kills + Assists;

		/// <summary>
		/// The leaderboard of the current MOBA event (none without a profile).
		/// </summary>
		public string LeaderboardId => Profile?.GetCurrentLeaderboardId(PlayerProfileComponent.EventType.Moba) ?? string.Empty;

		/// <summary>
		/// A human player's rating is posted once the profile is in the MOBA event's group and the
		/// event has a leaderboard.
		/// </summary>
		public bool IsLeaderboardEnable => !IsBot && Profile != null && Profile.IsInMobaGroup && !string.IsNullOrEmpty(LeaderboardId);

		/// <summary>
		/// A human player's connection came (back) or went away.
		/// </summary>
		public event EventHandler HumanPlayerConnectionStatusChangedEvent;

		public event EventHandler<GameObject> CharacterChangedEvent;

		protected override void OnCreate()
		{
			base.OnCreate();
			World.RaiseEvent(PlayerCreationEvent, new PlayerEventArgs { Player = this });
		}

		protected override void OnDestroy()
		{
			World?.RaiseEvent(PlayerDestructionEvent, new PlayerEventArgs { Player = this });
			base.OnDestroy();
		}

		/// <summary>
		/// A human player joining (again) over the connection; a joining player comes with its
		/// profile.
		/// </summary>
		public void InitHumanPlayer(Credential fedId, PlayerProfileComponent profile, GameMode gameMode, Connection connection, bool isNewPlayer)
		{
			FedId = fedId;
			Profile = profile;
			Connection = connection;
			IsBot = false;
			HumanPlayerConnectionStatusChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public void InitBotPlayer()
		{
			IsBot = true;
			Profile = null;
			Connection = null;
		}

		/// <summary>
		/// The player counts as active again.
		/// </summary>
		public void InitPlayerActivityFlag()
		{
			ActivityState = PlayerActivityState.Active;
			PlayerStateIdleCount = 0;
		}

		public bool IsPlayerWasInative()
		{
			return (ActivityState & (PlayerActivityState.IdleStates | PlayerActivityState.Inactive)) != 0;
		}

		/// <summary>
		/// The player's connection closed during the match: a bot plays the player's character
		/// from now on.
		/// </summary>
		public void ReplacePlayerByBot()
		{
			IsBot = true;
			Connection = null;
		}

		/// <summary>
		/// The player's connection is gone; a seat about to be used (the match starting) is kept
		/// as disconnected, otherwise the player is inactive as well.
		/// </summary>
		public void DisconnectPlayer(bool keepSeat)
		{
			State = PlayerState.Disconnected;
			if (!keepSeat)
				ActivityState = PlayerActivityState.Inactive;
			HumanPlayerConnectionStatusChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public void ToogleAutoMode()
		{
			IsAutoMode = !IsAutoMode;
		}
	}
}
