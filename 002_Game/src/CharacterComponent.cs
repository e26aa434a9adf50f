using System;
using System.Collections.Generic;
using System.Linq;
using Game.Character;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Morpheme;

namespace Game
{
	/// <summary>
	/// A character of a fight (champion, minion, creep, boss, building): its identity, faction,
	/// health, buffs and stats, and what can target it.
	/// </summary>
	[Component("Game Specific/Character")]
	public partial class CharacterComponent : Component, ITargetable, IDamageable, IFactionVisible
	{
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

		public ShieldComponent Shield => GetComponent<ShieldComponent>();

		public DamageEndureComponent DamageEndure => GetComponent<DamageEndureComponent>();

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

		public bool IsMobaBuilding => (CharacterType & CharacterType.MobaBuilding) != 0;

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

		// The character's control: its states and what they let it do, its speed, the zones it stands
		// in, its lane progress and the flags that skills and spawners set on it.

		ApplicationRole applicationRole;

		internal CharacterStateMachine StateMachine { get; } = new CharacterStateMachine();

		public ApplicationRole ApplicationRole => applicationRole ?? (applicationRole = new ApplicationRole(World));

		CharacterInput input;

		public CharacterInput Input => input ?? (input = new CharacterInput(this));

		public CharacterForcedMovementComponent CharacterForcedMovement => GetComponent<CharacterForcedMovementComponent>();

		internal CharacterStateMachine StateFlags => StateMachine;

		public UpdateRateRegulator UpdateRateRegulator { get; } = new UpdateRateRegulator();

		public VisualCharacterLoaderComponent VisualCharacter => GameObject?.AllComponents.OfType<VisualCharacterLoaderComponent>().FirstOrDefault();

		/// <summary>
		/// The visual shown on the player's own character (its marker), when it has one.
		/// </summary>
		public GameObject PlayerVisual { get; set; }

		/// <summary>
		/// Whether an AI drives the character (its own flag or behaviour trees on its controller).
		/// </summary>
		public bool HasAnyAI => HasAI || (AIController?.HasAI ?? false);

		public bool IsFollowingPath => FollowedPath != null && FollowedPath.Count > 0;

		public List<CharacterComponent> AlliedChampionsNearby { get; } = new List<CharacterComponent>();

		public List<CharacterComponent> EnemyChampionsNearby { get; } = new List<CharacterComponent>();

		/// <summary>
		/// A player's character that a human plays (no AI drives it).
		/// </summary>
		public bool IsControlledByHumanPlayer => IsPlayer && !HasAnyAI;

		public CharacterHidingFadeComponent CharacterHidingFade => GetComponent<CharacterHidingFadeComponent>();

		internal GameplayCharacterSFXComponent GameplayCharacterSFX => GameObject?.AllComponents.OfType<GameplayCharacterSFXComponent>().FirstOrDefault();

		public SkillManagerComponent SkillManager => GetComponent<SkillManagerComponent>();

		public AIControllerComponent AIController => GetComponent<AIControllerComponent>();

		public MorphemeComponent Morpheme => GetAnimator<MorphemeComponent>();

		public GameMorphemeAnimatorComponent Animator => GetAnimator<GameMorphemeAnimatorComponent>();

		/// <summary>
		/// Whether the character moves: alive, not locked and let by its state.
		/// </summary>
		public bool CanMove => !IsDead && !Locked && StateMachine.CanMove;

		public bool CanRotate => !IsDead && !Locked && StateMachine.CanRotate;

		// Whether the server's position may replace the character's own, or the character may
		// slide there (its current state decides).
		public bool CanOverridePosition => StateMachine.CanOverridePosition;

		public bool CanSlideToDestination => StateMachine.CanSlideToDestination;

		/// <summary>
		/// Whether skills (pulls, pushes) may move the character.
		/// </summary>
		public bool CanBeMoved { get; set; } = true;

		/// <summary>
		/// The target the player tapped (the auto attack goes for it first).
		/// </summary>
		public ITargetable TargetPickedByPlayer { get; set; }

