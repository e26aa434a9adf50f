using System;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character of a fight (champion, minion, creep, boss, building): its identity, faction,
	/// health, buffs and stats, and what can target it.
	/// </summary>
	[Component("Game Specific/Character")]
	public partial class CharacterComponent : Component, ITargetable, IDamageable
	{
		public enum CharClass
		{
			NONE,
			TANK,
			MAGE,
			RANGED,
			ASSASSIN,
			MELEE,
			SUPPORT,
			GUILD,
			Ally,
			Powerup,
			UNDEFINED,
			Unknown = UNDEFINED,
			MAX,
			Neutral = MAX,
		}

		/// <summary>
		/// A death that counts for the progression of a match (a tower, a boss, a champion).
		/// </summary>
		public class TrackProgressionDeathEventArgs : EventArgs
		{
			public TrackProgressionDeathEventArgs(DamageReceivedEventArgs damage, HealthComponent health, Time time)
			{
				Damage = damage;
				Health = health;
				Time = time;
			}

			public DamageReceivedEventArgs Damage { get; private set; }

			public HealthComponent Health { get; private set; }

			public Time Time { get; private set; }

			// The names the match's tracking reads the same values under.
			public DamageReceivedEventArgs Attacker => Damage;

			public HealthComponent Killed => Health;
		}

		public string HeroID { get; set; }

		public Element Element { get; set; }

		public CharacterType CharacterType { get; set; }

		public CharacterSpawnInfo SpawnInfo { get; set; }

		public Stats Stats { get; set; } = new Stats();

		public FactionComponent Faction { get; private set; }

		public HealthComponent Health => GetComponent<HealthComponent>();

		public BuffComponent Buff => GetComponent<BuffComponent>();

		public BlackBoardComponent BlackBoard => GetComponent<BlackBoardComponent>();

		public TransformComponent Transform => GetComponent<TransformComponent>();

		internal IWakeUpTransmitter wakeUpTransmitter;

		public bool IsPlayer
		{
			get { return isPlayer; }
			set
			{
				if (isPlayer == value)
					return;
				isPlayer = value;
				OnPropertyChanged(nameof(IsPlayer));
			}
		}
		bool isPlayer;

		public bool IsChampion => CharacterType.HasFlag(CharacterType.Champion);

		public bool IsMinion => CharacterType.HasFlag(CharacterType.TeamMinion);

		public bool IsJungleCreep => (CharacterType & (CharacterType.NeutralCreep | CharacterType.NeutralBoss)) != 0;

		public bool IsBuilding => (CharacterType & (CharacterType.Building | CharacterType.MobaBuilding)) != 0;

		public bool IsDead => Health == null || !Health.Alive;

		public float HitBoxRadius { get; set; }

		public Vector3 HealthBarPositionOffset { get; set; }

		public Vector2 MoveInput { get; set; }

		public bool IsBeingMoved { get; set; }

		public bool IsBeingPulled { get; set; }

		public bool IsBeingPushed { get; set; }

		public bool IsInvisible { get; set; }

		public Angle HorizontalRotation { get; set; }

		/// <summary>
		/// Whether it may be picked as a target (spawners turn it off for untargetable ones).
		/// </summary>
		public bool CanBeSelected
		{
			get { return canBeSelected && !IsDead && !IsInvisible; }
			set { canBeSelected = value; }
		}
		bool canBeSelected = true;

		public event Action<Component, string> PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, propertyName);
		}

		public void SetFaction(FactionComponent faction)
		{
			if (Faction == faction)
				return;
			Faction?.RemoveCharacter(this);
			Faction = faction;
			faction?.AddCharacter(this);
			OnPropertyChanged(nameof(Faction));
			OnFactionChanged();
		}

		public void SetFactionWithName(string factionName)
		{
			SetFaction(World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(f => f.Name == factionName));
		}

		public void TeleportCharacter(Vector3 position, bool keepRotation)
		{
			if (Transform != null)
				Transform.Position = position;
			else
				GameObject.WorldPosition = position;
			// The animation's controller carries the character from frame to frame: it goes there too.
			MorphemeComponent morpheme = GetComponent<MorphemeComponent>();
			if (morpheme != null)
				morpheme.WorldPhysicControllerPos = position;
		}

		public void FaceCharacterInADirection(Vector3 direction)
		{
			Vector3 flat = new Vector3(direction.X, 0, direction.Z);
			if (flat.LengthSq > 0)
				GameObject.WorldRotation = Quaternion.LookRotation(flat);
		}

		public bool IsNearlyCircular() => true;

		public float GetRadius() => HitBoxRadius;

		public bool CanBeSelectedBy(CharacterComponent character, bool mustSee) => CanBeSelected && (!mustSee || character?.Faction == null || character.Faction.CanSee(this, false));
	}
}
