namespace Game
{
	/// <summary>
	/// A champion of the game server's free rotation, with the level and stars it plays at.
	/// </summary>
	public class ChampionRotationInfo
	{
		public string ChampionId { get; set; } = "";

		public int ChampionLevel { get; set; }

		public int ChampionStars { get; set; } = 2;
	}
}
