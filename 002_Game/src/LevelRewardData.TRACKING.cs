namespace Game
{
	// The level and star that the game's tracking reports for a reward: a hero's own, none for others.
	public partial class LevelRewardData
	{
		public virtual int DisplayLevel => 0;

		public virtual int DisplayStar => 0;
	}

	public partial class HeroReward
	{
		public override int DisplayLevel => Level + 1;
	}
}
