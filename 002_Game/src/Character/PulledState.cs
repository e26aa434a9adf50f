/*
 * Active while the character is being pulled. It sends the pull start and end messages to the
 * animator and forbids overriding or sliding of position, movement, rotation, auto-attack and
 * skills.
 */
namespace Game.Character
{
	class PulledState : CharacterState
	{
		public PulledState(CharacterComponent character) : base(character)
		{
		}

		public override bool ShouldEnter()
		{
			return character.IsBeingPulled;
		}

		public override void Enter()
		{
			base.Enter();
			// The message is skipped when the character has no CharacterAnimatorComponent.
			character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.Pull);
		}

		public override void Exit()
		{
			base.Exit();
			character.GetAnimator<CharacterAnimatorComponent>()?.SendMorphemeMessage(MorphemeMessage.PullEnd);
		}

		public override bool CanOverridePosition => false;
		public override bool CanSlideToDestination => false;
		public override bool CanMove => false;
		public override bool CanRotate => false;
		public override bool CanUseAutoAttack => false;
		public override bool CanUseSkill(SkillComponent skill)
		{
			return false;
		}
	}
}
