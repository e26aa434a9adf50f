namespace Ixtarex.Engine
{
	/// <summary>
	/// Which of a player's social network friends to list.
	/// </summary>
	public enum FriendType
	{
		All,
		Playing,
		NotPlaying,
	}
}
