namespace Game
{
	public partial class HeroDef
	{
		// The zero-based last level of the hero's star.
		public int MaxLevel => StatsComponent.GetMaxLevelForStar(Star);
	}
}
