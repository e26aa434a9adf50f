namespace Game
{
	/// <summary>
	/// A tournament match whose result the player has still to hear about.
	/// </summary>
	public class MatchResultAwareness
	{
		public string TournamentId { get; set; }
		public string MatchId { get; set; }
	}
}
