using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The skill's targets (which characters its selectors may pick), its delayed steps, its
	/// animation through the owner's animator, and the AI's approach (closing range, circling).
	/// </summary>
	public partial class SkillComponent : ITargetSelectorOwner
	{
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

		readonly List<SkillDelayedCall> delayedCalls = new List<SkillDelayedCall>();

		public static bool TargetsEnemies(SkillTargetFilter filter) => filter == SkillTargetFilter.Enemies || filter == SkillTargetFilter.Everyone;

		/// <summary>
		/// Lets the skill be used in states that block skills (stun, silence, fear, taunt).
		/// </summary>
		public bool ForceCanUseSkill { get; set; }

		/// <summary>
		/// How far inside its range the AI brings the owner before it uses the skill.
		/// </summary>
		public float ClosingRange { get; set; }

		public float GetClosingRange() => ClosingRange;

		/// <summary>
		/// The distance at which the AI circles around its target while the skill applies (none
		/// when zero).
		/// </summary>
		public float CirclingRadius { get; set; }

		public CirclingDirection Circling { get; private set; }

		public void StartCircling()
		{
			Circling = Random.Next(0, 2) == 0 ? CirclingDirection.Clockwise : CirclingDirection.CounterClockwise;
		}

		public void StopCircling()
		{
			Circling = CirclingDirection.Idle;
		}

		public CharacterComponent Character => SkillOwner?.GetComponent<CharacterComponent>();

		/// <summary>
		/// The skill's character (as the skills' code names it).
		/// </summary>
		protected CharacterComponent charComp => Character;

		Util.ApplicationRole applicationRole;

		protected Util.ApplicationRole ApplicationRole => applicationRole ?? (applicationRole = new Util.ApplicationRole(World));

		/// <summary>
		/// The player's aiming of the character's skills, when the character has it.
		/// </summary>
		protected SkillTargetingComponent skillTargeting => SkillOwner?.AllComponents.OfType<SkillTargetingComponent>().FirstOrDefault();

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

		public GameMorphemeAnimatorComponent Animator => Character?.Animator;

		public bool IsSkillAnimationPlaying => Animator?.SkillAnimator?.IsSkillAnimationPlaying(this) ?? false;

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

		public event EventHandler OnStartSkill;

		/// <summary>
		/// The skill's target was chosen (or cleared, with none).
		/// </summary>
		public event EventHandler<TargetPickedEventArgs> OnTargetPicked;

		public void PickTarget(ITargetable target)
		{
			OnTargetPicked?.Invoke(this, new TargetPickedEventArgs { Target = target });
		}

		public event EventHandler<SkillFinishedEventArgs> OnSkillFinished;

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

		readonly Stack<string> profilingEvents = new Stack<string>();

		/// <summary>
		/// Marks the start and the end of a traced step of the skill (an event it raises).
		/// </summary>
		public void PushSkillProfilingEvent(string name) => profilingEvents.Push(name);

		public void PopSkillProfilingEvent()
		{
			if (profilingEvents.Count > 0)
				profilingEvents.Pop();
		}
	}
}
