namespace Game
{
	public partial class PlayerComponent
	{
		/// <summary>
		/// The part of its level's XP the MOBA player has earned (XP counts within the level):
		/// 0 at the last level or with no MOBA levels.
		/// </summary>
		public float XPRatioToNextLevel
		{
			get
			{
				MOBADataComponent moba = World.GetGlobalComponent<MOBADataComponent>();
				if (moba == null || Level < 1 || Level >= moba.MaxLevel)
					return 0f;
				int needed = moba.Levels[Level - 1].XPForNextLevel;
				return needed > 0 ? (float)XP / needed : 0f;
			}
		}
	}
}
