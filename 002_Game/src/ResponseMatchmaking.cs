namespace Game
{
	/// <summary>
	/// The guild war matchmaking's outcome: the clan found (null when none) and how many clans it
	/// looked at.
	/// </summary>
	public class ResponseMatchmaking
	{
		public GuildwarMatchmakingData matchFound;

		public int searchCount;
	}
}