		/// <summary>
		/// On the server: whether the human who plays the character is moving it.
		/// </summary>
		public bool HumanPlayerIsMoving { get; set; }

		/// <summary>
		/// Whether its skills' objects are made anew rather than taken from the pools (a respawn).
		/// </summary>
		public bool DisableSkillPooling { get; set; }

		/// <summary>
		/// How much a hit must push to knock the character back.
		/// </summary>
		public float DamageKnockbackResistance { get; set; }

		public bool Locked { get; set; }

		public bool ControlsOverridden { get; set; }

		public bool IsInTheAir { get; set; }

		public bool StaticCharacter { get; set; }

		public bool PVECharacter { get; set; }

		public bool HasAI { get; set; }

		public bool IsSpawned { get; set; }

		public GameObject spawnPoint;

		// The range in which the character notices enemies, as its spawner sets it (-1: the
		// spawner sets none).
		public float AggroRange { get; set; } = -1;

		public ITargetable TauntTarget { get; set; }

		public Time MOBAVisionRecoveryDuration { get; set; } = Time.FromSeconds(1f);

		public MinimapIconType MinimapIconType { get; set; }

		public HashSet<ZoneComponent> ZonesEntered { get; } = new HashSet<ZoneComponent>();

		public HashSet<ZoneComponent> HarmfulZonesEntered { get; } = new HashSet<ZoneComponent>();

		public int ClosestLaneSegmentIndex { get; set; }

		public Vector3 ClosestPointOnLaneSegment { get; set; }

		public float DistSqAlongLaneSegment { get; set; }

		/// <summary>
		/// The path the character follows (a lane), and its health when it started on it.
		/// </summary>
		public List<Vector3> FollowedPath { get; private set; }

		public float HealthAtPathStart { get; private set; }

		public float RealSpeed => GetRealSpeed(1f);

		HealthComponent deathSource;

		// The character's auto attack (the skill in its auto attack slot).

		internal AutoAttackSkillComponent AutoAttackSkill => GameObject?.AllComponents.OfType<AutoAttackSkillComponent>().FirstOrDefault();

		// The character's network synchronization.

		public CharacterSynchronizationComponent CharacterSynchronization => GetComponent<CharacterSynchronizationComponent>();

		// The level's MOBA synchronization that the character's state goes through.
		internal MOBASynchronizationComponent MultiplayerSynchronization => World.LevelComponents.GetComponent<MOBASynchronizationComponent>();

		/// <summary>
		/// The MOBA damage cheat of a developer, switched on and off.
		/// </summary>
		public bool MobaCheatDamageMultiplier { get; set; }

		/// <summary>
		/// Whether the player steers the character with the touch controls in a multiplayer match.
		/// </summary>
		public bool MultiplayerTouchControl { get; private set; }

		/// <summary>
		/// The gold the character picked up in the match (the MOBA's score screen shows it).
		/// </summary>
		public int NumberOfGoldDrops { get; set; }

		// Where the character stands on the level's grid, and the towers that cover it.

		internal GridComponent grid => World.GetGlobalComponent<GridComponent>();

		internal GridComponent.Cell Cell { get; set; }

		internal List<TowerComponent> EnemyTowersWithinRange { get; } = new List<TowerComponent>();

		internal List<TowerComponent> AlliedTowersWithinRange { get; } = new List<TowerComponent>();

		// The character as the grid and the fog of war see it: where it stands, the bush it hides
		// in, and whether this machine sees it; the beginner mode's stats and the player's activity
		// in a MOBA match.

		public Vector3 Position => GameObject.WorldPosition;

		/// <summary>
		/// The bush the character stands in (none outside the bushes); the grid keeps it.
		/// </summary>
		internal BushComponent Bush { get; set; }

		BushComponent IFactionVisible.Bush
		{
			get { return Bush; }
			set { Bush = value; }
		}

		GridComponent.Cell IFactionVisible.Cell
		{
			get { return Cell; }
			set { Cell = value; }
		}

