namespace Game
{
	/// <summary>
	/// One bonus that awakening a hero gives, as the inventory shows it: a stat or a skill, and
	/// its text.
	/// </summary>
	public class AwakeningBonusDisplayInfo
	{
		public Stats.Type StatType { get; set; }

		public SkillData Skill { get; set; }

		public string DisplayText { get; set; }
	}
}
