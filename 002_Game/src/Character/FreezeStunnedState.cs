/*
 * Freezes a character in place while the FreezeStun buff is on it, with no movement, rotation,
 * auto-attack or skills. The buff events set the flag that ShouldEnter reports and mark the state
 * done on removal. Enter and Exit send the matching start and end stun messages to the animator.
 */
using Ixtarex.Engine;

namespace Game.Character
{
	class FreezeStunnedState : CharacterState
	{
		private BuffData freezeStunBuff;

		private bool freezeStunned = false;

		private readonly string FreezeStunBuffID = "FreezeStun";

		public FreezeStunnedState(CharacterComponent character) : base(character)
		{
			BuffComponent buff = character.Buff;
			buff.OnBuffAdded += OnBuffAdded;
			buff.OnBuffRemoved += OnBuffRemoved;

			freezeStunBuff = character.World.GetGameDatabase().GetBuffData(FreezeStunBuffID);
		}

		public override bool ShouldEnter()
		{
			return freezeStunned;
		}

		public override void Enter()
		{
			base.Enter();
			// If the character has no CharacterAnimatorComponent, the message is skipped and the
			// state still applies.
			character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.StunFreeze);
		}

		public override void Exit()
		{
			base.Exit();
			character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.StunEnd);
		}

		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(freezeStunBuff))
			{
				freezeStunned = true;
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(freezeStunBuff))
			{
				freezeStunned = false;
				IsDone = true;
			}
		}

		public override bool CanMove => false;
		public override bool CanRotate => false;
		public override bool CanUseAutoAttack => false;
		public override bool CanUseSkill(SkillComponent skill)
		{
			return false;
		}
	}
}
