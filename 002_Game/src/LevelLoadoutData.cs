using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A champion of a level's enemy team: its id, and the battle rating the level sets it to
	/// (null: the champion's own).
	/// </summary>
	public class LevelLoadoutData
	{
		public string ChampionId { get; set; }

		public int? BattleRatingOverride { get; set; }

		// The world whose game database describes the champion.
		public World aWorld { get; set; }

		public HeroData ChampionDef => aWorld?.GetGameDatabase()?.GetHeroData(ChampionId);
	}
}