		BeginnerModeStatModifier beginnerModeStatModifier;

		// What the character sees (its vision in the fog of war).

		internal VisibilityProviderComponent VisibilityProvider => GetComponent<VisibilityProviderComponent>();

		// The character's lane in a MOBA match: the lanes of its faction, and the one it walks.

		LaneComponent lane;

		/// <summary>
		/// The lane it walks; setting it moves the character from its old lane to the new one.
		/// </summary>
		public LaneComponent Lane
		{
			get { return lane; }
			set
			{
				if (lane == value)
					return;
				lane?.RemoveCharacter(this);
				lane = value;
				lane?.AddCharacter(this);
			}
		}

		// The wave spawn descriptor that spawned the character.

		public int SpawnDescriptorID { get; private set; } = -1;

		internal WaveSpawnDescriptor SpawnDescriptor => World.GetGlobalComponent<GameplayComponent>().WaveSpawnDescriptors.ElementAtOrDefault(SpawnDescriptorID);

		public event Action<Component, string> PropertyChanged;

		public event Action<PlayerComponent, FactionComponent> CharacterFactionChangedEvent;

		public event EventHandler<GameObject> CharacterAffectedEvent;

		/// <summary>
		/// Raised on the world when a character dies.
		/// </summary>
		public static readonly RoutedEvent<CharacterDeathEventArgs> CharacterDeathEvent = new RoutedEvent<CharacterDeathEventArgs>();

		/// <summary>
		/// Raised when a neutral boss (the MOBA's jungle boss) dies.
		/// </summary>
		public static event EventHandler<TrackProgressionDeathEventArgs> TrackJungleBossDeathEvent;

		// What the character did to others (the fight's battle report adds them up): damage and
		// heals that landed, damage that its shields took instead, buffs it put on and that ended.
		public event EventHandler<DamageDealtEventArgs> DamageDealtEvent;

		public event EventHandler<HealDealtEventArgs> HealDealtEvent;

		public event EventHandler<float> ShieldPreventDamageEvent;

		public event Action<CharacterComponent, BuffData> BuffAppliedByCharacterWasAddedEvent;

		public event Action<CharacterComponent, BuffData> BuffAppliedByCharacterWasRemovedEvent;

		public override void OnStart()
		{
			base.OnStart();
			deathSource = Health;
			if (deathSource != null)
				deathSource.DeathEvent += OnDeath;
			CreateStates();
		}

		public override void OnStop()
		{
			if (deathSource != null)
				deathSource.DeathEvent -= OnDeath;
			base.OnStop();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			StateMachine.Update(World.DeltaTime);
		}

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

