using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// The skill's own target filters, its action and animation steps as its subclasses drive
	/// them, the player's aiming of it, the enemies near its owner, and the time a client waits
	/// for the server to start a skill it asked for.
	/// </summary>
	public partial class SkillComponent
	{
		/// <summary>
		/// Which targets the skill picks now (the defaults, unless a subclass narrows them).
		/// </summary>
		protected TargetFilters targetFilters = TargetFilters.Default;

		public TargetFilters UsedTargetFilters => targetFilters;

		/// <summary>
		/// When the client last asked the server to trigger the skill (none once it started).
		/// </summary>
		protected DateTime triggeredSkillTime;

		/// <summary>
		/// The milliseconds between the client's last request and the skill's start.
		/// </summary>
		public double LastTriggeredSkilllatency { get; private set; }

		void MeasureTriggeredSkillLatency()
		{
			if (triggeredSkillTime == default(DateTime))
				return;
			LastTriggeredSkilllatency = (DateTime.UtcNow - triggeredSkillTime).TotalMilliseconds;
			triggeredSkillTime = default(DateTime);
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
	}
}
