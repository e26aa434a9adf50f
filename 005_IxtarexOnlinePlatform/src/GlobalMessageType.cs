namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The kinds of message that the game's server sends to a player's inbox.
	/// </summary>
	public enum GlobalMessageType
	{
		LeaderboardRewardType,
	}
}
