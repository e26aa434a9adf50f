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
	/// The character's control: its states and what they let it do, its speed, the zones it stands
	/// in, its lane progress and the flags that skills and spawners set on it.
	/// </summary>
	public partial class CharacterComponent
	{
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

		public void RotateCharacter(Quaternion rotation)
		{
			if (Transform != null)
				Transform.Rotation = rotation;
			else
				GameObject.WorldRotation = rotation;
		}

		public List<CharacterComponent> AlliedChampionsNearby { get; } = new List<CharacterComponent>();

		public List<CharacterComponent> EnemyChampionsNearby { get; } = new List<CharacterComponent>();

		public List<CharacterComponent> GetChampionsNearby(bool allies) => allies ? AlliedChampionsNearby : EnemyChampionsNearby;

		/// <summary>
		/// A player's character that a human plays (no AI drives it).
		/// </summary>
		public bool IsControlledByHumanPlayer => IsPlayer && !HasAnyAI;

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

		public CharacterHidingFadeComponent CharacterHidingFade => GetComponent<CharacterHidingFadeComponent>();

		internal GameplayCharacterSFXComponent GameplayCharacterSFX => GameObject?.AllComponents.OfType<GameplayCharacterSFXComponent>().FirstOrDefault();

		public SkillManagerComponent SkillManager => GetComponent<SkillManagerComponent>();

		public AIControllerComponent AIController => GetComponent<AIControllerComponent>();

		public MorphemeComponent Morpheme => GetAnimator<MorphemeComponent>();

		public GameMorphemeAnimatorComponent Animator => GetAnimator<GameMorphemeAnimatorComponent>();

		/// <summary>
		/// The first animator of the given kind on the character or its visual objects.
		/// </summary>
		public T GetAnimator<T>() where T : class => GameObject?.AllComponents.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Whether the character moves: alive, not locked and let by its state.
		/// </summary>
		public bool CanMove => !IsDead && !Locked && StateMachine.CanMove;

		public bool CanRotate => !IsDead && !Locked && StateMachine.CanRotate;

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

		public event Action<PlayerComponent, FactionComponent> CharacterFactionChangedEvent;

		public event EventHandler<GameObject> CharacterAffectedEvent;

		/// <summary>
		/// The move speed of the combat stats, times the factor.
		/// </summary>
		public float GetRealSpeed(float factor) => Stats.GetFinalStats().MoveSpeed * factor;

		public float RealSpeed => GetRealSpeed(1f);

		/// <summary>
		/// The character played on this device (a player's character with no AI driving it).
		/// </summary>
		public bool IsControlledPlayer() => IsPlayer && !HasAI;

		/// <summary>
		/// Whether the player moves it now (with the stick, when the state lets player input in).
		/// </summary>
		public bool IsMovedByPlayer(bool checkState) => IsControlledPlayer() && !MoveInput.IsZero && (!checkState || StateMachine.CanUsePlayerMoveInput);

		public void FaceCharacterTowardAPosition(Vector3 position)
		{
			FaceCharacterInADirection(position - GameObject.WorldPosition);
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

		void OnFactionChanged()
		{
			CharacterFactionChangedEvent?.Invoke(GetComponent<PlayerComponent>(), Faction);
		}

		/// <summary>
		/// Fills the state machine with the character's states, by priority.
		/// </summary>
		partial void CreateStates();

		/// <summary>
		/// Raised on the world when a character dies.
		/// </summary>
		public static readonly RoutedEvent<CharacterDeathEventArgs> CharacterDeathEvent = new RoutedEvent<CharacterDeathEventArgs>();

		HealthComponent deathSource;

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

		void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			World.RaiseEvent(CharacterDeathEvent, new CharacterDeathEventArgs { Character = this, Damage = e });
			TrackJungleBossDeath(sender as HealthComponent, e);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			StateMachine.Update(World.DeltaTime);
		}
	}
}
