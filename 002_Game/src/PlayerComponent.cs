using System;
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
	public partial class PlayerComponent : Component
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

		/// <summary>
		/// A human player's connection came (back) or went away.
		/// </summary>
		public event EventHandler HumanPlayerConnectionStatusChangedEvent;

		public void ToogleAutoMode()
		{
			IsAutoMode = !IsAutoMode;
		}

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
	}
}
