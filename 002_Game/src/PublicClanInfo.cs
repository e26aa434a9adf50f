namespace Game
{
	/// <summary>
	/// What anyone may see of a clan: its names, level, members and battle rating.
	/// </summary>
	public class PublicClanInfo
	{
		public string Name { get; set; }

		public string Alias { get; set; }

		public int Level { get; set; }

		public int MemberCount { get; set; }

		public int MemberLimit { get; set; }

		public int BattleRating { get; set; }
	}
}
