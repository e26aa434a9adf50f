namespace Game
{
	/// <summary>
	/// What a follower (a pet) is doing: waiting by its owner, running after it, or dead.
	/// </summary>
	public enum CharacterFollowerState
	{
		Idle,
		Running,
		Dead,
	}
}
