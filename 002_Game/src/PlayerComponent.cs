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
