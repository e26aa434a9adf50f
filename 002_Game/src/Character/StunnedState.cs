/*
 * Holds a character in place while a stun-category buff is active or while it is being pulled or
 * pushed. Buff events subscribed in the constructor set a stun flag: adding one forces the state
 * machine to re-check states, and removing one marks this state done unless a pull or push still
 * applies. Enter sends the stun or interrupt animation message, and Cleanup ends the stun
 * animation only if Enter started it.
 */
using Ixtarex.Templates;
using Game.Infonew.Templates;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game.Character {
	class StunnedState : CharacterState {
		readonly string StunBuffID = "Stun";
		BuffData stunBuff;
		
		bool usedStunAnim;
		bool stunned;

		public StunnedState(CharacterComponent character) : base(character) {
			var buffManager = character.Buff;
			buffManager.OnBuffAdded += OnBuffAdded;
			buffManager.OnBuffRemoved += OnBuffRemoved;
			stunBuff = character.World.GetGameDatabase().GetBuffData(StunBuffID);
		}

		#region State override
		/// <summary>
		/// Entry is held off while the current skill is still waiting for its animation to start.
		/// </summary>
		public override bool ShouldEnter() {
			// only enter while the character is in gameplay (not during initialization, for example)
			if (character.Animator.IsGameplay
				&& (stunned || character.IsBeingPulled || character.IsBeingPushed)) {
				return character.SkillManager.CurrentlyApplyingSkill == null
					|| !character.SkillManager.CurrentlyApplyingSkill.WaitingForSkillAnimationToStart;
			}
			return false;
		}
		
		public override void Enter() {
			base.Enter();
			usedStunAnim = false;

			var skill = character.SkillManager.CurrentlyApplyingSkill;
			var resistsToPushAndPull = skill != null && skill.ShouldResistToPushAndPull;

			// Because && binds tighter than ||, an active stun always plays the stun animation,
			// while a forced movement plays it only if its flag is set and no applying skill
			// resists push and pull.
			if (stunned
				|| character.CharacterForcedMovement.CurrentMovement.UseStunAnimation
				&& !resistsToPushAndPull) {
					character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.Stun);
					usedStunAnim = true;
			} else if (!resistsToPushAndPull) {
				character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.Interrupt);
			}
		}

		public override void Cleanup() {
			base.Cleanup();
			// StunEnd is sent only after a Stun message from Enter, and not once the character is
			// dead.
			if (!character.IsDead && usedStunAnim) {
				character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.StunEnd);
			}
		}

		public override bool CanMove => false;
		public override bool CanRotate => false;
		public override bool CanUseAutoAttack => false;
		public override bool CanCullMorpheme => false;

		public override bool CanUseSkill(SkillComponent skill) {
			// Only skills marked to force use are allowed, and only after any pull or push has
			// stopped.
			if (!skill.ForceCanUseSkill) {
				return false;
			}

			return !character.IsBeingPulled && !character.IsBeingPushed;
		}
		#endregion
		
		#region Private methods
		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e) {
			// Matching is by category, so any buff sharing the stun buff's category counts as a
			// stun.
			if (e.Buff.Category == stunBuff.Category) {
				stunned = true;
				character.StateMachine.ForceStateChangeUpdate();
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e) {
			if (e.Buff.Category == stunBuff.Category) {
				stunned = false;
				// The state stays active if a pull or push still makes ShouldEnter true.
				IsDone = !ShouldEnter();
			}
		}
		#endregion
	}
}
