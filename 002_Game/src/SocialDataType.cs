namespace Game
{
	/// <summary>
	/// Whether a social entry holds a player's stored profile data.
	/// </summary>
	public enum SocialDataType
	{
		Empty,
		Filled,
	}
}
