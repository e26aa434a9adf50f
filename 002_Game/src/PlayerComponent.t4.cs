namespace Game
{
	/// <summary>
	/// The player's result in a MOBA match: its score, whether it was its side's best player, and
	/// the leaderboard of the MOBA event its rating is posted to.
	/// </summary>
	public partial class PlayerComponent
	{
		/// <summary>
		/// The match's best player of its side (set when the match ends).
		/// </summary>
		public bool MVP { get; set; }

		/// <summary>
		/// The player's takedowns in the match: kills and assists.
		/// </summary>
		public int Score => Kills + Assists;

		/// <summary>
		/// The leaderboard of the current MOBA event (none without a profile).
		/// </summary>
		public string LeaderboardId => Profile?.GetCurrentLeaderboardId(PlayerProfileComponent.EventType.Moba) ?? string.Empty;

		/// <summary>
		/// A human player's rating is posted once the profile is in the MOBA event's group and the
		/// event has a leaderboard.
		/// </summary>
		public bool IsLeaderboardEnable => !IsBot && Profile != null && Profile.IsInMobaGroup && !string.IsNullOrEmpty(LeaderboardId);
	}
}
