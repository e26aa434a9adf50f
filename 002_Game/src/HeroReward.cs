namespace Game
{
	/// <summary>
	/// A reward of a hero (Id is the hero's), at a zero-based star and level.
	/// </summary>
	public partial class HeroReward : LevelRewardData
	{
		public int Star { get; set; }

		public int Level { get; set; }

		public override int DisplayStar => Star + 1;

		public CharacterComponent.CharClass Class { get; set; }
	}
}