		void OnFactionChanged()
		{
			CharacterFactionChangedEvent?.Invoke(GetComponent<PlayerComponent>(), Faction);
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

		public void RotateCharacter(Quaternion rotation)
		{
			if (Transform != null)
				Transform.Rotation = rotation;
			else
				GameObject.WorldRotation = rotation;
		}

		/// <summary>
		/// Turns the character to this angle around the up axis (from the world's front).
		/// </summary>
		public void RotateCharacterHorizontally(Angle angle)
		{
			RotateCharacter(Quaternion.FromAngleAxis(angle, Vector3.Up));
			HorizontalRotation = angle;
		}

		public void FaceCharacterInADirection(Vector3 direction)
		{
			Vector3 flat = new Vector3(direction.X, 0, direction.Z);
			if (flat.LengthSq > 0)
				GameObject.WorldRotation = Quaternion.LookRotation(flat);
		}

		public void FaceCharacterTowardAPosition(Vector3 position)
		{
			FaceCharacterInADirection(position - GameObject.WorldPosition);
		}

		public bool IsNearlyCircular() => true;

		public float GetRadius() => HitBoxRadius;

		public bool CanBeSelectedBy(CharacterComponent character, bool mustSee) => CanBeSelected && (!mustSee || character?.Faction == null || character.Faction.CanSee(this, false));

		public List<CharacterComponent> GetChampionsNearby(bool allies) => allies ? AlliedChampionsNearby : EnemyChampionsNearby;

		public bool HasEnemyNearby() => EnemyChampionsNearby.Count > 0;

		public bool IsAlly(CharacterComponent other) => Faction != null && Faction.IsAlly(other?.Faction);

		/// <summary>
		/// Tells the character's AI what to attack, and with which skill.
		/// </summary>
		public void RegisterTarget(SkillTarget target)
		{
			BlackBoardComponent blackBoard = BlackBoard;
			if (blackBoard == null)
				return;
			blackBoard.AddKnowledge(BlackBoardComponent.Keys.AttackTarget, new Target(target.Target));
			blackBoard.AddKnowledge(BlackBoardComponent.Keys.AttackSource, target.Skill?.SkillHudPosition ?? SkillComponent.SkillHudPositionId.Undefined);
		}

		/// <summary>
		/// Clears what the character's AI was told to attack.
		/// </summary>
		public void RemoveTarget()
		{
			BlackBoard?.RemoveKnowledge(BlackBoardComponent.Keys.AttackTarget);
			BlackBoard?.RemoveKnowledge(BlackBoardComponent.Keys.AttackSource);
		}

		/// <summary>
		/// Makes the auto attack go for the target.
		/// </summary>
		internal void PickNewTarget(CharacterComponent target)
		{
			AutoAttackSkillComponent autoAttack = AutoAttackSkill;
			if (autoAttack == null)
				return;
			autoAttack.AutoAttackTarget = target;
			autoAttack.PickTarget(target);
		}

		/// <summary>
		/// The first animator of the given kind on the character or its visual objects.
		/// </summary>
		public T GetAnimator<T>() where T : class => GameObject?.AllComponents.OfType<T>().FirstOrDefault();

		/// <summary>
		/// The move speed of the combat stats, times the factor.
		/// </summary>
		public float GetRealSpeed(float factor) => Stats.GetFinalStats().MoveSpeed * factor;

		/// <summary>
		/// The character played on this device (a player's character with no AI driving it).
		/// </summary>
		public bool IsControlledPlayer() => IsPlayer && !HasAI;

		/// <summary>
		/// Whether the player moves it now (with the stick, when the state lets player input in).
		/// </summary>
		public bool IsMovedByPlayer(bool checkState) => IsControlledPlayer() && !MoveInput.IsZero && (!checkState || StateMachine.CanUsePlayerMoveInput);

		public void EnableMultiplayerTouchControl(bool enable)
		{
			MultiplayerTouchControl = enable;
		}

		/// <summary>
		/// A skill of the source moved or changed the character.
		/// </summary>
		public void NotifyCharacterAffected(GameObject source)
		{
			CharacterAffectedEvent?.Invoke(this, source);
		}

		public void StartFollowPath(List<Vector3> path, float health)
		{
			FollowedPath = path;
			HealthAtPathStart = health;
		}

		/// <summary>
		/// Fills the state machine with the character's states, by priority.
		/// </summary>
		partial void CreateStates();

		// The character's states (they read their buffs from the game's tables).
		partial void CreateStates()
		{
			StateMachine.AddState(new DeadState(this));
			StateMachine.AddState(new FreezeStunnedState(this));
			StateMachine.AddState(new StunnedState(this));
			StateMachine.AddState(new AsleepState(this));
			StateMachine.AddState(new FearState(this));
			StateMachine.AddState(new ProvokedState(this));
			StateMachine.AddState(new PulledState(this));
			StateMachine.AddState(new PushedState(this));
			StateMachine.AddState(new ForcedMovementState(this));
			StateMachine.AddState(new RootedState(this));
			StateMachine.AddState(new SilencedState(this));
			StateMachine.AddState(new MOBAVisionRestrictedState(this));
			StateMachine.AddState(new LocomotionState(this, World.GetGlobalComponent<NavMeshComponent>(), World.GetGlobalComponent<AreaPermissionComponent>()));
			StateMachine.AddState(new DefaultState(this));
		}

		void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			World.RaiseEvent(CharacterDeathEvent, new CharacterDeathEventArgs { Character = this, Damage = e });
			TrackJungleBossDeath(sender as HealthComponent, e);
		}

