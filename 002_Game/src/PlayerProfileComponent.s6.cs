namespace Game
{
	public partial class PlayerProfileComponent
	{
		// The selected arena opponent's name and team, as the arena level spawns them.
		public string ArenaOpponentName { get; set; }

		public LoadoutHeroCollection ArenaSpawnInfoList { get; set; }
	}
}
