namespace Game
{
	/// <summary>
	/// What a character's AI is told to attack: the target, and the skill to attack it with.
	/// </summary>
	public class SkillTarget
	{
		public SkillTarget(ITargetable target, SkillComponent skill)
		{
			Target = target;
			Skill = skill;
		}

		public ITargetable Target { get; private set; }

		public SkillComponent Skill { get; private set; }
	}
}
