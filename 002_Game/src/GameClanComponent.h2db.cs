namespace Game
{
	public partial class GameClanComponent
	{
		// The guild war's rights of the player's rank: registering the clan and choosing its
		// benches, starting a matchup.
		public bool CanRegisterGuildwar() => HasRight(GameClanRight.GuildwarRegistration);

		public bool CanEditGuildwarBench() => HasRight(GameClanRight.GuildwarRegistration);

		public bool CanStartGuildwarMatchup() => HasRight(GameClanRight.GuildwarMatchup);
	}
}
