/*
 * Enters while the final Silence stat is above zero, and a null stats result compares false. Only
 * skills flagged ForceCanUseSkill stay usable.
 */
namespace Game.Character
{
	class SilencedState : CharacterState
	{
		public SilencedState(CharacterComponent character) : base(character)
		{
		}

		public override bool ShouldEnter()
		{
			return character.Stats.GetFinalStats()?.Silence > 0;
		}

		public override bool CanMove => true;
		public override bool CanUseAutoAttack => true;

		public override bool CanUseSkill(SkillComponent skill)
		{
			return skill.ForceCanUseSkill;
		}
	}
}
