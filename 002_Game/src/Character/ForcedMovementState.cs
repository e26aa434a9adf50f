/*
 * Enters while the character is moved by something other than a pull or a push, or while the skill
 * being applied asks for this state; position overrides are refused.
 */
namespace Game.Character
{
	class ForcedMovementState : CharacterState
	{
		public ForcedMovementState(CharacterComponent character) : base(character)
		{
		}

		public override bool ShouldEnter()
		{
			return (character.IsBeingMoved && !character.IsBeingPulled && !character.IsBeingPushed) || (character.SkillManager.CurrentlyApplyingSkill != null && character.SkillManager.CurrentlyApplyingSkill.UseForcedMovementState);
		}

		public override bool CanOverridePosition => false;
	}
}
