using System.Collections.Generic;

namespace Game
{
	public partial class PlayerComponent
	{
		/// <summary>
		/// The MOBA level from which each skill slot may be used (the level's design sets it; a
		/// slot it does not name is free from the first level).
		/// </summary>
		public Dictionary<SkillComponent.SkillHudPositionId, int> MOBAMinimumLevelToEnableSkills { get; set; } = new Dictionary<SkillComponent.SkillHudPositionId, int>();
	}
}
