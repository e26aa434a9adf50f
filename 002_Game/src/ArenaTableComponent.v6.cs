namespace Game
{
	// The league the MOBA lobby's reward rows highlight: the index of the league a rank and score
	// reach, or -1 when they reach none.
	public partial class ArenaTableComponent
	{
		public int GetLeagueIndex(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType, int rank, int score)
		{
			return GetLeagueInfo(profile, eventType, rank, score)?.Index ?? -1;
		}
	}
}