		void TrackJungleBossDeath(HealthComponent health, DamageReceivedEventArgs damage)
		{
			if ((CharacterType & CharacterType.NeutralBoss) != 0)
				TrackJungleBossDeathEvent?.Invoke(this, new TrackProgressionDeathEventArgs(damage, health, World.TotalTime));
		}

		internal void NotifyDamageDealt(DamageDealtEventArgs e) => DamageDealtEvent?.Invoke(this, e);

		internal void NotifyHealDealt(HealDealtEventArgs e) => HealDealtEvent?.Invoke(this, e);

		internal void NotifyBuffApplied(BuffData buff, bool added)
		{
			if (added)
				BuffAppliedByCharacterWasAddedEvent?.Invoke(this, buff);
			else
				BuffAppliedByCharacterWasRemovedEvent?.Invoke(this, buff);
		}

		/// <summary>
		/// A character whose state comes from the server is seen as long as the server sends it;
		/// any other is seen.
		/// </summary>
		public bool IsLocallyVisible()
		{
			return CharacterSynchronization?.IsLocallyVisible() ?? true;
		}

		/// <summary>
		/// In a MOBA match of the beginner mode, the character's stats take the mode's factor of
		/// its side: the player's side, the enemies' or the neutrals'. Applied once.
		/// </summary>
		public void ApplyMobaBeginnerModeStatModifier()
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			if (multiplayer == null || !multiplayer.IsInBeginnerMode || beginnerModeStatModifier != null)
				return;
			float factor;
			if (Faction == null || Faction.Neutral)
				factor = multiplayer.BeginnerModeNeutralStatModifier;
			else if (Faction.IsAllyWithPlayer())
				factor = multiplayer.BeginnerModeAllyStatModifier;
			else
				factor = multiplayer.BeginnerModeEnemyStatModifier;
			beginnerModeStatModifier = new BeginnerModeStatModifier { Factor = factor };
			Stats.AddStatModifier(CalculatedStatLevel.Combat, beginnerModeStatModifier);
		}

		/// <summary>
		/// The human player who controls the character did something: the player counts as
		/// active again.
		/// </summary>
		public void ResetPlayerAFKActivity(RemoteSource source)
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			PlayerComponent player = multiplayer?.Players.FirstOrDefault(p => p.CharacterObject == GameObject);
			player?.InitPlayerActivityFlag();
		}

		public LaneComponent GetLane() => Lane;

		/// <summary>
		/// The lanes of the character's faction.
		/// </summary>
		public IEnumerable<LaneComponent> FindLanes()
		{
			return World.EnumerateActiveComponents<LaneComponent>().Where(l => l.Factions.Contains(Faction));
		}

		/// <summary>
		/// Joins the lane of its faction that passes closest to it.
		/// </summary>
		public void FindBestLane()
		{
			Lane = FindLanes().OrderBy(l => l.GetDistSq(GameObject.WorldPosition)).FirstOrDefault();
		}

		/// <summary>
		/// Records the level's spawn descriptor (by its index) the character comes from.
		/// </summary>
		public void ApplySpawnData(int spawnDescriptorID)
		{
			SpawnDescriptorID = spawnDescriptorID;
		}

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

		/// <summary>
		/// Scales the main stats (health, attack, defense) by one factor in the fight.
		/// </summary>
		class BeginnerModeStatModifier : IStatModifier
		{
			public event EventHandler StatModifierChanged;

			public float Factor;

			public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
			{
				Dictionary<Stats.Type, StatValue> values = new Dictionary<Stats.Type, StatValue>();
				if (statLevel == CalculatedStatLevel.Combat)
				{
					foreach (Stats.Type type in new[] { Stats.Type.Health, Stats.Type.Attack, Stats.Type.Defense })
						values[type] = new StatValue { Type = type, Percent = Factor - 1f };
				}
				return values;
			}
		}
	}
}
