using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill of a character: it is triggered when it is ready, applies, then cools down for
	/// Cooldown seconds before it can be triggered again. Its owner is the character's object.
	/// </summary>
	[Component("Game Specific/Skill")]
	public class SkillComponent : Component, ITargetSelectorOwner
	{
		Time cooldownTimer;

		// The skill's targets (which characters its selectors may pick), its delayed steps, its
		// animation through the owner's animator, and the AI's approach (closing range, circling).

		readonly List<SkillDelayedCall> delayedCalls = new List<SkillDelayedCall>();

		Util.ApplicationRole applicationRole;

		readonly Stack<string> profilingEvents = new Stack<string>();

		// The skill's own target filters, its action and animation steps as its subclasses drive
		// them, the player's aiming of it, the enemies near its owner, and the time a client waits
		// for the server to start a skill it asked for.

		/// <summary>
		/// Which targets the skill picks now (the defaults, unless a subclass narrows them).
		/// </summary>
		protected TargetFilters targetFilters = TargetFilters.Default;

		/// <summary>
		/// When the client last asked the server to trigger the skill (none once it started).
		/// </summary>
		protected DateTime triggeredSkillTime;

		public SkillHudPositionId SkillHudPosition { get; set; }

		public Type SkillType { get; set; }

		public SkillTargetType TargetType { get; set; }

		public SkillState SkillCurrentState { get; set; }

		/// <summary>
		/// The character's object the skill belongs to (the skill's parent when none is set).
		/// </summary>
		public GameObject SkillOwner
		{
			get { return skillOwner ?? GameObject?.Parent; }
			set { skillOwner = value; }
		}
		GameObject skillOwner;

		/// <summary>
		/// The index of the animation the skill plays this time.
		/// </summary>
		public int CurrentSkillAnimation { get; set; }

		public virtual float Range { get; set; }

		public virtual float Cooldown { get; set; }

		public bool IsSelected { get; private set; }

		public GameRandom Random { get; private set; } = new GameRandom();

		protected virtual bool CanHaveDifferentAnimationType => true;

		/// <summary>
		/// Lets the skill be used in states that block skills (stun, silence, fear, taunt).
		/// </summary>
		public bool ForceCanUseSkill { get; set; }

		/// <summary>
		/// How far inside its range the AI brings the owner before it uses the skill.
		/// </summary>
		public float ClosingRange { get; set; }

		/// <summary>
		/// The distance at which the AI circles around its target while the skill applies (none
		/// when zero).
		/// </summary>
		public float CirclingRadius { get; set; }

		public CirclingDirection Circling { get; private set; }

		public CharacterComponent Character => SkillOwner?.GetComponent<CharacterComponent>();

		/// <summary>
		/// The skill's character (as the skills' code names it).
		/// </summary>
		protected CharacterComponent charComp => Character;

		protected Util.ApplicationRole ApplicationRole => applicationRole ?? (applicationRole = new Util.ApplicationRole(World));

		/// <summary>
		/// The player's aiming of the character's skills, when the character has it.
		/// </summary>
		protected SkillTargetingComponent skillTargeting => SkillOwner?.AllComponents.OfType<SkillTargetingComponent>().FirstOrDefault();

		public GameMorphemeAnimatorComponent Animator => Character?.Animator;

		public bool IsSkillAnimationPlaying => Animator?.SkillAnimator?.IsSkillAnimationPlaying(this) ?? false;

		/// <summary>
		/// Whether another skill may cut this one while it applies.
		/// </summary>
		public bool SkillCanBeInterrupted { get; set; }

		/// <summary>
		/// Set while the skill has started and its animation has not begun yet.
		/// </summary>
		public bool WaitingForSkillAnimationToStart { get; set; }

		/// <summary>
		/// Pulls and pushes do not break the skill's animation.
		/// </summary>
		public bool ShouldResistToPushAndPull { get; set; }

		/// <summary>
		/// The skill moves its owner, who is in the forced movement state while it applies.
		/// </summary>
		public bool UseForcedMovementState { get; set; }

		/// <summary>
		/// The AI's weight for the skill instead of its own (none when negative).
		/// </summary>
		public float WeightOverride { get; set; } = -1f;

		public int SkillUpLevel { get; set; }

		public bool IsSkillLocked { get; set; }

		GameObject ITargetSelectorOwner.OwnerObject => SkillOwner;

		public TargetFilters UsedTargetFilters => targetFilters;

		/// <summary>
		/// The milliseconds between the client's last request and the skill's start.
		/// </summary>
		public double LastTriggeredSkilllatency { get; private set; }

		// What the HUD's skill buttons show of a skill: its id and icon, its cooldown's part still to
		// run, its charges, its channeling and multicast delays, and whether it is used, queued or
		// blocked.

		public string SkillID { get; set; }

		public string IconPath { get; set; }

		// A skill that the player aims (the button is dragged to a direction).
		public bool IsDirectionalSkill { get; set; }

		// Blocked for now (silenced, stunned), else ready when its cooldown allows.
		public bool IsSkillBlocked { get; set; }

		// Waiting to start once the skill under way ends.
		public bool IsQueued { get; set; }

		public bool IsSkillInUse => SkillCurrentState == SkillState.SkillApplying;

		public float EffectiveCooldown => Cooldown;

		public float CooldownRemainingTimeRatio => SkillCurrentState == SkillState.SkillInCooldown && Cooldown > 0f ? cooldownTimer.Seconds / Cooldown : 0f;

		// The charges a skill holds at most, and those it holds now.
		public int ChargeCount { get; set; }

		public int CurrentChargeCount { get; set; }

		// The parts still to come of the skill's channeling and of the delay between its casts.
		public float ChannelingRemainingTimeRatio { get; set; }

		public float MulticastDelayRemainingTimeRatio { get; set; }

		public event EventHandler<SkillTriggerEventArgs> OnSkillActivation;

		public event EventHandler<SkillTriggerEventArgs> OnAutoAttackSkillActivation;

		public event EventHandler<SkillTriggerWithAreaEventArgs> OnSkillActivationWithArea;

		public event EventHandler<SkillTriggerWithTargetEventArgs> OnSkillActivationWithTarget;

		public event EventHandler OnStartSkill;

		/// <summary>
		/// The skill's target was chosen (or cleared, with none).
		/// </summary>
		public event EventHandler<TargetPickedEventArgs> OnTargetPicked;

		public event EventHandler<SkillFinishedEventArgs> OnSkillFinished;

		public override void OnUpdate()
		{
			base.OnUpdate();
			UpdateDelayedCalls(World.DeltaTime);
			if (SkillCurrentState != SkillState.SkillInCooldown)
				return;
			cooldownTimer -= World.DeltaTime;
			if (cooldownTimer <= Time.Zero)
				ResetSkill();
		}

		public bool IsAutoAttack() => SkillHudPosition == SkillHudPositionId.Auto;

		public float GetRange() => Range;

		/// <summary>
		/// Whether the target's hit circle comes within range of the owner, on the ground.
		/// </summary>
		public bool IsInRange(float range, ITargetable target)
		{
			if (target?.GameObject == null || SkillOwner == null)
				return false;
			Vector3 offset = target.GameObject.WorldPosition - SkillOwner.WorldPosition;
			float distance = new Vector2(offset.X, offset.Z).Length - target.GetRadius();
			return distance <= range;
		}

		public virtual bool CanTriggerSkill(bool isPlayerSelection) => SkillCurrentState == SkillState.Ready;

		public virtual void SelectSkill(bool select, bool isPlayerSelection)
		{
			IsSelected = select;
		}

		public bool TriggerSkill(ITargetable target, bool isPlayerSelection)
		{
			if (!CanTriggerSkill(isPlayerSelection))
				return false;
			StartSkill(Random.Next(0, int.MaxValue));
			SkillTriggerWithTargetEventArgs args = new SkillTriggerWithTargetEventArgs { GameObject = target?.GameObject, Target = target?.GameObject };
			if (IsAutoAttack())
				OnAutoAttackSkillActivation?.Invoke(this, args);
			OnSkillActivationWithTarget?.Invoke(this, args);
			return true;
		}

		public bool TriggerSkill(ITargetable target, Vector3 position, Vector3 direction, bool isPlayerSelection)
		{
			if (!CanTriggerSkill(isPlayerSelection))
				return false;
			StartSkill(Random.Next(0, int.MaxValue));
			OnSkillActivationWithArea?.Invoke(this, new SkillTriggerWithAreaEventArgs { GameObject = target?.GameObject, Position = position, Direction = direction });
			return true;
		}

		public virtual void StartSkill(int rngSeed)
		{
			Random = new GameRandom(rngSeed);
			MeasureTriggeredSkillLatency();
			SkillCurrentState = SkillState.SkillApplying;
			UpdateEnabled();
			OnStartSkill?.Invoke(this, EventArgs.Empty);
			OnSkillActivation?.Invoke(this, new SkillTriggerEventArgs { GameObject = SkillOwner });
		}

		void MeasureTriggeredSkillLatency()
		{
			if (triggeredSkillTime == default(DateTime))
				return;
			LastTriggeredSkilllatency = (DateTime.UtcNow - triggeredSkillTime).TotalMilliseconds;
			triggeredSkillTime = default(DateTime);
		}

		/// <summary>
		/// The skill has applied: its cooldown starts.
		/// </summary>
		public void FinishSkill()
		{
			cooldownTimer = Time.FromSeconds(Cooldown);
			InterruptDelayedCalls();
			SkillCurrentState = cooldownTimer > Time.Zero ? SkillState.SkillInCooldown : SkillState.Ready;
			UpdateEnabled();
			OnSkillFinished?.Invoke(this, new SkillFinishedEventArgs { Skill = this });
		}

		public virtual void ResetSkill()
		{
			cooldownTimer = Time.Zero;
			InterruptDelayedCalls();
			SkillCurrentState = SkillState.Ready;
			UpdateEnabled();
		}

		/// <summary>
		/// Sets the time left in the cooldown (in seconds), or adds to it; a skill that is not in
		/// its cooldown starts it when asked to.
		/// </summary>
		public void ModifyCooldownTimer(float seconds, bool set, bool startCooldown)
		{
			if (SkillCurrentState != SkillState.SkillInCooldown)
			{
				if (!startCooldown)
					return;
				SkillCurrentState = SkillState.SkillInCooldown;
				cooldownTimer = Time.Zero;
			}
			cooldownTimer = set ? Time.FromSeconds(seconds) : cooldownTimer + Time.FromSeconds(seconds);
			UpdateEnabled();
		}

		protected virtual bool ShouldBeEnabled() => SkillCurrentState != SkillState.Ready || delayedCalls.Count > 0;

		protected void UpdateEnabled()
		{
			Enabled = ShouldBeEnabled();
		}

		public static bool TargetsEnemies(SkillTargetFilter filter) => filter == SkillTargetFilter.Enemies || filter == SkillTargetFilter.Everyone;

		/// <summary>
		/// Whether a target may be picked: alive, of the filtered kinds and faction, and seen by
		/// the owner's faction when it must be.
		/// </summary>
		public bool IsFilterValid(ITargetable targetable, TargetFilters filters, bool canHitNeutrals, bool mustSee)
		{
			if (targetable?.GameObject == null)
				return false;
			CharacterComponent target = targetable as CharacterComponent ?? targetable.GameObject.GetComponent<CharacterComponent>();
			if (target == null)
				return filters.TargetDestructibles;
			if (target.IsDead || (target.CharacterType & filters.CharacterTypes) == 0)
				return false;
			CharacterComponent owner = Character;
			FactionComponent faction = owner?.Faction;
			bool self = target == owner;
			bool ally = self || (faction != null && faction.IsAlly(target.Faction));
			bool neutral = faction != null && faction.IsNeutral(target.Faction);
			switch (filters.TargetFilter)
			{
				case SkillTargetFilter.Enemies:
					if (ally || (neutral && !canHitNeutrals))
						return false;
					break;
				case SkillTargetFilter.Allies:
					if (!ally)
						return false;
					break;
				case SkillTargetFilter.AlliesExceptSelf:
					if (!ally || self)
						return false;
					break;
				case SkillTargetFilter.Self:
					if (!self)
						return false;
					break;
				case SkillTargetFilter.Everyone:
					if (neutral && !canHitNeutrals)
						return false;
					break;
			}
			return !mustSee || owner == null || target.CanBeSelectedBy(owner, true);
		}

		/// <summary>
		/// Whether the target is reachable from where the skill is: a single target in range, or
		/// a place within the range and the place's margin.
		/// </summary>
		public bool AreAllTargetsInside(Target target, bool checkRange, bool mustSee)
		{
			if (target.IsSingleTarget())
			{
				ITargetable single = target.GetSingleTarget();
				return (!checkRange || IsInRange(Range, single)) && (!mustSee || Character == null || (single as CharacterComponent)?.CanBeSelectedBy(Character, true) != false);
			}
			Vector3 offset = (target.targetPos - SkillOwner.WorldPosition).WithY(0);
			return !checkRange || offset.Length <= Range + target.offset;
		}

		/// <summary>
		/// The point at a distance from a position in a direction (on the ground).
		/// </summary>
		public Vector3 GetOffsetPositionInDirection(Vector3 position, Vector3 direction, float distance)
		{
			Vector3 flat = direction.WithY(0);
			return flat.IsZero ? position : position + flat.GetNormalized() * distance;
		}

		/// <summary>
		/// The target to start with: the preferred one when it may be picked and is in range,
		/// otherwise the nearest enemy in range (seen by the owner's faction when it must be).
		/// </summary>
		protected ITargetable FindBestInitialTarget(ITargetable preferred, float range, bool mustSee = true)
		{
			TargetFilters filters = targetFilters;
			if (preferred != null && IsFilterValid(preferred, filters, true, mustSee) && IsInRange(range, preferred))
				return preferred;
			return World.EnumerateActiveComponents<CharacterComponent>()
				.Where(c => c != Character && IsFilterValid(c, filters, true, mustSee) && IsInRange(range, c))
				.OrderBy(c => (c.GameObject.WorldPosition - SkillOwner.WorldPosition).LengthSq)
				.FirstOrDefault();
		}

		/// <summary>
		/// The enemies within range of the owner that the skill may pick (seen by the owner's
		/// faction when they must be), nearest first.
		/// </summary>
		protected List<ITargetable> ListNearEnemies(float range, bool mustSee)
		{
			TargetFilters filters = targetFilters;
			filters.TargetFilter = SkillTargetFilter.Enemies;
			return World.EnumerateActiveComponents<CharacterComponent>()
				.Where(c => c != Character && IsFilterValid(c, filters, true, mustSee) && IsInRange(range, c))
				.OrderBy(c => (c.GameObject.WorldPosition - SkillOwner.WorldPosition).LengthSq)
				.Cast<ITargetable>()
				.ToList();
		}

		public void PickTarget(ITargetable target)
		{
			OnTargetPicked?.Invoke(this, new TargetPickedEventArgs { Target = target });
		}

		/// <summary>
		/// The target the owner goes for: the aiming locks it and the skill tells it was picked.
		/// </summary>
		protected void MarkTarget(ITargetable target)
		{
			if (skillTargeting != null)
				skillTargeting.CurrentLockedTarget = target;
			PickTarget(target);
		}

		/// <summary>
		/// The player stops aiming this skill: the aimed target is dropped (and the locked one
		/// unless kept); with triggerSkill the skill is used on the aimed target.
		/// </summary>
		protected void StopTargeting(bool triggerSkill, bool isPlayerSelection, bool keepLockedTarget)
		{
			SkillTargetingComponent targeting = skillTargeting;
			if (targeting == null || targeting.CurrentSkill != this)
				return;
			ITargetable target = targeting.CurrentTarget;
			targeting.CurrentSkill = null;
			targeting.CurrentTarget = null;
			if (!keepLockedTarget)
				targeting.CurrentLockedTarget = null;
			if (triggerSkill)
				TriggerSkill(target, isPlayerSelection);
		}

		public float GetClosingRange() => ClosingRange;

		public void StartCircling()
		{
			Circling = Random.Next(0, 2) == 0 ? CirclingDirection.Clockwise : CirclingDirection.CounterClockwise;
		}

		public void StopCircling()
		{
			Circling = CirclingDirection.Idle;
		}

		public void PlaySkillAnimation(int index)
		{
			CurrentSkillAnimation = index;
			Animator?.SkillAnimator?.PlayCurrentSkillAnimation(this);
		}

		public void InterruptSkillAnimation(bool force)
		{
			if (force || IsSkillAnimationPlaying)
				Animator?.InterruptAnimation();
		}

		/// <summary>
		/// The skill's action begins: its animation is awaited.
		/// </summary>
		protected void StartAction()
		{
			WaitingForSkillAnimationToStart = true;
		}

		/// <summary>
		/// The skill's animation is over (or cut): nothing waits for it any more.
		/// </summary>
		protected void EndSkillAnimation()
		{
			WaitingForSkillAnimationToStart = false;
		}

		/// <summary>
		/// The skill's animation plays on to its end as a recovery (the owner may move meanwhile
		/// when allowed).
		/// </summary>
		protected void StartRecoveryAnimation(bool canMoveWithoutInterrupting)
		{
			Animator?.SkillAnimator?.StartRecoveryAnimation(this, canMoveWithoutInterrupting);
		}

		/// <summary>
		/// Runs the call once the delay is over (while the skill updates).
		/// </summary>
		public SkillDelayedCall AddDelay(Time delay, bool interruptOnSkillEnd = false, Action args = null)
		{
			SkillDelayedCall call = new SkillDelayedCall { Remaining = delay, InterruptOnSkillEnd = interruptOnSkillEnd, Call = args };
			delayedCalls.Add(call);
			UpdateEnabled();
			return call;
		}

		public void RemoveDelayedCall(SkillDelayedCall call)
		{
			if (call != null)
				delayedCalls.Remove(call);
		}

		void UpdateDelayedCalls(Time dt)
		{
			foreach (SkillDelayedCall call in delayedCalls.ToList())
			{
				call.Remaining -= dt;
				if (call.Remaining > Time.Zero || !delayedCalls.Remove(call))
					continue;
				call.Call?.Invoke();
			}
		}

		void InterruptDelayedCalls()
		{
			delayedCalls.RemoveAll(c => c.InterruptOnSkillEnd);
		}

		/// <summary>
		/// Marks the start and the end of a traced step of the skill (an event it raises).
		/// </summary>
		public void PushSkillProfilingEvent(string name) => profilingEvents.Push(name);

		public void PopSkillProfilingEvent()
		{
			if (profilingEvents.Count > 0)
				profilingEvents.Pop();
		}

		public enum SkillHudPositionId
		{
			Undefined,
			Auto,
			AUTO_ATTACK = Auto,
			AutoAttackSkill = Auto,
			Attack = Auto,
			Skill1,
			FirstSkill = Skill1,
			Ability01 = Skill1,
			left_cd1 = Skill1,
			Skill2,
			SecondSkill = Skill2,
			Ability02 = Skill2,
			left_cd2 = Skill2,
			Skill3,
			ThirdSkill = Skill3,
			Ability03 = Skill3,
			right_cd1 = Skill3,
			POS_3 = Skill3,
			Skill4,
			right_cd2 = Skill4,
			Skill5,
			Ultimate,
			LeaderSkill,
			LEADERSKILL = LeaderSkill,
			PassiveSkill,
			Class,
			Map_Follower_1,
		}

		public enum Type
		{
			Active,
			Passive,
			PASSIVE = Passive,
		}

		public enum SkillState
		{
			Ready,
			SkillApplying,
			SkillInCooldown,
		}

		public enum SkillTargetType
		{
			SingleTarget,
			Area,
		}

		public enum CirclingDirection
		{
			Idle,
			Clockwise,
			CounterClockwise,
		}

		/// <summary>
		/// Whom a skill aims at, seen from its owner's faction.
		/// </summary>
		public enum SkillTargetFilter
		{
			Enemies,
			Allies,
			AlliesExceptSelf,
			Self,
			Everyone,
		}

		/// <summary>
		/// Which targets a skill's selectors may pick: by faction, by kind of character, and
		/// whether destructibles count.
		/// </summary>
		public struct TargetFilters
		{
			public SkillTargetFilter TargetFilter;

			public CharacterType CharacterTypes;

			public bool TargetDestructibles;

			public static TargetFilters Default => new TargetFilters
			{
				TargetFilter = SkillTargetFilter.Enemies,
				CharacterTypes = CharacterType.Champion | CharacterType.Building | CharacterType.TeamMinion | CharacterType.NeutralCreep | CharacterType.NeutralBoss | CharacterType.MobaBuilding,
				TargetDestructibles = true,
			};
		}

		/// <summary>
		/// A step of the skill's sequence that runs once its delay is over, unless it is removed
		/// first (or the skill ends, when it is interrupted by the skill's end).
		/// </summary>
		public class SkillDelayedCall
		{
			internal Time Remaining;

			internal bool InterruptOnSkillEnd;

			internal Action Call;
		}

		public class TargetPickedEventArgs : EventArgs
		{
			public ITargetable Target { get; set; }
		}
	}
}
