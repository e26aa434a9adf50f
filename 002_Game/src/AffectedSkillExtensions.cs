/*
 * Maps a skill's HUD slot to the AffectedSkill flag for the same slot, so code that holds only a
 * slot position can test it against flag masks.
 */
namespace Game
{
	/// <summary>
	/// The flag of a skill's HUD slot among the affected skills.
	/// </summary>
	internal static class AffectedSkillExtensions
	{
		public static AffectedSkill FromHudPosition(this SkillComponent.SkillHudPositionId position)
		{
			switch (position)
			{
				case SkillComponent.SkillHudPositionId.Auto:
					return AffectedSkill.AutoAttackSkill;
				case SkillComponent.SkillHudPositionId.Skill1:
					return AffectedSkill.FirstSkill;
				case SkillComponent.SkillHudPositionId.Skill2:
					return AffectedSkill.SecondSkill;
				case SkillComponent.SkillHudPositionId.Skill3:
					return AffectedSkill.ThirdSkill;
				case SkillComponent.SkillHudPositionId.Skill4:
					return AffectedSkill.FourthSkill;
				case SkillComponent.SkillHudPositionId.Skill5:
					return AffectedSkill.FifthSkill;
				// Any slot without a case gives 0, the value with no flag set.
				default:
					return 0;
			}
		}
	}
}
